/*
 * Dialog that collects a new outing's name, price and date and, on validation, writes them into
 * Fiche and sets Result to OK. Window_Loaded sets loaded, and the text handlers check it, so
 * TextChanged events raised before the window has loaded are ignored. Typing a name looks up a
 * matching photo to show in Portrait.
 */
using PrivaNix.Data;
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace PrivaNix.Fenetre
{
    /// <summary>
    /// Logique d'interaction pour Creation_Sortie.xaml
    /// </summary>
    public partial class Creation_Sortie : System.Windows.Window
    {
        public MessageBoxResult Result = MessageBoxResult.Cancel;

        private Data.Fiche_Sortie fiche = new Data.Fiche_Sortie();
        internal Data.Fiche_Sortie Fiche { get => fiche; set => fiche = value; }

        private bool loaded = false;

        /// <summary>
        /// Last value parsed from the price box. TryParse sets it to 0 when the text does not
        /// parse, and it stays 0 if the box is never edited after loading; Validate_Click stores
        /// whatever it holds.
        /// </summary>
        private double prix = 0;

        public Creation_Sortie()
        {
            InitializeComponent();
        }


        private void InfoChange_Nom_TextChanged(object sender, TextChangedEventArgs e)
        {
            CheckForPhoto();
        }

        private void InfoChange_Prix_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (!loaded) return;
            bool parsed = double.TryParse(this.InfoChange_Prix.Text, out prix);

            if (parsed)
            {
                this.InfoChange_Prix_Error.Visibility = Visibility.Collapsed;
            }
            else
            {
                this.InfoChange_Prix_Error.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Picks the first entry of DataBase.PathsPhoto that starts with the upper-cased name plus
        /// a dot, so the name "Ski" matches "SKI.jpg", and loads it from the FolderPhoto folder
        /// beside the executable. Each non-matching entry before it sets the default icon, so with
        /// no match the icon stays, and with an empty PathsPhoto Portrait is left unchanged.
        /// </summary>
        private void CheckForPhoto()
        {
            if (!loaded) return;

            string text = this.InfoChange_Nom.Text.ToUpper();
            string textcomp = text + ".";
            foreach (string path in PrivaNix.Data.DataBase.PathsPhoto)
            {
                if (path.StartsWith(textcomp))
                {
                    // Load photo
                    string exe_path = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                    string photo_path = string.Format("{0}\\{1}\\{2}", exe_path, DataBase.FolderPhoto, path);
                    this.Portrait.Source = new BitmapImage(new Uri(photo_path));
                    break;
                }
                this.Portrait.Source = new BitmapImage(new Uri("pack://application:,,,/Image/Icones/Icones-09.png"));
            }
        }

        private void Return_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void Validate_Click(object sender, RoutedEventArgs e)
        {
            // Un nom vide ou déjà pris ferait échouer l'arbre des sorties, et une date effacée est nulle
            if (InfoChange_Nom.Text == "" || InfoChange_Date.SelectedDate == null || DataBase.Liste_Sortie.Exists(x => x.Nom == InfoChange_Nom.Text))
            {
                MessageBox.Show("Le nom est vide ou déjà enregistré, ou la date n'est pas valide", "Attention", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            Result = MessageBoxResult.OK;
            Fiche.Nom = InfoChange_Nom.Text;
            Fiche.Participation = prix;
            // The cast cannot fail here, since a null SelectedDate was rejected above.
            Fiche.Date = (DateTime)InfoChange_Date.SelectedDate;

            Close();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            this.loaded = true;
            this.InfoChange_Date.SelectedDate = DateTime.Now;
        }
    }
}
