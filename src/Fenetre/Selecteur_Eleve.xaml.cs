/*
 * Lets the user build a list of students, picking them one by one, all at once or by whole club.
 * RecreateList rebuilds both list views from DataBase.Liste_Eleve and DataBase.Liste_Club after
 * every change, so SelectedEleve is the only state kept and each button's ID is renumbered on
 * every rebuild. The caller can pre-fill SelectedEleve, show the window, and read the list once
 * Resultat is OK; closing any other way leaves Resultat at Cancel.
 */
using PrivaNix.Data;
using PrivaNix.File;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace PrivaNix.Fenetre
{
    /// <summary>
    /// Logique d'interaction pour Selecteur_Eleve.xaml
    /// </summary>
    public partial class Selecteur_Eleve : System.Windows.Window
    {
        /// <summary>
        /// Shared with the caller: read after the window closes, and may be filled beforehand so
        /// those students show as already chosen.
        /// </summary>
        public List<Fiche_Eleve> SelectedEleve = new List<Fiche_Eleve>();
        /// <summary>
        /// Becomes OK only through Validate_Click; Return_Click or closing the window keeps Cancel.
        /// </summary>
        public MessageBoxResult Resultat = MessageBoxResult.Cancel;

        public Selecteur_Eleve()
        {
            InitializeComponent();
        }

        #region Method
        /// <summary>
        /// Rebuilds both views from scratch: chosen items go to ListeClubRemove with a Retirer
        /// button, others to ListeClubAjout with Ajouter. IDs run through the students first, then
        /// the clubs, so with 3 students and 2 clubs, IDs 0–2 are students and 3–4 are clubs.
        /// </summary>
        private void RecreateList()
        {
            ListeClubAjout.Items.Clear();
            ListeClubRemove.Items.Clear();

            int id = 0;
            foreach (Fiche_Eleve eleve in DataBase.Liste_Eleve)
            {
                // Membership is tested against SelectedEleve on each rebuild, so a chosen student
                // stays chosen across rebuilds.
                bool SelectedItem = SelectedEleve.Contains(eleve);

                ListViewItem item = new ListViewItem
                {
                    BorderThickness = new Thickness(1),
                    BorderBrush = new SolidColorBrush(Colors.LightGray),
                    Background = new SolidColorBrush(SelectedItem ? Colors.LightGreen : Colors.AliceBlue),
                    Margin = new Thickness(0,0,0,1)
                };
                Grid g = new Grid();
                g.ColumnDefinitions.Add(new ColumnDefinition() { Width = GridLength.Auto });
                g.ColumnDefinitions.Add(new ColumnDefinition());

                // The handler is picked on each rebuild, so a button only adds an unchosen item or
                // removes a chosen one.
                IDButton btn = new IDButton { Content = SelectedItem ? "Retirer" : "Ajouter", Margin = new Thickness(0, 0, 20, 0), ID = id };

                if (SelectedItem) btn.Click += Remove_Click;
                else btn.Click += Add_Click;

                btn.SetValue(Grid.ColumnProperty, 0);
                g.Children.Add(btn);

                TextBlock txt = new TextBlock { Text = eleve.Nom };
                txt.SetValue(Grid.ColumnProperty, 1);
                g.Children.Add(txt);

                item.Content = g;

                if (SelectedItem)
                {
                    ListeClubRemove.Items.Add(item);
                }
                else
                {
                    ListeClubAjout.Items.Add(item);
                }

                id++;
            }

            // A club counts as chosen when every member is already in SelectedEleve; its button
            // then removes all its members.
            foreach (Fiche_Club club in DataBase.Liste_Club)
            {
                bool SelectedItem = true;
                foreach(Fiche_Eleve e in club.Adherent)
                {
                    if (!SelectedEleve.Contains(e))
                    {
                        SelectedItem = false;
                        break;
                    }
                }

                // An empty club passes the loop above untouched and would look chosen, so it is
                // forced back to Ajouter.
                if (club.Adherent.Count == 0) SelectedItem = false;

                ListViewItem item = new ListViewItem
                {
                    BorderThickness = new Thickness(1),
                    BorderBrush = new SolidColorBrush(Colors.LightGray),
                    Background = new SolidColorBrush(SelectedItem ? Colors.LightGray : Colors.LightYellow),
                    Margin = new Thickness(0,0,0,1)
                };
                Grid g = new Grid();
                g.ColumnDefinitions.Add(new ColumnDefinition() { Width = GridLength.Auto });
                g.ColumnDefinitions.Add(new ColumnDefinition());

                IDButton btn = new IDButton { Content = SelectedItem ? "Retirer" : "Ajouter", Margin = new Thickness(0, 0, 20, 0), ID = id};

                if (SelectedItem) btn.Click += Remove_Click;
                else btn.Click += Add_Click;

                btn.SetValue(Grid.ColumnProperty, 0);
                g.Children.Add(btn);

                TextBlock txt = new TextBlock { Text = club.Nom};
                txt.SetValue(Grid.ColumnProperty, 1);
                g.Children.Add(txt);

                item.Content = g;

                if (SelectedItem)
                {
                    ListeClubRemove.Items.Add(item);
                }
                else
                {
                    ListeClubAjout.Items.Add(item);
                }

                id++;
            }

            
        }
        #endregion

        #region Event

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            RecreateList();
        }


        #region Button
        /// <summary>
        /// Decodes the ID with the same student-then-club numbering as RecreateList: with 3
        /// students, ID 4 means Liste_Club[1], whose members are each added unless already present.
        /// </summary>
        private void Add_Click(object sender, RoutedEventArgs e)
        {
            IDButton btn = sender as IDButton;

            if (btn.ID< DataBase.Liste_Eleve.Count)
                SelectedEleve.Add(DataBase.Liste_Eleve[btn.ID]);
            else
            {
                int id = btn.ID - DataBase.Liste_Eleve.Count;
                foreach(Fiche_Eleve eleve in DataBase.Liste_Club[id].Adherent)
                {
                    if (!SelectedEleve.Contains(eleve))
                    {
                        SelectedEleve.Add(eleve);
                    }
                }
            }

            RecreateList();
        }

        /// <summary>
        /// Adds every student not yet chosen; after the rebuild, clubs show as chosen once all
        /// their members are in.
        /// </summary>
        private void AddAll_Click(object sender, RoutedEventArgs e)
        {
            foreach(Fiche_Eleve eleve in DataBase.Liste_Eleve) if (!SelectedEleve.Contains(eleve)) SelectedEleve.Add(eleve);
            RecreateList();
        }

        /// <summary>
        /// Mirror of Add_Click; removing a club drops all its members, including those also chosen
        /// individually or through another club.
        /// </summary>
        private void Remove_Click(object sender, RoutedEventArgs e)
        {
            IDButton btn = sender as IDButton;

            if (btn.ID < DataBase.Liste_Eleve.Count)
                SelectedEleve.Remove(DataBase.Liste_Eleve[btn.ID]);
            else
            {
                int id = btn.ID - DataBase.Liste_Eleve.Count;
                foreach (Fiche_Eleve eleve in DataBase.Liste_Club[id].Adherent)
                {
                    if (SelectedEleve.Contains(eleve))
                    {
                        SelectedEleve.Remove(eleve);
                    }
                }
            }

            RecreateList();
        }

        /// <summary>
        /// Empties the selection, so every student and every club goes back to the Ajouter list.
        /// </summary>
        private void RemoveAll_Click(object sender, RoutedEventArgs e)
        {
            SelectedEleve.Clear();
            RecreateList();
        }

        private void Return_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void Validate_Click(object sender, RoutedEventArgs e)
        {
            Resultat = MessageBoxResult.OK;
            Close();
        }
        #endregion

        #endregion
    }
}
