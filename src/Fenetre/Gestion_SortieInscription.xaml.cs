/*
 * Lets the user pick outings from DataBase.Liste_Sortie by moving them between an available list
 * and a chosen list. Every click changes SelectedSortie and then rebuilds both list views from
 * scratch, so the colour, label and handler of each row always come from SelectedSortie. A caller
 * can preset SelectedSortie before showing the window, and after it closes should trust the
 * selection only when Resultat is OK.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Media;
using PrivaNix.File;
using PrivaNix.Data;

namespace PrivaNix.Fenetre
{
    /// <summary>
    /// Logique d'interaction pour Gestion_SortieInscription.xaml
    /// </summary>
    public partial class Gestion_SortieInscription : System.Windows.Window
    {
        /// <summary>
        /// Outings currently chosen. It is compared with Contains and Remove, so it depends on
        /// Fiche_Sortie's equality, and it is edited in place.
        /// </summary>
        public List<Fiche_Sortie> SelectedSortie = new List<Fiche_Sortie>();

        /// <summary>
        /// Starts as Cancel and is set to OK only by Validate_Click.
        /// </summary>
        public MessageBoxResult Resultat = MessageBoxResult.Cancel;

        public Gestion_SortieInscription()
        {
            InitializeComponent();
        }

        private void Window_Loaded( object sender, RoutedEventArgs e )
        {
            // Building the rows here lets a SelectedSortie filled in after construction be
            // reflected.
            RecreateList();
        }

        private void RecreateList()
        {
            this.ListeSortieAjout.Items.Clear();
            this.ListeSortieRemove.Items.Clear();

            // Each row's button carries its outing's position in DataBase.Liste_Sortie, and the
            // handlers index back into that list, so it must not be reordered while the window is
            // open; the first outing gets ID 0.
            int ID = 0;
            foreach( Fiche_Sortie sortie in DataBase.Liste_Sortie )
            {
                bool IsSelected = SelectedSortie.Contains( sortie );

                ListViewItem Item = new ListViewItem()
                {
                    BorderThickness = new Thickness( 1 ),
                    BorderBrush = new SolidColorBrush( Colors.LightGray ) as Brush,
                    Background = new SolidColorBrush( IsSelected ? Colors.LightGreen : Colors.AliceBlue ),
                    Margin = new Thickness( 0,0,0,1 )
                };

                Grid Contain = new Grid();
                Contain.ColumnDefinitions.Add( new ColumnDefinition { Width = System.Windows.GridLength.Auto } );
                Contain.ColumnDefinitions.Add( new ColumnDefinition() );

                // Selected rows get Retirer and Remove_Click, and the others get Ajouter and
                // Add_Click.
                IDButton Main = new IDButton { Content = IsSelected ? "Retirer" : "Ajouter", Margin = new Thickness( 0, 0, 20, 0 ), ID = ID };
                if( IsSelected )
                    Main.Click += Remove_Click;
                else
                    Main.Click += Add_Click;

                Main.SetValue( Grid.ColumnProperty, 0 );
                Contain.Children.Add( Main );

                TextBlock Nom = new TextBlock { Text = sortie.Nom };
                Nom.SetValue( Grid.ColumnProperty, 1 );
                Contain.Children.Add( Nom );

                Item.Content = Contain;

                // A selected outing is shown in ListeSortieRemove, and any other in
                // ListeSortieAjout.
                if( IsSelected )
                {
                    this.ListeSortieRemove.Items.Add( Item );
                }
                else
                {
                    this.ListeSortieAjout.Items.Add( Item );
                }

                ID++;
            }
        }

        private void Add_Click( object sender, RoutedEventArgs e )
        {
            IDButton btn = sender as IDButton;
            SelectedSortie.Add( DataBase.Liste_Sortie[ btn.ID ] );
            // Rebuilding moves the added outing's row to the chosen list.
            RecreateList();
        }

        private void Remove_Click( object sender, RoutedEventArgs e )
        {
            IDButton btn = sender as IDButton;
            SelectedSortie.Remove( DataBase.Liste_Sortie[ btn.ID ] );
            // Rebuilding sends the removed outing back to the available list.
            RecreateList();
        }

        private void Return_Click( object sender, RoutedEventArgs e )
        {
            // Closes without touching Resultat, so the caller sees Cancel.
            this.Close();
        }

        private void Validate_Click( object sender, RoutedEventArgs e )
        {
            this.Resultat = MessageBoxResult.OK;
            this.Close();
        }
    }
}
