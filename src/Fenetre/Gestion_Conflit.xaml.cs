/*
 * Walks through pairs of conflicting student records, an existing one from the database and an
 * imported one, shown side by side. The two public lists are paired by index, and the caller must
 * fill both with the same length and at least one pair before the window loads. Each choice
 * removes the current pair and shows the next, and the window closes once no pairs remain.
 */
using PrivaNix.Data;
using System;
using System.Collections.Generic;
using System.Windows;

namespace PrivaNix.Fenetre
{
    /// <summary>
    /// Logique d'interaction pour Gestion_conflit.xaml
    /// </summary>
    public partial class Gestion_Conflit : System.Windows.Window
    {
        public List<Fiche_Eleve> Fiche_Conflit_DataBase = new List<Fiche_Eleve>();
        public List<Fiche_Eleve> Fiche_Conflit_Importation = new List<Fiche_Eleve>();
        public Gestion_Conflit()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            this.SetValue(Fiche_Conflit_DataBase[0], Fiche_Conflit_Importation[0]);
        }

        /// <summary>
        /// fiche1 fills the Info0_* fields and fiche2 the Info1_* fields; the date shown is each
        /// record's AddTime.
        /// </summary>
        private void SetValue(Fiche_Eleve fiche1, Fiche_Eleve fiche2)
        {
            // Fiche 1
            this.Info0_0.Text = fiche1.Nom;
            this.Info0_1.Text = fiche1.Prenom;
            this.Info0_2.Text = fiche1.GetFullClasse();
            this.Info0_3.Text = fiche1.Adhesion;
            this.Info0_4.Text = fiche1.ID.ToString();
            this.Info0_5.Text = fiche1.AddTime.ToShortDateString();
            // Fiche 2
            this.Info1_0.Text = fiche2.Nom;
            this.Info1_1.Text = fiche2.Prenom;
            this.Info1_2.Text = fiche2.GetFullClasse();
            this.Info1_3.Text = fiche2.Adhesion;
            this.Info1_4.Text = fiche2.ID.ToString();
            this.Info1_5.Text = fiche2.AddTime.ToShortDateString();
        }

        /// <summary>
        /// Keeps the existing record unchanged and drops the imported one.
        /// </summary>
        private void Choix1_Click(object sender, RoutedEventArgs e)
        {
            Fiche_Conflit_DataBase.RemoveAt(0);
            Fiche_Conflit_Importation.RemoveAt(0);
            if (Fiche_Conflit_DataBase.Count > 0) SetValue(Fiche_Conflit_DataBase[0], Fiche_Conflit_Importation[0]);
            else Close();
        }

        private void Choix2_Click(object sender, RoutedEventArgs e)
        {
            // The imported values are copied onto the existing record, which keeps its ID, its
            // list position and its club and outing registrations.
            var fiche = Fiche_Conflit_DataBase[0];
            var import = Fiche_Conflit_Importation[0];
            fiche.Nom = import.Nom;
            fiche.Prenom = import.Prenom;
            fiche.Adhesion = import.Adhesion;
            fiche.Cl_Niveaux = import.Cl_Niveaux;
            fiche.Cl_Groupe = import.Cl_Groupe;
            fiche.Cl_Complement = import.Cl_Complement;

            // AddTime is not copied either. The pair is then removed so the next one shows.
            Fiche_Conflit_DataBase.RemoveAt(0);
            Fiche_Conflit_Importation.RemoveAt(0);
            if (Fiche_Conflit_DataBase.Count > 0) SetValue(Fiche_Conflit_DataBase[0], Fiche_Conflit_Importation[0]);
            else Close();
        }
    }
}
