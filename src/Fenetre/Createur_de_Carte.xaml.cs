/*
 * Builds a PDF of student cards from a chosen student list and from page, margin, colour and
 * content options, then previews the PDF in an embedded browser. The student list is kept in
 * SelectedEleve. ListChange_Click fills it through the Selecteur_Eleve dialog, and
 * RecreateEleveList mirrors it into the ListeEleve list box. Generate_Click first copies every
 * option onto PDFCreator and only then asks it for the file. The returned path is kept in
 * PDFFileName so that Button_Click_1 can open it outside the window, and Return_Click swaps back
 * to a fresh MainWindow.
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
    /// Logique d'interaction pour Createur_de_Carte.xaml
    /// </summary>
    public partial class Createur_de_Carte : System.Windows.Window
    {
        /// <summary>
        /// Starts empty and is replaced as a whole, not edited in place, when the selector dialog
        /// returns OK.
        /// </summary>
        private List<Fiche_Eleve> SelectedEleve = new List<Fiche_Eleve>();
        /// <summary>
        /// Indexed by PaperType.SelectedIndex, so the combo box items must follow this order: 0 A4
        /// portrait, 1 A4 landscape, 2 A3 portrait, 3 A3 landscape; Rotate swaps the width and
        /// height.
        /// </summary>
        private iTextSharp.text.Rectangle[] PaperSize_Base = new iTextSharp.text.Rectangle[] { iTextSharp.text.PageSize.A4, iTextSharp.text.PageSize.A4.Rotate(), iTextSharp.text.PageSize.A3, iTextSharp.text.PageSize.A3.Rotate() };
        /// <summary>
        /// Null until a generation has run; after that it holds the last result of GenerateCardPDF,
        /// which may be an empty string.
        /// </summary>
        private string PDFFileName = null;

        public Createur_de_Carte()
        {
            InitializeComponent();
        }

        #region PageCardMaker
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            WebBrowser1.NavigateToString("<html><head></head><body vertical-align: middle><center>Cliquer sur Generer<br>pour obtenir une visualisation</center></body></html>");

            // Clears any items declared in the XAML so the list box starts in step with the empty
            // SelectedEleve.
            ListeEleve.Items.Clear();
        }

        private void RecreateEleveList()
        {
            ListeEleve.Items.Clear();
            // Adds one item per entry, in list order, showing GetFullName; a student present twice
            // in the list appears twice.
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
            // The margin box must hold a value, since .Value on an empty nullable throws
            // InvalidOperationException.
            PDFCreator.SetMargin(MarginValue.Value.Value);
            // Each picker's colour is copied as R, G and B only, so its alpha is dropped; each
            // picker must have a selected colour for .Value to succeed.
            var c = Couleur1.SelectedColor.Value;
            PDFCreator.COULEUR_TEXTE_1 = new iTextSharp.text.BaseColor(c.R, c.G, c.B);
            c = Couleur2.SelectedColor.Value;
            PDFCreator.COULEUR_TEXTE_2 = new iTextSharp.text.BaseColor(c.R, c.G, c.B);
            c = Couleur3.SelectedColor.Value;
            PDFCreator.COULEUR_ZONE_1 = new iTextSharp.text.BaseColor(c.R, c.G, c.B);
            c = Couleur4.SelectedColor.Value;
            PDFCreator.COULEUR_ZONE_2 = new iTextSharp.text.BaseColor(c.R, c.G, c.B);
            c = Couleur5.SelectedColor.Value;
            PDFCreator.COULEUR_FOND_1 = new iTextSharp.text.BaseColor(c.R, c.G, c.B);
            c = Couleur6.SelectedColor.Value;
            PDFCreator.COULEUR_FOND_2 = new iTextSharp.text.BaseColor(c.R, c.G, c.B);
            // Resets the preview to the placeholder before the outcome below replaces it.
            WebBrowser1.NavigateToString("<html><head></head><body vertical-align: middle><center>Cliquer sur Generer<br>pour obtenir une visualisation</center></body></html>");
            if (SelectedEleve.Count == 0)
            {
                WebBrowser1.NavigateToString("<html><head></head><body vertical-align: middle><center>La liste d'eleve est vide</center></body></html>");
            }
            else
            {
                // The cast relies on the CarteType items being in the same order as the CardType
                // values.
                CardType CT = (CardType)CarteType.SelectedIndex;
                bool PhotoCheck = Check_Photos.IsChecked.Value;
                bool ClubCheck = Check_Clubs.IsChecked.Value;
                bool HoraireCheck = Check_Horaires.IsChecked.Value;
                CardInfo CardContent;

                // The three check boxes select one of eight CardInfo values; for example, photo
                // on, club off and schedule on gives PHOTO_NOM_PRENOM_CLASSE_HORAIRE.
                if (PhotoCheck)
                {
                    if (ClubCheck)
                    {
                        if (HoraireCheck)
                            CardContent = CardInfo.PHOTO_NOM_PRENOM_CLASSE_CLUB_HORAIRE;
                        else
                            CardContent = CardInfo.PHOTO_NOM_PRENOM_CLASSE_CLUB;
                    }
                    else
                    {
                        if (HoraireCheck)
                            CardContent = CardInfo.PHOTO_NOM_PRENOM_CLASSE_HORAIRE;
                        else
                            CardContent = CardInfo.PHOTO_NOM_PRENOM_CLASSE;
                    }
                }
                else
                {
                    if (ClubCheck)
                    {
                        if (HoraireCheck)
                            CardContent = CardInfo.NOM_PRENOM_CLASSE_CLUB_HORAIRE;
                        else
                            CardContent = CardInfo.NOM_PRENOM_CLASSE_CLUB;
                    }
                    else
                    {
                        if (HoraireCheck)
                            CardContent = CardInfo.NOM_PRENOM_CLASSE_HORAIRE;
                        else
                            CardContent = CardInfo.NOM_PRENOM_CLASSE;
                    }
                }

                // GenerateCardPDF reports failure with an empty string, not an exception. The
                // result is kept even then, and Button_Click_1 below skips null and empty.
                PDFFileName = PDFCreator.GenerateCardPDF(SelectedEleve, CT, CardContent);
                if (PDFFileName == "")
                {
                    WebBrowser1.NavigateToString("<html><head></head><body vertical-align: middle><center>Une erreur lors de la génération est survenue veuillez reessayer</center></body></html>");
                }
                else
                {
                    // A non-empty result is treated as a file path; new Uri accepts it only if it
                    // is absolute.
                    WebBrowser1.Navigate(new Uri(PDFFileName));
                }
            }
        }

        private void ListChange_Click(object sender, RoutedEventArgs e)
        {
            // The dialog receives the current list as its starting selection.
            Selecteur_Eleve SE = new Selecteur_Eleve
            {
                SelectedEleve = SelectedEleve
            };
            SE.ShowDialog();
            // Any result other than OK keeps the previous list, yet the list box is rebuilt in
            // both cases.
            if (SE.Resultat == MessageBoxResult.OK)
            {
                SelectedEleve = SE.SelectedEleve;
            }

            RecreateEleveList();
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrEmpty(PDFFileName)) return;
            // Given a file path, explorer.exe opens the file with the program associated with its
            // type.
            System.Diagnostics.Process.Start("explorer.exe", PDFFileName);
        }

        private void Return_Click(object sender, RoutedEventArgs e)
        {
            MainWindow MW = new MainWindow();
            // The new window becomes Application.Current.MainWindow before this one closes, and is
            // shown afterwards.
            Application.Current.MainWindow = MW;
            this.Close();
            MW.Show();
        }
        #endregion
    }
}
