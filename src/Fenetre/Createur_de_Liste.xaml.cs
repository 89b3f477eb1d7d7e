/*
 * Builds a PDF list of students from a chosen selection and page settings, and previews it in an
 * embedded browser. It follows the same flow as the card maker. Selecteur_Eleve fills
 * SelectedEleve, and RecreateEleveList mirrors it in ListeEleve. Generate_Click sets the format
 * and margin on PDFCreator before calling GenerateListPDF, and Button_Click_1 opens the stored
 * PDFFileName.
 */
using PrivaNix.Data;
using PrivaNix.File;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace PrivaNix.Fenetre
{
    /// <summary>
    /// Logique d'interaction pour Createur_de_Liste.xaml
    /// </summary>
    public partial class Createur_de_Liste : System.Windows.Window
    {
        private List<Fiche_Eleve> SelectedEleve = new List<Fiche_Eleve>();
        /// <summary>
        /// Follows the same order as the PaperType items: A4, A4 landscape, A3, A3 landscape.
        /// </summary>
        private iTextSharp.text.Rectangle[] PaperSize_Base = new iTextSharp.text.Rectangle[] { iTextSharp.text.PageSize.A4, iTextSharp.text.PageSize.A4.Rotate(), iTextSharp.text.PageSize.A3, iTextSharp.text.PageSize.A3.Rotate() };
        private string PDFFileName = null;

        public Createur_de_Liste()
        {
            InitializeComponent();
        }

        #region PageCardMaker
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            WebBrowser1.NavigateToString("<html><head></head><body vertical-align: middle><center>Cliquer sur Generer<br>pour obtenir une visualisation</center></body></html>");

            ListeEleve.Items.Clear();
        }

        private void RecreateEleveList()
        {
            ListeEleve.Items.Clear();
            foreach (Fiche_Eleve el in SelectedEleve)
            {
                ListBoxItem lbi = new ListBoxItem
                {
                    Content = el.GetFullName(),
                };
                ListeEleve.Items.Add(lbi);
            }
        }

        private void Generate_Click(object sender, RoutedEventArgs e)
        {
            PDFCreator.ChangeFormat(PaperSize_Base[PaperType.SelectedIndex]);
            // There are no colour options here; only the format and margin are applied before
            // generation, and the margin box must hold a value for .Value to succeed.
            PDFCreator.SetMargin(MarginValue.Value.Value);

            WebBrowser1.NavigateToString("<html><head></head><body vertical-align: middle><center>Cliquer sur Generer<br>pour obtenir une visualisation</center></body></html>");
            if (SelectedEleve.Count == 0)
            {
                WebBrowser1.NavigateToString("<html><head></head><body vertical-align: middle><center>La liste d'eleve est vide</center></body></html>");
            }
            else
            {
                // The result goes straight into a Uri, so it must be an absolute path for the
                // preview to load.
                PDFFileName = PDFCreator.GenerateListPDF(SelectedEleve);
                WebBrowser1.Navigate(new Uri(PDFFileName));
            }
        }

        private void ListChange_Click(object sender, RoutedEventArgs e)
        {
            Selecteur_Eleve SE = new Selecteur_Eleve
            {
                SelectedEleve = SelectedEleve
            };
            SE.ShowDialog();
            // Only an OK result replaces the list; the list box is rebuilt either way.
            if (SE.Resultat == MessageBoxResult.OK)
            {
                SelectedEleve = SE.SelectedEleve;
            }

            RecreateEleveList();
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            // Only null, meaning nothing has been generated yet, stops the call; any stored string
            // is passed to explorer.
            if (PDFFileName == null) return;
            System.Diagnostics.Process.Start("explorer.exe", PDFFileName);
        }

        private void Return_Click(object sender, RoutedEventArgs e)
        {
            MainWindow MW = new MainWindow();
            // The new window is set as the application's main window before this one closes.
            Application.Current.MainWindow = MW;
            this.Close();
            MW.Show();
        }
        #endregion
    }
}
