/*
 * Dialog for choosing a set of students. Students of DataBase.Liste_Eleve not in SelectedEleve
 * appear in ListeEleveAjout, and the others in ListeEleveRemove. Each add or remove updates
 * SelectedEleve and rebuilds both lists through RecreateList. The caller can fill SelectedEleve
 * before showing the window and reads it back when Resultat is OK.
 */
using PrivaNix.Data;
using PrivaNix.File;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace PrivaNix.Fenetre
{
    /// <summary>
    /// Logique d'interaction pour Gestion_Adherents.xaml
    /// </summary>
    public partial class Gestion_Adherents : System.Windows.Window
    {
        public List<Fiche_Eleve> SelectedEleve = new List<Fiche_Eleve>();

        public MessageBoxResult Resultat = MessageBoxResult.Cancel;

        public Gestion_Adherents()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            RecreateList();
        }

        private void RecreateList()
        {
            ListeEleveAjout.Items.Clear();
            ListeEleveRemove.Items.Clear();

            int id = 0;
            // Sorts the shared student list in place by full name before numbering the rows, so
            // each button's ID is the student's index in DataBase.Liste_Eleve as now ordered.
            // Add_Click and Remove_Click look students up by that index.
            DataBase.Liste_Eleve.Sort((x, y) => x.GetFullName().CompareTo(y.GetFullName()));
            foreach (Fiche_Eleve fiche in DataBase.Liste_Eleve)
            {
                // Membership is tested with List.Contains and Fiche_Eleve's equality, and it
                // decides the row's colour, button label, click handler and target list.
                bool belongs = SelectedEleve.Contains(fiche);

                ListViewItem listViewItem = new ListViewItem()
                {
                    BorderThickness = new Thickness(1),
                    BorderBrush = new SolidColorBrush(Colors.LightGray),
                    Background = new SolidColorBrush(belongs ? Colors.LightGreen : Colors.AliceBlue),
                    Margin = new Thickness(0, 0, 0, 1)
                };
                Grid grid = new Grid();
                grid.ColumnDefinitions.Add(new ColumnDefinition() { Width = GridLength.Auto });
                grid.ColumnDefinitions.Add(new ColumnDefinition());

                IDButton button = new IDButton()
                {
                    Content = belongs ? "Retirer" : "Ajouter",
                    Margin = new Thickness(0, 0, 20, 0),
                    ID = id
                };
                if (belongs) button.Click += Remove_Click;
                else button.Click += Add_Click;

                button.SetValue(Grid.ColumnProperty, 0);
                grid.Children.Add(button);

                TextBlock label = new TextBlock() { Text = fiche.GetFullName() };
                label.SetValue(Grid.ColumnProperty, 1);
                grid.Children.Add(label);

                listViewItem.Content = grid;

                if (belongs)
                {
                    ListeEleveRemove.Items.Add(listViewItem);
                }
                else
                {
                    ListeEleveAjout.Items.Add(listViewItem);
                }

                id++;
            }
        }

        private void Add_Click(object sender, RoutedEventArgs e)
        {
            IDButton idButton = sender as IDButton;
            // The plain Ajouter button under the list adds the selected row, through that row's
            // own button.
            if (idButton == null)
            {
                if (!(ListeEleveAjout.SelectedItem is ListViewItem item)) return;
                idButton = (item.Content as Grid).Children[0] as IDButton;
            }

            // Every rebuild reassigns the IDs, so the index stays valid as long as Liste_Eleve is
            // not reordered between the rebuild and the click.
            SelectedEleve.Add(DataBase.Liste_Eleve[idButton.ID]);
            RecreateList();
        }

        private void Remove_Click(object sender, RoutedEventArgs e)
        {
            IDButton idButton = sender as IDButton;

            // List.Remove drops only the first matching entry before the lists are rebuilt.
            SelectedEleve.Remove(DataBase.Liste_Eleve[idButton.ID]);
            RecreateList();
        }

        private void Return_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void Validate_Click(object sender, RoutedEventArgs e)
        {
            // SelectedEleve already holds the choices; validation only marks them as accepted.
            Resultat = MessageBoxResult.OK;
            Close();
        }
    }
}
