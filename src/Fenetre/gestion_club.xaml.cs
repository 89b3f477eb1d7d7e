/*
 * Shows the clubs from DataBase.Liste_Club as a tree grouped by first letter, shows the chosen
 * club's details and members, and lets the user rename it, change its schedule, create or delete
 * clubs and edit its members. GetClubList copies the database list into ClubListe and feeds the
 * search bar, then SortClubList rebuilds the tree from ClubListe and indexes each club item by
 * name in ListeTVI. Selecting a club item sets Selected and selectedHoraire, which the save,
 * schedule, delete and membership handlers read. Every change is written with
 * DataBase.SaveDataBase, and then the two list methods run again in that order so the tree matches
 * the database.
 */
#region Using Directives

using PrivaNix.Data;
using PrivaNix.File;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;


#endregion
namespace PrivaNix.Fenetre
{
    /// <summary>
    /// Logique d'interaction pour Gestion_Club.xaml
    /// </summary>
    public partial class Gestion_Club : System.Windows.Window
    {
        /// <summary>
        /// Working copy of the clubs. GetClubList refills it and SortClubList reorders it in place.
        /// </summary>
        List<Fiche_Club> ClubListe = new List<Fiche_Club>();
        /// <summary>
        /// Maps each club name to its tree item. Dictionary.Add throws on a repeated key, so club
        /// names must stay unique, which the save handler enforces when renaming.
        /// </summary>
        Dictionary<string, TVIClub> ListeTVI = new Dictionary<string, TVIClub>();
        /// <summary>
        /// Club shown in the panels. It is set on tree selection and to the first club after each
        /// rebuild, and it is null just after a deletion.
        /// </summary>
        Fiche_Club Selected;
        /// <summary>
        /// Pending schedule for the edit form. It is copied from Selected on selection, replaced by
        /// the schedule popup, and written to the club only by the save handler.
        /// </summary>
        Horaire selectedHoraire;
        /// <summary>
        /// Only the value 0 (alphabetical) makes SortClubList build groups.
        /// </summary>
        int sorttype = 0;

        public Gestion_Club()
        {
            InitializeComponent();
        }

        #region Initialisation
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // GetClubList must run first because SortClubList reads ClubListe.
            GetClubList();
            SortClubList();
        }

        private void GetClubList()
        {
            List<string> autoCompleteList = new List<string>();
            ClubListe.Clear();
            foreach (Fiche_Club club in DataBase.Liste_Club)
            {
                ClubListe.Add(club);
                autoCompleteList.Add(club.Nom);
            }
            autoCompleteList.Sort();
            Search_Bar.ItemsSource = autoCompleteList;
        }

        /// <summary>
        /// Clears the tree and the name map before rebuilding, so a rebuild after a save, create or
        /// delete leaves no stale items or keys.
        /// </summary>
        private void SortClubList()
        {

            Club_Liste.Items.Clear();
            ListeTVI.Clear();
            if (sorttype == 0)//alpha
            {
                TreeViewItem TVI = new TreeViewItem();
                // c holds the uppercase first letter of the group being filled, and TVI is that
                // group's header item.
                char c = ' ';

                // Groups depend on this order: clubs that share a first letter must be adjacent so
                // each letter header is created once. For example "Arts", "Basket", "Boxe" gives
                // header A with Arts, then header B with Basket and Boxe.
                ClubListe.Sort(delegate (Fiche_Club pair1, Fiche_Club pair2)
                {
                    return pair1.Nom.CompareTo(pair2.Nom);
                });
                // Counts clubs across all groups, so the shading alternates over the whole list
                // rather than restarting per letter: the 1st, 3rd and 5th clubs get AliceBlue.
                int incolor = 0;
                foreach (Fiche_Club club in ClubListe)
                {

                    TextBlock TB = new TextBlock() { Text = club.Nom };
                    TVIClub tmpTVI = new TVIClub()
                    {
                        Header = TB,
                        Fiche_Club = club,
                        FontSize = 14,
                        FontWeight = FontWeights.Regular,
                        Background = (incolor % 2 == 0) ? new SolidColorBrush(Colors.AliceBlue) : new SolidColorBrush(Colors.White),
                    };
                    tmpTVI.Expanded += new RoutedEventHandler(TreeExpand);
                    tmpTVI.Collapsed += new RoutedEventHandler(TreeExpand);
                    tmpTVI.MouseRightButtonUp += TVI_MouseRightButtonUp;
                    tmpTVI.MouseRightButtonDown += TVI_MouseRightButtonDown;

                    ListeTVI.Add(club.Nom, tmpTVI);
                    // If the letter matches the current group, the club goes under it. Otherwise a
                    // new bold, expanded header opens for that letter.
                    if(club.Nom.ToUpper().First()==c)
                    {
                        TVI.Items.Add(tmpTVI);
                    }
                    else
                    {
                        TVI = new TreeViewItem()
                        {
                            Header = club.Nom.ToUpper().First(),
                            FontSize = 20,
                            FontWeight = FontWeights.Bold,
                            IsExpanded = true,
                            Background = new SolidColorBrush(Colors.LightGray)
                        };
                        c = club.Nom.ToUpper().First();
                        Club_Liste.Items.Add(TVI);
                        TVI.Items.Add(tmpTVI);
                    }
                    incolor++;
                }
            }
            // After a rebuild the alphabetically first club is selected. Setting IsSelected raises
            // the tree's SelectedItemChanged, which fills the panels.
            if (ClubListe.Count > 0)
            {
                Selected = ClubListe[0];
                ListeTVI[Selected.Nom].IsSelected = true;
            }
        }

        /// <summary>
        /// Lists Selected's members by full name and requires Selected to be non-null.
        /// </summary>
        private void RecreateAdherentsList()
        {
            ListeAdherent.Items.Clear();
            foreach(Fiche_Eleve eleve in Selected.Adherent)
            {
                ListBoxItem LBI = new ListBoxItem()
                {
                    Content = eleve.GetFullName()
                };
                ListeAdherent.Items.Add(LBI);
            }
        }

        private void RecreateSortieList()
        {

        }

        #endregion

        #region Trie Methode
        private void TVI_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {

        }

        private void TVI_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
        }

        private void TreeExpand(object sender, RoutedEventArgs e)
        {
        }


        #endregion

        private void Club_Liste_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // Letter headers are plain TreeViewItems and are ignored. Only TVIClub items carry a
            // club.
            if (Club_Liste.SelectedItem is TVIClub == false)return;

            TVIClub tV = Club_Liste.SelectedItem as TVIClub;
            Fiche_Club club = tV.Fiche_Club;
            Selected = club;
            selectedHoraire = Selected.Horaire;

            Info_Nom.Text = club.Nom;
            Info_Horaire.Text = club.Horaire.ToString();
            Info_Adherents.Text = club.Adherent.Count.ToString();
            // The edit fields are reloaded from the club and EndSave returns to read mode, so
            // edits not yet saved for the previous club are discarded.
            InfoChange_Nom.Text = club.Nom;
            InfoChange_Horaire.Text = club.Horaire.ToString();
            InfoChange_Adherents.Text = club.Adherent.Count.ToString();
            EndSave();
            RecreateAdherentsList();
            RecreateSortieList();
        }

        private void Trie_Click(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Enters edit mode by swapping the four panels and buttons. EndSave does the reverse.
        /// </summary>
        private void Info_Modifier_Click(object sender, RoutedEventArgs e)
        {
            Info_Modifier.Visibility = Visibility.Collapsed;
            Info_Sauvegarder.Visibility = Visibility.Visible;
            InfoBasique.Visibility = Visibility.Collapsed;
            ChangeInfoBasique.Visibility = Visibility.Visible;
        }

        private void Info_Sauvegarder_Click(object sender, RoutedEventArgs e)
        {
            if (Selected == null)
                return;
            // Looks up the club in the database list so the change applies to that entry.
            Fiche_Club fiche = DataBase.Liste_Club[DataBase.Liste_Club.IndexOf(Selected)];


            // The club itself is excluded from the duplicate check, so saving without renaming
            // passes. Renaming "Echecs" to an existing "Danse" shows the warning and changes
            // nothing.
            List<Fiche_Club> tmpFiche = DataBase.Liste_Club.Where(x => x.Nom == InfoChange_Nom.Text).Where(x=>x!=fiche).ToList();

            if (tmpFiche.Count > 0)
            {
                MessageBox.Show("Un Club portant le même Nom est déjà enregistré", "Attention", MessageBoxButton.OK, MessageBoxImage.Warning);
            }
            // Un nom vide ferait échouer l'arbre des clubs
            else if (InfoChange_Nom.Text == "")
            {
                MessageBox.Show("Le nom du club est vide", "Attention", MessageBoxButton.OK, MessageBoxImage.Warning);
            }
            else
            {
                // The name and schedule are changed only once both checks pass.
                fiche.Nom = InfoChange_Nom.Text;
                fiche.Horaire = selectedHoraire;
                DataBase.SaveDataBase();

                // The new name is kept because SortClubList selects the first club. ValidateSearch
                // then reselects the renamed club after the layout update.
                string name = fiche.Nom;
                EndSave();
                GetClubList();
                SortClubList();
                Club_Liste.UpdateLayout();
                ValidateSearch(name);
                Club_Liste.Focus();
            }
        }

        /// <summary>
        /// The popup starts from the pending schedule. On OK only the pending value and its text
        /// change, and the club itself is unchanged until saved.
        /// </summary>
        private void HoraireChange_Click(object sender, RoutedEventArgs e)
        {
            Creation_Horaire Popup = new Creation_Horaire();
            Popup.Horaire = selectedHoraire;
            Popup.ShowDialog();
            if (Popup.Result == MessageBoxResult.OK)
            {
                InfoChange_Horaire.Text = Popup.Horaire.ToString();
                selectedHoraire = Popup.Horaire;
            }
        }
        private void EndSave()
        {
            Info_Modifier.Visibility = Visibility.Visible;
            Info_Sauvegarder.Visibility = Visibility.Collapsed;
            InfoBasique.Visibility = Visibility.Visible;
            ChangeInfoBasique.Visibility = Visibility.Collapsed;
        }



        #region Recherche
        /// <summary>
        /// Does nothing for a name not in ListeTVI. Otherwise it deselects the current item,
        /// selects the match and expands every TreeViewItem ancestor up to the TreeView, so the
        /// match is visible even inside a collapsed letter group.
        /// </summary>
        private void ValidateSearch(string t)
        {
            if (ListeTVI.ContainsKey(t))
            {

                TreeViewItem current = Club_Liste.SelectedItem as TreeViewItem;
                if (current != null)
                    current.IsSelected = false;
                ListeTVI[t].IsSelected = true;
                DependencyObject parent = ListeTVI[t].Parent;

                while (parent is TreeViewItem)
                {
                    (parent as TreeViewItem).IsExpanded = true;
                    parent = (parent as TreeViewItem).Parent;
                }
                Club_Liste.Focus();
            }
        }


        private void Return_Click(object sender, RoutedEventArgs e)
        {
            // The new window is made the application's main window before this one closes, then
            // shown.
            MainWindow main = new MainWindow();
            Application.Current.MainWindow = main;
            Close();
            main.Show();
        }

        private void Search_Bar_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The search bar's Tag names an element. If FindName returns a ContentPresenter, it
            // receives the chosen item, and any other result is ignored.
            AutoCompleteBox Comboxitem = (AutoCompleteBox)sender;
            string mytag = (string)Comboxitem.Tag;
            object textblock = FindName(mytag);
            if (textblock is ContentPresenter)
            {
                (textblock as ContentPresenter).Content = Comboxitem.SelectedItem;
            }
        }

        private void Search_Bar_KeyDown(object sender, KeyEventArgs e)
        {
            // Tab, like Enter in the handler below, jumps to the club whose exact name is typed.
            if (e.Key == Key.Tab)
            {
                ValidateSearch(Search_Bar.Text);
            }
        }

        private void Search_Bar_EnterKeyDown(object obj)
        {
            ValidateSearch(Search_Bar.Text);
        }

        #endregion

        #region CreationSuppression
        private void NewClub_Click(object sender, RoutedEventArgs e)
        {
            // Leaves edit mode first. The new club is appended, saved, and the rebuild then
            // selects the alphabetically first club, not necessarily the new one.
            EndSave();
            Creation_Club Popup = new Creation_Club();
            Popup.ShowDialog();
            if (Popup.Result == MessageBoxResult.OK)
            {
                DataBase.Liste_Club.Add(Popup.Fiche);
                DataBase.SaveDataBase();
                GetClubList();
                SortClubList();
                Club_Liste.UpdateLayout();
                Club_Liste.Focus();
            }
        }

        private void DeleteClub_Click(object sender, RoutedEventArgs e)
        {
            // The empty fallback only affects the message text when nothing is selected.
            string selectedName = Selected != null ? Selected.Nom : "";
            MessageBoxResult mbr = MessageBox.Show("Etes vous Sur de vouloir supprimer le club "+ selectedName+ " ?", "Attention suppression", MessageBoxButton.YesNoCancel, MessageBoxImage.Warning);
            switch (mbr)
            {
                case MessageBoxResult.Cancel:
                case MessageBoxResult.No:
                case MessageBoxResult.None:
                    break;
                case MessageBoxResult.OK:
                // Yes removes the club and clears Selected. The rebuild then selects the first
                // remaining club, if any.
                case MessageBoxResult.Yes:
                    DataBase.Liste_Club.Remove(Selected);
                    Selected = null;
                    DataBase.SaveDataBase();
                    GetClubList();
                    SortClubList();
                    Club_Liste.UpdateLayout();
                    Club_Liste.Focus();
                    break;
            }
        }


        #endregion

        #region Gestion Inscrit&Liste
        private void Inscriptions_Click(object sender, RoutedEventArgs e)
        {
            if (Selected == null)
                return;
            // The popup starts from the club's current members.
            List<Fiche_Eleve> tmplist = Selected.Adherent;
            Gestion_Adherents Popup = new Gestion_Adherents();
            Popup.SelectedEleve = tmplist;

            Popup.ShowDialog();
            if (Popup.Resultat == MessageBoxResult.OK)
            {
                // Syncs membership against DataBase.Liste_Eleve: each student is added if chosen
                // and absent, and removed if not chosen and present. Members not in
                // DataBase.Liste_Eleve are left alone.
                foreach(Fiche_Eleve eleve in DataBase.Liste_Eleve)
                {
                    if (Popup.SelectedEleve.Contains(eleve))
                    {
                        if(!Selected.Adherent.Contains(eleve))
                            Selected.Adherent.Add(eleve);
                    }
                    else
                    {
                        if (Selected.Adherent.Contains(eleve))
                            Selected.Adherent.Remove(eleve);
                    }
                }
            }
            // The member list is redrawn and the database saved whether or not the popup returned
            // OK.
            RecreateAdherentsList();
            DataBase.SaveDataBase();
        }

        private void InscriptionsSortie_Click(object sender, RoutedEventArgs e)
        {

        }


        #endregion
    }
}
