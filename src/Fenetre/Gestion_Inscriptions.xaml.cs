/*
 * Lets the user split the clubs of DataBase.Liste_Club into chosen and not chosen. Each rebuild
 * gives every club a row with a button in one of two list views, and a click moves that club into
 * or out of SelectedClub, then rebuilds both lists. The caller may preset SelectedClub and reads
 * it, with Resultat, after the window closes.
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
    /// Logique d'interaction pour Gestion_Inscriptions.xaml
    /// </summary>
    public partial class Gestion_Inscriptions : System.Windows.Window
    {
        /// <summary>
        /// Membership is tested with Contains and Remove, so it follows Fiche_Club's equality.
        /// </summary>
        public List<Fiche_Club> SelectedClub = new List<Fiche_Club>();

        /// <summary>
        /// Becomes OK only in Validate_Click, so any other way of closing reads as Cancel.
        /// </summary>
        public MessageBoxResult Resultat = MessageBoxResult.Cancel;

        public Gestion_Inscriptions()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Rows are built on load rather than in the constructor, so clubs placed in
            // SelectedClub after construction show as selected.
            RecreateList();
        }

        private void RecreateList()
        {
            // Both lists are cleared and fully rebuilt on every change instead of moving one row.
            this.ListeClubAjout.Items.Clear();
            this.ListeClubRemove.Items.Clear();

            // ID is the club's index in DataBase.Liste_Club, and the handlers use it to find the
            // club again, so that list must keep its order while the window is open; the third
            // club gets ID 2.
            int ID = 0;
            foreach( Fiche_Club club in DataBase.Liste_Club )
            {
                bool IsSelected = SelectedClub.Contains( club );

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

                // A selected club gets a Retirer button wired to Remove_Click, and an unselected
                // one gets an Ajouter button wired to Add_Click.
                IDButton Main = new IDButton { Content = IsSelected ? "Retirer" : "Ajouter", Margin = new Thickness( 0,0,20,0 ), ID = ID };
                if( IsSelected )
                    Main.Click += Remove_Click;
                else
                    Main.Click += Add_Click;

                Main.SetValue( Grid.ColumnProperty, 0 );
                Contain.Children.Add( Main );

                TextBlock Nom = new TextBlock { Text = club.Nom };
                Nom.SetValue( Grid.ColumnProperty, 1 );
                Contain.Children.Add( Nom );

                Item.Content = Contain;

                if( IsSelected )
                {
                    this.ListeClubRemove.Items.Add( Item );
                }
                else
                {
                    this.ListeClubAjout.Items.Add( Item );
                }

                ID++;
            }
        }

        private void Add_Click( object sender, RoutedEventArgs e )
        {
            IDButton btn = sender as IDButton;
            // The rebuild then moves this club's row into ListeClubRemove.
            SelectedClub.Add( DataBase.Liste_Club[ btn.ID ] );
            RecreateList();
        }

        private void Remove_Click( object sender, RoutedEventArgs e )
        {
            IDButton btn = sender as IDButton;
            // The rebuild then returns this club's row to ListeClubAjout.
            SelectedClub.Remove( DataBase.Liste_Club[ btn.ID ] );
            RecreateList();
        }

        private void Return_Click( object sender, RoutedEventArgs e )
        {
            this.Close();
        }

        private void Validate_Click( object sender, RoutedEventArgs e )
        {
            this.Resultat = MessageBoxResult.OK;
            this.Close();
        }
    }
}
