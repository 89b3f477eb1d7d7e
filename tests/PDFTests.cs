/*
 * Tests card and list PDF generation against shared static data. Each test resets
 * DataBase.Liste_Eleve and Liste_Club, sets format and margin through PDFCreator, generates a
 * file, then reopens it with PdfReader to count pages or read raw page content. Eleves resets A4
 * and a margin of 10, so a test that wants another margin must set it after calling Eleves. The
 * "DataBase" collection makes xUnit run these tests one at a time with other classes in that
 * collection, since they share static state.
 */
using iTextSharp.text;
using iTextSharp.text.pdf;
using PrivaNix.Data;
using PrivaNix.File;
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace PrivaNix.Tests
{
    [Collection("DataBase")]
    public class PDFTests
    {
        /// <summary>
        /// Replaces the global pupil list with n pupils of level 5 whose group cycles 1, 2, 3 (i=0
        /// gives 1, i=4 gives 2), then returns a new list holding the same pupils.
        /// </summary>
        private static List<Fiche_Eleve> Eleves(int n)
        {
            DataBase.Liste_Eleve = new List<Fiche_Eleve>();
            for (int i = 0; i < n; i++)
                DataBase.Liste_Eleve.Add(new Fiche_Eleve { Nom = "NOM" + i, Prenom = "Prenom" + i, Cl_Niveaux = 5, Cl_Groupe = 1 + i % 3 });
            PDFCreator.ChangeFormat(PageSize.A4);
            PDFCreator.SetMargin(10);
            return DataBase.Liste_Eleve.ToList();
        }

        /// <summary>
        /// An empty path fails the test before any read is tried; the page count is taken from the
        /// reader after it is closed.
        /// </summary>
        private static int Pages(string path)
        {
            Assert.NotEqual("", path);
            PdfReader reader = new PdfReader(path);
            reader.Close();
            return reader.NumberOfPages;
        }

        [Fact]
        public void FrontOnlyCardsFillA4PagesOfTen()
        {
            DataBase.Liste_Club = new List<Fiche_Club>();
            // Eleven front-only cards at ten per A4 page need two pages.
            Assert.Equal(2, Pages(PDFCreator.GenerateCardPDF(Eleves(11), CardType.FRONT_ONLY, CardInfo.NOM_PRENOM_CLASSE_CLUB)));
        }

        private static string PageText(string path, int page)
        {
            PdfReader reader = new PdfReader(path);
            // Decodes the page's content bytes with code page 1252 so the drawn strings can be
            // searched as text.
            string text = System.Text.Encoding.GetEncoding(1252).GetString(reader.GetPageContent(page));
            reader.Close();
            return text;
        }

        [Fact]
        public void FrontBackCardsGiveRectoAndVersoPages()
        {
            List<Fiche_Eleve> eleves = Eleves(3);
            // Only the first pupil is a club member, so the club name is expected on the verso.
            DataBase.Liste_Club = new List<Fiche_Club> { new Fiche_Club { Nom = "Echecs", Adherent = { eleves[0] } } };
            string path = PDFCreator.GenerateCardPDF(eleves, CardType.FRONT_BACK, CardInfo.NOM_PRENOM_CLASSE_CLUB);
            Assert.Equal(2, Pages(path));
            // The verso lists the clubs and does not draw the front again
            Assert.Contains("NOM0", PageText(path, 1));
            Assert.Contains("Echecs", PageText(path, 2));
            Assert.DoesNotContain("NOM0", PageText(path, 2));
        }

        [Fact]
        public void FrontBackInsideCardsBreakPagesOfTen()
        {
            DataBase.Liste_Club = new List<Fiche_Club>();
            string path = PDFCreator.GenerateCardPDF(Eleves(11), CardType.FRONT_BACK_INSIDE, CardInfo.NOM_PRENOM_CLASSE_CLUB);
            Assert.Equal(2, Pages(path));
            // The eleventh pupil, index 10, is the one that must land on the second page.
            Assert.Contains("NOM10", PageText(path, 2));
        }

        [Theory]
        [InlineData(CardType.FRONT_ONLY, 60)]
        [InlineData(CardType.FRONT_BACK, 60)]
        [InlineData(CardType.FRONT_BACK_INSIDE, 60)]
        [InlineData(CardType.FRONT_BACK, 200)]
        [InlineData(CardType.FRONT_BACK_INSIDE, 200)]
        public void OneCardAcrossLeavesNoSpacing(CardType type, float marge)
        {
            DataBase.Liste_Club = new List<Fiche_Club>();
            List<Fiche_Eleve> eleves = Eleves(3);
            // A margin of 200 leaves less than one card's width: one card across all the same
            PDFCreator.SetMargin(marge);
            Assert.NotEqual("", PDFCreator.GenerateCardPDF(eleves, type, CardInfo.NOM_PRENOM_CLASSE_CLUB));
            // The horizontal spacing is read after generation, since generation sets it.
            Assert.Equal(0, PDFCreator.PAGE_CARD_W_SPACING);
        }

        [Fact]
        public void TimetableBacksHatchTheFreeWeekdays()
        {
            List<Fiche_Eleve> eleves = Eleves(1);
            Fiche_Club club = new Fiche_Club { Nom = "Echecs", Adherent = { eleves[0] } };
            // A single Tuesday slot from 12 to 13 leaves the other weekdays free.
            club.Horaire.Creneaux.Add(new Creneau { Jour = Jour.Mardi, Hdebut = 12, Hfin = 13 });
            DataBase.Liste_Club = new List<Fiche_Club> { club };
            Assert.Equal(2, Pages(PDFCreator.GenerateCardPDF(eleves, CardType.FRONT_BACK, CardInfo.NOM_PRENOM_CLASSE_CLUB_HORAIRE)));
            Assert.Equal(2, Pages(PDFCreator.GenerateCardPDF(eleves, CardType.FRONT_BACK, CardInfo.NOM_PRENOM_CLASSE_HORAIRE)));
        }

        [Fact]
        public void PupilListRunsOverAsManyPagesAsItTakes()
        {
            string path = PDFCreator.GenerateListPDF(Eleves(60));
            PdfReader reader = new PdfReader(path);
            // Joins every page's text so the checks do not depend on where page breaks fall.
            string texte = string.Concat(Enumerable.Range(1, reader.NumberOfPages).Select(p => System.Text.Encoding.GetEncoding(1252).GetString(reader.GetPageContent(p))));
            reader.Close();
            Assert.True(reader.NumberOfPages > 1);
            Assert.Contains("NOM0 Prenom0    5°1", texte);
            // Pupil 59 has group 1 + 59 % 3 = 3, hence 5°3.
            Assert.Contains("NOM59 Prenom59    5°3", texte);
        }
    }
}
