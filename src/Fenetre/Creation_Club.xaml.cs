/*
 * Collects a new club's name and schedule and hands them back to the caller through Fiche and
 * Result. While the name is typed, CheckForPhoto looks in DataBase.PathsPhoto for a photo file
 * named after the club and shows it, or else a default icon. The schedule is edited in a nested
 * Creation_Horaire dialog and kept in horaire until Validate_Click copies both values into fiche.
 */
using PrivaNix.Data;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace PrivaNix.Fenetre
{
    /// <summary>
    /// Logique d'interaction pour Creation_Club.xaml
    /// </summary>
    public partial class Creation_Club : System.Windows.Window
    {
        internal Fiche_Club Fiche { get => fiche; set => fiche = value; }
        /// <summary>
        /// Read by the caller after the dialog closes.
        /// </summary>
        public MessageBoxResult Result = MessageBoxResult.Cancel;
        private Fiche_Club fiche = new Fiche_Club();
        /// <summary>
        /// Set in Window_Loaded; until then text changes start no photo lookup, so none runs while
        /// the window is still being built.
        /// </summary>
        private bool loaded = false;
        Horaire horaire = new Horaire();

        public Creation_Club()
        {
            InitializeComponent();
        }

        #region Validation
        private void InfoChange_Nom_TextChanged(object sender, TextChangedEventArgs e)
        {
            CheckForPhoto();
        }

        private void CheckForPhoto()
        {
            if (!loaded) return;

            string Nom = InfoChange_Nom.Text.ToUpper();

            // The name is upper-cased and followed by a dot, so "echecs" becomes "ECHECS." and
            // matches an entry such as "ECHECS.png".
            string Target = Nom + ".";
            // Every non-matching entry seen before a match sets the default icon, so the portrait
            // ends as either the match or the icon; with no entries it is left unchanged.
            foreach (string path in DataBase.PathsPhoto)
            {
                if (path.StartsWith(Target))
                {
                    string CurrentPath = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
                    // Each entry is a file name, joined under the photo folder that sits next to
                    // the executable.
                    string FinalPath = string.Format("{0}\\{1}\\{2}", CurrentPath, DataBase.FolderPhoto, path);
                    Portrait.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(FinalPath));
                    break;
                }
                else
                {
                    Portrait.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/Image/Icones/Icones-09.png"));
                }
            }
        }

        private void Return_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void Validate_Click(object sender, RoutedEventArgs e)
        {
            // Result becomes OK only here. Closing through Retour or the window frame leaves it at
            // Cancel, and the caller should then ignore Fiche.
            // Un nom vide ou déjà pris ferait échouer l'arbre des clubs
            if (InfoChange_Nom.Text == "" || DataBase.Liste_Club.Exists(x => x.Nom == InfoChange_Nom.Text))
            {
                MessageBox.Show("Le nom du club est vide ou déjà enregistré", "Attention", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            // The duplicate test above compares names exactly and is case-sensitive, unlike the
            // upper-cased photo lookup.
            Result = MessageBoxResult.OK;
            fiche.Nom = InfoChange_Nom.Text;
            fiche.Horaire = horaire;

            Close();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            loaded = true;
        }

        private void InfoChange_Horaire_Click(object sender, RoutedEventArgs e)
        {
            Creation_Horaire CH = new Creation_Horaire
            {
                Horaire = horaire,
            };

            // Modal: the schedule dialog starts from the current horaire and replaces it, along
            // with its displayed text, only when closed with OK.
            CH.ShowDialog();

            if (CH.Result == MessageBoxResult.OK)
            {
                horaire = CH.Horaire;
                InfoChange_Horaire.Text = horaire.ToString();
            }
        }

        #endregion
    }
}
