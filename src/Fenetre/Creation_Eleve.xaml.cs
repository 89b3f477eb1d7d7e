/*
 * Collects a new student's name, first name, membership, level, group and complement, and returns
 * them through Fiche. Result tells the caller whether to use Fiche. Typing either name starts
 * CheckForPhoto, which shows the photo whose file name starts with the normalised full name, or
 * else a default icon. Validate_Click rejects an empty name or a duplicate student before filling
 * fiche and closing.
 */
using PrivaNix.Data;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;

namespace PrivaNix.Fenetre
{
    /// <summary>
    /// Logique d'interaction pour Creation_Eleve.xaml
    /// </summary>
    public partial class Creation_Eleve : System.Windows.Window
    {
        internal Fiche_Eleve Fiche { get => fiche; set => fiche = value; }
        /// <summary>
        /// Stays Cancel unless Validate_Click succeeds; closing the window any other way leaves it
        /// unchanged.
        /// </summary>
        public MessageBoxResult Result = MessageBoxResult.Cancel;
        private Fiche_Eleve fiche = new Fiche_Eleve();
        /// <summary>
        /// Blocks photo lookups until Window_Loaded has run.
        /// </summary>
        private bool loaded = false;

        public Creation_Eleve()
        {
            InitializeComponent();
        }

        #region Validation
        private void InfoChange_Nom_TextChanged(object sender, TextChangedEventArgs e)
        {
            CheckForPhoto();
        }

        private void InfoChange_Prenom_TextChanged(object sender, TextChangedEventArgs e)
        {
            CheckForPhoto();
        }

        private void CheckForPhoto()
        {
            if (!loaded) return;

            string Nom = InfoChange_Nom.Text.ToUpper();
            // The first name is lower-cased and then title-cased, so "dupont" and "jEAN" build the
            // prefix "DUPONT Jean.".
            string Prenom = CultureInfo.CurrentCulture.TextInfo.ToTitleCase(InfoChange_Prenom.Text.ToLower());

            string Target = Nom + " " + Prenom + ".";
            // The first entry starting with the prefix wins and returns; the default icon below
            // applies only when no entry matches.
            foreach (string path in DataBase.PathsPhoto)
            {
                if (path.StartsWith(Target))
                {
                    string CurrentPath = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
                    string FinalPath = string.Format("{0}\\{1}\\{2}", CurrentPath, DataBase.FolderPhoto, path);
                    Portrait.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(FinalPath));
                    return;
                }
            }

            Portrait.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/Image/Icones/Icones-09.png"));
        }

        private void Return_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void Validate_Click(object sender, RoutedEventArgs e)
        {
            // Maps InfoChange_Niveau positions to levels: index 0 gives 6 and index 3 gives 3, so
            // a level must be selected.
            List<int> niveau = new List<int> { 6, 5, 4, 3 };
            // Un nom vide ou un élève déjà enregistré ferait échouer l'arbre des élèves
            if (InfoChange_Nom.Text == "" || DataBase.Liste_Eleve.Exists(x => x.Nom == InfoChange_Nom.Text && x.Prenom == InfoChange_Prenom.Text))
            {
                MessageBox.Show("Le nom est vide, ou un élève portant le même Nom et Prénom est déjà enregistré", "Attention", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            // The duplicate test needs both Nom and Prenom to match exactly; an empty first name
            // is accepted.
            Result = MessageBoxResult.OK;
            fiche.Nom = InfoChange_Nom.Text;
            fiche.Prenom = InfoChange_Prenom.Text;
            fiche.Adhesion = InfoChange_Adhesion.Text;
            fiche.Cl_Niveaux = niveau[InfoChange_Niveau.SelectedIndex];
            // Group numbers are one-based: the first item gives 1.
            fiche.Cl_Groupe = InfoChange_Groupe.SelectedIndex + 1;
            fiche.Cl_Complement = InfoChange_Complement.Text;

            Close();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            loaded = true;
        }
        #endregion
    }
}
