using PrivaNix.Data;
using PrivaNix.Fenetre;
using PrivaNix.Properties;
using PrivaNix.Window;
using System.Windows;

namespace PrivaNix
{
    public partial class MainWindow : System.Windows.Window
    {
        #region variables
        /// <summary>
        /// Stays null until MainWindow_Loaded runs; the options dialog receives this same instance.
        /// </summary>
        public UserSettings Settings;

        public int Year = 2018;
        /// <summary>
        /// Compared part by part with the downloaded release version, so it must stay dot-separated
        /// integers such as "1.0".
        /// </summary>
        public string Version = "1.0";
        #endregion

        #region load
        public MainWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Permet de demander à l'utilisateur si il veut activer les mise a jour
        /// </summary>
        void FirstOpen()
        {
            // Cancel leaves CheckForUpdate at its stored value (default false), but the question
            // is still marked as asked below.
            MessageBoxResult result = MessageBox.Show("Voulez-vous activer les mises a jours automatiques?", "Mise a jour", MessageBoxButton.YesNoCancel, MessageBoxImage.Question, MessageBoxResult.Yes);
            switch (result)
            {
                case MessageBoxResult.Yes:
                    Settings.CheckForUpdate = true;
                    break;
                case MessageBoxResult.No:
                    Settings.CheckForUpdate = false;
                    break;
                case MessageBoxResult.Cancel:
                    break;
            }
            // Cleared on every answer, including Cancel, so the question appears only on the first
            // start.
            Settings.FirstOpen = false;
            Settings.Save();
        }
        
        /// <summary>
        /// Check les mise a jour
        /// </summary>
        void CheckUpdate()
        {
            // Url du fichier ReleaseNote des mises a jours
            string url = @"https://updates.example/Note%20Mise%20A%20Jour.txt";
            // URL de téléchargement du fichier
            string downloadurl = @"https://updates.example/archive/master.zip";
            // Crée un processus de téléchargement
            System.Net.WebClient wc = new System.Net.WebClient();

            string raw;

            try
            {
                // Donne le flux de text et le met dans RawText
                System.IO.Stream x = wc.OpenRead(url);
                System.IO.StreamReader t = new System.IO.StreamReader(x);
                raw = t.ReadToEnd();
            }
            catch
            {
                // Any network or read failure ends the check quietly so startup continues offline.
                return;
            }

            // Sépare les lignes
            string[] rawL = raw.Split(new string[] { "\r\n", "\n" }, System.StringSplitOptions.None);
            // Sans deuxième ligne portant un 'V', la note ne donne pas de version
            if (rawL.Length < 2 || !rawL[1].Contains("V"))
                return;

            // Récupére la version
            string V = "";
            // Takes the text after the first 'V' on the second line; the version ends at the next
            // space or at the end of the line. The first 'V' of the line is taken, so the line must
            // hold a single 'V'.
            string Pv = rawL[1].Split('V')[1];
            int c = 0;
            while (c < Pv.Length && Pv[c] != ' ')
            {
                V += Pv[c];
                c++;
            }

            System.Console.WriteLine(V);

            // Check si c'est une nouvelle Version
            if (CheckUpdateVersion(V))
            {
            
                MessageBoxResult result = MessageBox.Show("Une nouvelle version est disponible voulez-vous la télécharger?", "Mise a jour", MessageBoxButton.YesNoCancel, MessageBoxImage.Question, MessageBoxResult.Yes);

                switch (result)
                {
                    case MessageBoxResult.Yes:
                        System.Diagnostics.Process.Start(downloadurl);
                        break;
                    case MessageBoxResult.No:
                        break;
                    case MessageBoxResult.Cancel:
                        break;
                }
            }
            else
                System.Console.WriteLine("No Update");
        }

        /// <summary>
        /// Vérifie si une nouvelle version
        /// </summary>
        bool CheckUpdateVersion(string NewV)
        {
            // Numeric comparison per part: "1.10" is newer than "1.9" because 10 > 9.
            string[] newV = NewV.Split('.');
            string[] oldV = Version.Split('.');
            for (int i = 0; i < newV.Length; i++)
            {
                // Si la version est deja plus a jour
                if (i >= oldV.Length)
                    return true;

                // A part that is not a number is not read as a newer version.
                int n;
                if (!int.TryParse(newV[i], out n))
                    return false;
                if (n > int.Parse(oldV[i]))
                    return true;
                if (n < int.Parse(oldV[i]))
                    return false;
            }
            // Equal versions, or a remote version with fewer parts like "1" against "1.0", are not
            // treated as an update.
            return false;
        }
        #endregion

        #region main
        private void MainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // Load Des paramètres
            Settings = new UserSettings();
            // Settings must be read before FirstOpen, because the first-run prompt decides whether
            // the update check below runs.
            Settings.Reload();
            if (Settings.FirstOpen)
                FirstOpen();
            // Runs on the UI thread, so the window waits for the download to finish.
            if (Settings.CheckForUpdate)
                CheckUpdate();

            // Load de la base De donné
            if (!DataBase.Loaded)
                DataBase.LoadDataBase();
        }
        #endregion

        #region Colonne De gauche
        /// <summary>
        /// Va sur la fenetre gestion eleves depuis la colonne de gauche principale
        /// </summary>
        private void Eleve_Click(object sender, RoutedEventArgs e)
        {
            var fenetre = new Gestion_Eleves();
            // The new window becomes the main window before this one closes, so closing here does
            // not end the application.
            Application.Current.MainWindow = fenetre;
            this.Close();
            fenetre.Show();
        }

        /// <summary>
        /// Va sur la fenetre gestion club depuis la colonne de gauche principale
        /// </summary>
        private void Club_Click(object sender, RoutedEventArgs e)
        {
            var fenetre = new Gestion_Club();
            Application.Current.MainWindow = fenetre;
            this.Close();
            fenetre.Show();
        }

        /// <summary>
        /// Va sur la fenetre gestion sortie depuis la colonne de gauche principale
        /// </summary>
        private void Sortie_Click(object sender, RoutedEventArgs e)
        {
            var fenetre = new Gestion_Sorties();
            Application.Current.MainWindow = fenetre;
            this.Close();
            fenetre.Show();
        }

        /// <summary>
        /// Va sur la fenetre importation exportation depuis la colonne de gauche principale
        /// </summary>
        private void Importation_Click(object sender, RoutedEventArgs e)
        {
            var fenetre = new Importation_Exportation();
            Application.Current.MainWindow = fenetre;
            this.Close();
            fenetre.Show();
        }

        /// <summary>
        /// Va sur la fenetre de création de carte depuis la colonne de gauche principale
        /// </summary>
        private void Carte_Click(object sender, RoutedEventArgs e)
        {
            var fenetre = new Createur_de_Carte();
            Application.Current.MainWindow = fenetre;
            this.Close();
            fenetre.Show();
        }
        
        /// <summary>
        /// Va sur la fenetre documents depuis la colonne de gauche principale
        /// </summary>
        private void Document_Click(object sender, RoutedEventArgs e)
        {
            var fenetre = new Createur_de_Liste();
            Application.Current.MainWindow = fenetre;
            this.Close();
            fenetre.Show();
        }
        #endregion
        #region Boutton de droite
        /// <summary>
        /// Ouvre la Fenetre Option
        /// </summary>
        void Main_Parametre_Click(object sender, RoutedEventArgs e)
        {
            Option fenetre = new Option(Settings);
            fenetre.ShowDialog();
        }

        /// <summary>
        /// Ouvre la Fenetre A Propos
        /// </summary>
        private void Main_Info_Click(object sender, RoutedEventArgs e)
        {
            APropos apropos = new APropos
            {
                Year = Year,
                Version = Version,      // Version du soft
            };
            apropos.Reassigne();
            apropos.ShowDialog();
        }
        #endregion
    }
}
