/*
 * Draws printable sheets of membership cards, and a plain list of students, into PDF files in the
 * temporary folder using iTextSharp. GenerateCardPDF is the entry point. It picks one of three
 * page layouts by CardType, and each layout works out how many 242 x 153 point cards fit on the
 * page, opens a document, stores its writer in the shared Writer field and walks the student list
 * slot by slot. For each slot a dispatcher uses CardInfo to choose which front or back routine
 * paints the card; every routine starts with the gradient background and writes text through
 * CreateText. Page size, margins, spacing, Writer and the FirstPathUsed toggle are static and
 * shared by all calls, and each successful run flips the toggle so output alternates between two
 * file names.
 */
using PrivaNix.Data;
using iTextSharp.text;
using iTextSharp.text.pdf;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Media.Imaging;

namespace PrivaNix.File
{
    /// <summary>
    /// Every member is static, so the page format, the computed spacing, the current Writer and the
    /// file-name toggle are shared by all generations. The spacing fields in particular are
    /// rewritten by each card layout before it draws.
    /// </summary>
    class PDFCreator
    {
        //Format de la page

        public static Rectangle PAGE_SIZE = PageSize.A4;
        /// <summary>
        /// Counts the failed attempts of one generation. GenerateCardPDF gives up once it reaches
        /// 5, and sets it back to 0 when the generation ends.
        /// </summary>
        public static int ERRORCount = 0;
        /// <summary>
        /// Static initializers run in textual order, so PAGE_SIZE already holds iText's A4 of 595 x
        /// 842 points here, giving a width of 595 and a height of 842. Assigning PAGE_SIZE directly
        /// later leaves these two values behind; ChangeFormat is the route that keeps all three in
        /// step.
        /// </summary>
        public static float PAGE_WIDTH = PAGE_SIZE.Width;
        public static float PAGE_HEIGHT = PAGE_SIZE.Height;
        /// <summary>
        /// Margins in points. Document receives them too, but cards are drawn at absolute
        /// coordinates on the direct content, so the card layouts use the margins only to size the
        /// grid and to place the first row and column.
        /// </summary>
        public static float PAGE_MARGIN_LEFT = 25;
        public static float PAGE_MARGIN_RIGHT = 25;
        public static float PAGE_MARGIN_UP = 25;
        public static float PAGE_MARGIN_DOWN = 25;

        //Format de la carte
        public static float PAGE_CARD_WIDTH = 242;
        /// <summary>
        /// Card size in points: 242 wide, from the line above, by 153 high. Every drawing routine
        /// places its content at fixed offsets from the card's top-left corner, so changing the
        /// size without those offsets moves content relative to the card edge.
        /// </summary>
        public static float PAGE_CARD_HEIGHT = 153;
        /// <summary>
        /// Corner radius passed to RoundRectangle in CreateCardBackground.
        /// </summary>
        public static float PAGE_CARD_CORNER = 9;
        /// <summary>
        /// Starting values only. Each card layout overwrites both spacing fields with the space
        /// left after placing as many whole cards as fit, shared evenly between the gaps.
        /// </summary>
        public static float PAGE_CARD_H_SPACING = 5; //Autrementsapel l'espace horizontal minimale entre 2 carte
        public static float PAGE_CARD_W_SPACING = 5; //Autrementsapel l'espace Vertical minimale entre 2 carte

        //Couleur

        public static BaseColor COULEUR_TEXTE_1 = new BaseColor(248, 222, 207);
        /// <summary>
        /// TEXTE_1, above, is the fill CreateText uses when none is passed, and TEXTE_2 is the
        /// stroke it uses by default. TEXTE_2 is also passed explicitly as the fill for student
        /// values, club lines and timetable text.
        /// </summary>
        public static BaseColor COULEUR_TEXTE_2 = new BaseColor(59, 30, 25);
        /// <summary>
        /// ZONE_1 fills the light boxes behind names and the large back panel; ZONE_2 outlines that
        /// back panel.
        /// </summary>
        public static BaseColor COULEUR_ZONE_1 = new BaseColor(248, 222, 207);
        public static BaseColor COULEUR_ZONE_2 = new BaseColor(59, 30, 25);
        /// <summary>
        /// Ends of every card's gradient: the axial shading runs from FOND_1 at one corner of the
        /// card to FOND_2 at the opposite one.
        /// </summary>
        public static BaseColor COULEUR_FOND_1 = new BaseColor(236, 159, 77);
        public static BaseColor COULEUR_FOND_2 = new BaseColor(229, 33, 46);

        /// <summary>
        /// Eight colours used in turn for clubs. An index taken modulo the array length picks one,
        /// so the ninth club reuses the first colour. Legend squares and timetable slots both index
        /// by the club's position in the student's club list, so a slot and its legend entry share
        /// a colour.
        /// </summary>
        private static BaseColor[] BASECOLOR_HORAIRE = //Attention : ces couleurs correpsondent a couleurs dans MainWindows GoAnime() Maj() 
         {
            new BaseColor(235, 3, 59),
            new BaseColor(247, 232, 72),
            new BaseColor(79, 227, 71),
            new BaseColor(24, 67, 207),
            new BaseColor(65, 78, 91),
            new BaseColor(255, 255, 255),
            new BaseColor(229, 42, 37),
            new BaseColor(80, 49, 206)
        };

        //Chemin de sortie pdf
        private static PdfWriter Writer;
        /// <summary>
        /// Writer, above, is replaced by each card layout and read by CreateCardBackground to build
        /// its shading, so backgrounds can be drawn only while a layout's document is open.
        /// FirstPathUsed chooses between the two temp file names. It is flipped after each
        /// successful PDF and after each failed card attempt.
        /// </summary>
        private static bool FirstPathUsed = false;

        //Initialisation
        public static bool Init = false;


        /// <summary>
        /// Registers the two bundled fonts with FontFactory. The card layouts call it before
        /// drawing whenever Init is false, and GetFont for the ErasBoldITC and Dosis-Light aliases
        /// depends on it having run.
        /// </summary>
        public static void INIT()
        {
            InitFormatFactory();
        }

        /// <summary>
        /// Replaces the page format and refreshes the cached width and height, which the next card
        /// layout uses to recompute the grid. For example, an A4 turned to 842 x 595 with 25-point
        /// margins fits floor(792/242) = 3 cards across and floor(545/153) = 3 down.
        /// </summary>
        public static void ChangeFormat(Rectangle new_format)
        {
            PAGE_SIZE = new_format;
            PAGE_WIDTH = PAGE_SIZE.Width;
            PAGE_HEIGHT = PAGE_SIZE.Height;
        }

        /// <summary>
        /// Sets all four margins to one value. It affects documents created afterwards and the grid
        /// computed by the next layout, not a PDF already written.
        /// </summary>
        public static void SetMargin(float newmargin)
        {
            PAGE_MARGIN_LEFT = newmargin;
            PAGE_MARGIN_RIGHT = newmargin;
            PAGE_MARGIN_UP = newmargin;
            PAGE_MARGIN_DOWN = newmargin;
        }

        /// <summary>
        /// Builds paths of the form exe folder\DATA\file name and registers each font file under a
        /// short alias, which the drawing methods later pass to FontFactory.GetFont.
        /// </summary>
        public static void InitFormatFactory()
        {
            // The folder comes from the executing assembly's location, not the working directory,
            // so the fonts resolve the same way whatever folder the program is started from.
            string executableLocation = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            string fontLocation;

            // FontType
            fontLocation = string.Format("{0}\\DATA\\{1}", executableLocation, "ErasBoldITC.ttf");
            FontFactory.Register(fontLocation, "ErasBoldITC");

            fontLocation = string.Format("{0}\\DATA\\{1}", executableLocation, "Dosis-Light.otf");
            FontFactory.Register(fontLocation, "Dosis-Light");
        }

        /// <summary>
        /// Entry point for card sheets. On success it clears ERRORCount and returns the file path.
        /// On any exception it flips FirstPathUsed and calls itself again. Trace: failed attempts
        /// one to four raise the count to 1 to 4 and retry; the fifth failure brings it to 5, which
        /// stops the recursion, resets the count and returns an empty string. An empty result
        /// therefore means five attempts in a row failed.
        /// </summary>
        public static string GenerateCardPDF(List<Fiche_Eleve> list, CardType ct, CardInfo ci)
        {
            try
            {
                // Any failure inside, including one halfway through writing a file, lands in the
                // catch below with the partial file left on disk.
                string path = Try_GenerateCardPDF(list, ct, ci);
                ERRORCount = 0;
                return path;
            }
            catch (System.Exception)
            {
                ERRORCount++;
                // Switching the toggle makes the retry write the other temp file name rather than
                // the one that just failed.
                FirstPathUsed = !FirstPathUsed;
                if (ERRORCount < 5)
                    return GenerateCardPDF(list, ct, ci);
                ERRORCount = 0;
                return "";
            }
        }

        /// <summary>
        /// Maps CardType to a layout. An unknown value throws, which GenerateCardPDF handles like
        /// any other failure, so it is attempted five times before the empty string comes back.
        /// </summary>
        private static string Try_GenerateCardPDF(List<Fiche_Eleve> list, CardType ct, CardInfo ci)
        {
            if (ct == CardType.FRONT_ONLY)
                return CreateCard_FrontOnly(list, ci);
            else if (ct == CardType.FRONT_BACK)
                return CreateCard_FrontBack(list, ci);
            else if (ct == CardType.FRONT_BACK_INSIDE)
                return CreateCard_FrontBackInside(list, ci);
            else
                throw new System.Exception("Le type de carte n'est pas bien définie");
        }
       
        /// <summary>
        /// Front-only layout: one card per student, filled row by row from the top-left, with a new
        /// page after the last slot of each page. Returns the path of the file it wrote.
        /// </summary>
        private static string CreateCard_FrontOnly(List<Fiche_Eleve> list, CardInfo ci)
        {
            string directory; //Chemin de la destination

            // Chooses between the two temp names using the shared toggle. Flipping it at the end
            // means the next run writes the other file and leaves this one as it is.
            if (FirstPathUsed)
                directory = Path.GetTempPath() + "CarteList.pdf";
            else
                directory = Path.GetTempPath() + "CarteList_.pdf";

            //Calcul du nombre de carte par format
            int PAGE_NB_V_CARD = System.Math.Max((int)System.Math.Floor((double)((PAGE_HEIGHT - PAGE_MARGIN_DOWN - PAGE_MARGIN_UP) / PAGE_CARD_HEIGHT)),1);
            // Cards per column (line above) and per row: the whole cards that fit inside the
            // margins, but at least one. On A4 with 25-point margins that is floor(792/153) = 5
            // rows and floor(545/242) = 2 columns, so 10 cards per page.
            int PAGE_NB_H_CARD = System.Math.Max((int)System.Math.Floor((double)((PAGE_WIDTH - PAGE_MARGIN_LEFT - PAGE_MARGIN_RIGHT) / PAGE_CARD_WIDTH)),1);

            //Calcul de l'espacement minimale entre les cartes (au moins 5 pour etre découpé)
            PAGE_CARD_H_SPACING = (PAGE_HEIGHT - PAGE_MARGIN_DOWN - PAGE_MARGIN_UP - PAGE_CARD_HEIGHT * PAGE_NB_V_CARD) / (PAGE_NB_V_CARD - 1);
            // Leftover space is shared between the gaps. A4 example: vertical (792 - 5*153) / 4 =
            // 6.75 and horizontal (545 - 2*242) / 1 = 61. With a single card on an axis the
            // divisor is 0; the division is in float, so it gives infinity or NaN instead of
            // throwing, and the next lines replace the result with 0.
            PAGE_CARD_W_SPACING = (PAGE_WIDTH - PAGE_MARGIN_LEFT - PAGE_MARGIN_RIGHT - PAGE_CARD_WIDTH * PAGE_NB_H_CARD) / (PAGE_NB_H_CARD - 1);
            //Une seule carte sur un axe ne laisse aucun espacement sur cet axe
            if (PAGE_NB_V_CARD == 1) PAGE_CARD_H_SPACING = 0;
            if (PAGE_NB_H_CARD == 1) PAGE_CARD_W_SPACING = 0;

            float CARD_H_INC = PAGE_CARD_HEIGHT + PAGE_CARD_H_SPACING;
            // Step from one slot to the next, card size plus gap: 159.75 down and 303 across on
            // A4.
            float CARD_W_INC = PAGE_CARD_WIDTH + PAGE_CARD_W_SPACING;

            // Fonts must be registered before any card asks FontFactory for them.
            if (!Init)
                INIT();

            int nbpage = 0;
            // Writes the number of students to the console.
            System.Console.WriteLine(list.Count);

            // FileMode.Create overwrites any existing file of that name. The document's using
            // block ends before the stream's, so the document is closed and the PDF finished
            // before the stream is disposed.
            using (var fileStream = new FileStream(directory, FileMode.Create))
            {
                // step 1: creation d'un document PDF
                using (Document document = new Document(PAGE_SIZE, PAGE_MARGIN_LEFT, PAGE_MARGIN_RIGHT, PAGE_MARGIN_UP, PAGE_MARGIN_DOWN))
                {

                    // step 2:
                    // On crée une instance de writer qui écoute le document dans un flux
                    Writer = PdfWriter.GetInstance(document, fileStream);

                    // step 3 : on ouvre le document
                    document.Open();

                    //step 4 : Contenue
                    PdfContentByte canv = Writer.DirectContent;

                    // The index within the current page is i minus the cards on completed pages;
                    // x_card is its column and y_card its row. A4 trace for i = 13: 13 - 10 = 3,
                    // so column 1 and row 1, giving pos_x = 25 + 303 = 328 and pos_y = 842 - 25 -
                    // 159.75 = 657.25.
                    for (int i = 0; i < list.Count; i++)
                    {
                        int x_card = (i - nbpage*PAGE_NB_H_CARD*PAGE_NB_V_CARD) % PAGE_NB_H_CARD; //Position de la carte horizontal
                        int y_card = (i - nbpage*PAGE_NB_H_CARD*PAGE_NB_V_CARD) / PAGE_NB_H_CARD; //Position de la carte abscisse (le numéro de la ligne = 3eme espace)
                        float pos_x = PAGE_MARGIN_LEFT + CARD_W_INC * x_card;
                        // pos_y is the card's top edge because PDF y grows upward. The drawing
                        // routines subtract their offsets from it and hand CreateCardBackground
                        // the bottom edge, y - 153.
                        float pos_y = PAGE_HEIGHT - PAGE_MARGIN_UP - CARD_H_INC * y_card;
                        CreateCard_FO(canv, list[i], ci, pos_x, pos_y);
                        // After the bottom-right slot the page is full. The page counter advances
                        // so the next index maps back to slot 0, and drawing moves to a new page.
                        // A list that fills its last page exactly also requests NewPage after its
                        // final card.
                        if (x_card == PAGE_NB_H_CARD - 1 && y_card == PAGE_NB_V_CARD - 1)
                        {
                            nbpage++;
                            document.NewPage();
                        }
                    }
                }
            }
            // Flipped only after the file has been written without an exception.
            FirstPathUsed = !FirstPathUsed;
            return directory;
        }

        /// <summary>
        /// Écrit la liste des élèves dans l'ordre, une ligne par élève (nom, prénom et classe), au
        /// format et aux marges de la page, sur autant de pages qu'il faut. Retourne le chemin du
        /// PDF.
        /// </summary>
        public static string GenerateListPDF(List<Fiche_Eleve> list)
        {
            string directory; //Chemin de la destination

            if (FirstPathUsed)
                directory = Path.GetTempPath() + "Liste.pdf";
            else
                directory = Path.GetTempPath() + "Liste_.pdf";

            // This method stores no writer in the shared Writer field and has no retry loop, so an
            // exception here goes straight to the caller.
            using (var fileStream = new FileStream(directory, FileMode.Create))
            {
                using (Document document = new Document(PAGE_SIZE, PAGE_MARGIN_LEFT, PAGE_MARGIN_RIGHT, PAGE_MARGIN_UP, PAGE_MARGIN_DOWN))
                {
                    // The writer only has to be attached. Text flows through Document.Add, which
                    // moves to a new page when one fills and uses the document's margins.
                    PdfWriter.GetInstance(document, fileStream);
                    document.Open();
                    // Each paragraph holds the full name, four spaces and the full class, in list
                    // order.
                    foreach (Fiche_Eleve fe in list)
                        document.Add(new Paragraph(fe.GetFullName() + "    " + fe.GetFullClasse()));
                }
            }
            // Shares FirstPathUsed with the card routines, so a list run also changes which name
            // the next card sheet uses.
            FirstPathUsed = !FirstPathUsed;
            return directory;
        }

        /// <summary>
        /// Front-side dispatcher: each pair of CardInfo values maps to one drawing routine, with or
        /// without the photo. A value outside the eight cases draws nothing, leaving that slot
        /// blank.
        /// </summary>
        private static void CreateCard_FO(PdfContentByte canvas, Fiche_Eleve fe, CardInfo ci, float x, float y)
        {
            switch (ci)
            {
                case CardInfo.PHOTO_NOM_PRENOM_CLASSE:
                    CreateCard_FO_Basic(canvas, fe, ci, x, y, true);
                    break;
                case CardInfo.NOM_PRENOM_CLASSE:
                    CreateCard_FO_Basic(canvas, fe, ci, x, y, false);
                    break;
                case CardInfo.PHOTO_NOM_PRENOM_CLASSE_CLUB:
                    CreateCard_FO_Basic_Club(canvas, fe, ci, x, y, true);
                    break;
                case CardInfo.NOM_PRENOM_CLASSE_CLUB:
                    CreateCard_FO_Basic_Club(canvas, fe, ci, x, y, false);
                    break;
                case CardInfo.PHOTO_NOM_PRENOM_CLASSE_CLUB_HORAIRE:
                    CreateCard_FO_Basic_Club_Horaire(canvas, fe, ci, x, y, true);
                    break;
                case CardInfo.NOM_PRENOM_CLASSE_CLUB_HORAIRE:
                    CreateCard_FO_Basic_Club_Horaire(canvas, fe, ci, x, y, false);
                    break;
                case CardInfo.PHOTO_NOM_PRENOM_CLASSE_HORAIRE:
                    CreateCard_FO_Basic_Horaire(canvas, fe, ci, x, y, true);
                    break;
                case CardInfo.NOM_PRENOM_CLASSE_HORAIRE:
                    CreateCard_FO_Basic_Horaire(canvas, fe, ci, x, y, false);
                    break;
            }
        }

        /// <summary>
        /// Large front layout: a title, three labelled boxes (NOM, PRENOM, CLASSE) and an optional
        /// photo on the left. All positions are offsets down and right from the top-left corner (x,
        /// y).
        /// </summary>
        private static void CreateCard_FO_Basic(PdfContentByte canvas, Fiche_Eleve fe, CardInfo ci, float x, float y, bool photo)
        {
            // The background is drawn first so the boxes, text and photo are painted over it.
            CreateCardBackground(canvas, x, y - PAGE_CARD_HEIGHT);

            //Rectangle clair pour les informations de la carte
            canvas.SetColorFill(COULEUR_ZONE_1);
            // All light boxes are added to one path and filled in ZONE_1 by the single Fill below.
            if (photo)
                canvas.Rectangle(x + 14, y - 127, 65, 83.574f); //Photo
            // With a photo the boxes start 85 points in, otherwise 14. The width 142 + (85 -
            // space) keeps the right edge at x + 227 in both cases: 85 + 142 or 14 + 213.
            int space = photo ? 85 : 14;
            // Each box is 14 high. This one spans y - 70 to y - 56, with its label baseline at y -
            // 53 just above it and the value baseline at y - 67 inside it.
            canvas.Rectangle(x + space, y - 70, 142 + (85 - space), 14); //Nom
            canvas.Rectangle(x + space, y - 98, 142 + (85 - space), 14); //Prenom
            canvas.Rectangle(x + space, y - 126, 142 + (85 - space), 14); //Classe
            canvas.Fill();

            //Font
            Font bold = FontFactory.GetFont("ErasBoldITC");
            // Helvetica is one of iText's built-in fonts, while the ErasBoldITC alias above
            // resolves only after INIT. In the title below, rendering mode 2 fills and strokes the
            // glyphs, giving TEXTE_1 letters outlined in TEXTE_2 because no colours are passed;
            // the labels use mode 0 and are only filled.
            Font helv = FontFactory.GetFont("Helvetica");

            //Titre
            CreateText(canvas, x + 30, y - 30 + 5, 15, "CARTE  ADHERENT  FSE", bold, null, 2);

            //Légendes
            CreateText(canvas, x + space, y - 53, 12, "NOM", bold);
            CreateText(canvas, x + space, y - 81, 12, "PRENOM", bold);
            CreateText(canvas, x + space, y - 109, 12, "CLASSE", bold);

            //Valeurs
            CreateText(canvas, x + 5 + space, y - 67, 12, fe.Nom, helv, COULEUR_TEXTE_2);
            CreateText(canvas, x + 5 + space, y - 95, 12, fe.Prenom, helv, COULEUR_TEXTE_2);
            CreateText(canvas, x + 5 + space, y - 123, 12, fe.GetFullClasse(), helv, COULEUR_TEXTE_2);

            // The photo is added last so it covers its light placeholder. ScaleAbsolute forces it
            // into the 65 x 83.574 box whatever its own proportions.
            if (photo)
            {
                // GetPhoto falls back to a bundled icon when no file matches the name, so this
                // always receives an image or throws.
                Image image = GetPhoto(fe.GetFullName());
                // SetAbsolutePosition takes the image's bottom-left corner, y - 127, matching the
                // placeholder rectangle.
                image.SetAbsolutePosition(x + 14, y - 127); //94 bas de l'image
                image.ScaleAbsolute(65, 83.574f);
                canvas.AddImage(image);
            }
        }

        /// <summary>
        /// Compact front with room for clubs. The three boxes shrink to 10 high in the top half,
        /// and a 217 x 52 box from y - 146 to y - 94 holds one line per club the student belongs
        /// to.
        /// </summary>
        private static void CreateCard_FO_Basic_Club(PdfContentByte canvas, Fiche_Eleve fe, CardInfo ci, float x, float y, bool photo)
        {
            CreateCardBackground(canvas, x, y - PAGE_CARD_HEIGHT);

            //Rectangle clair pour les informations de la carte
            canvas.SetColorFill(COULEUR_ZONE_1);
            // The photo placeholder here is 60 x 77, with its bottom at y - 89.
            if (photo)
                canvas.Rectangle(x + 14, y - 89, 60, 77); //Photo
            int space = photo ? 85 : 14;
            canvas.Rectangle(x + space, y - 45, 142 + (85 - space), 10); //Nom
            canvas.Rectangle(x + space, y - 67, 142 + (85 - space), 10); //Prenom
            canvas.Rectangle(x + space, y - 90, 142 + (85 - space), 10); //Classe

            //Rectangle clubs
            canvas.Rectangle(x + 14, y - 146, 217, 52);
            // One Fill paints the photo placeholder, the three boxes and the club box together.
            canvas.Fill();

            //Font
            Font bold = FontFactory.GetFont("ErasBoldITC");
            Font clubFont = FontFactory.GetFont("Dosis-Light");
            Font helv = FontFactory.GetFont("Helvetica");

            //Titre
            CreateText(canvas, x + 86, y - 23, 12, "CARTE  ADHERENT  FSE", bold, null, 2);

            //Légendes
            CreateText(canvas, x + space, y - 34, 10, "NOM", bold);
            CreateText(canvas, x + space, y - 56, 10, "PRENOM", bold);
            CreateText(canvas, x + space, y - 79, 10, "CLASSE", bold);

            //Valeurs
            CreateText(canvas, x + 5 + space, y - 44, 10, fe.Nom, helv, COULEUR_TEXTE_2);
            CreateText(canvas, x + 5 + space, y - 66, 10, fe.Prenom, helv, COULEUR_TEXTE_2);
            CreateText(canvas, x + 5 + space, y - 89, 10, fe.GetFullClasse(), helv, COULEUR_TEXTE_2);

            // Membership is found by scanning every club in DataBase.Liste_Club for this student,
            // so clubs appear in that list's order.
            List<Fiche_Club> clubs_eleve = (from fiche in DataBase.Liste_Club where fiche.Adherent.Contains(fe) select fiche).ToList(); //Clubs auxquels il est adhérent

            // With no clubs nothing is written and the club box stays empty.
            if (clubs_eleve.Count > 0)
            {
                float espace_sous_club; //5.5 px d'espace minimal entre deux informations (10 px taille de l'information)
                float taille_info;
                // Fewer than five clubs: 10-point lines with the rest of the 50 points spread as
                // gaps. Three clubs give (50 - 30) / 2 = 10, a step of 20 and baselines at y -
                // 102, y - 122 and y - 142. One club uses divisor 1 through Math.Max, avoiding a
                // division by zero.
                if (clubs_eleve.Count < 5)
                {
                    espace_sous_club = (50f - clubs_eleve.Count * 10f) / System.Math.Max(clubs_eleve.Count - 1, 1);
                    taille_info = 10; //10 px
                }
                else
                {
                    // Five or more clubs: no gaps, and the text shrinks so the lines share 50
                    // points; eight clubs get 6.25 points each.
                    espace_sous_club = 0;
                    taille_info = 50f / clubs_eleve.Count;
                }

                for (int i = 0; i < clubs_eleve.Count; i++)
                {
                    string club = clubs_eleve[i].Nom;
                    CreateText(canvas, x + 15, y - 102 - (taille_info + espace_sous_club) * i, taille_info, club, clubFont, COULEUR_TEXTE_2); //145 est le début de la barre en bas
                }
            }

            // Same photo placement as the basic card but in the smaller 60 x 77 box.
            if (photo)
            {
                Image image = GetPhoto(fe.GetFullName());
                image.SetAbsolutePosition(x + 14, y - 89); //87 bas de l'image
                image.ScaleAbsolute(60, 77);
                canvas.AddImage(image);
            }
        }

        /// <summary>
        /// Same card as the club variant, except each club line also carries that club's schedule.
        /// </summary>
        private static void CreateCard_FO_Basic_Club_Horaire(PdfContentByte canvas, Fiche_Eleve fe, CardInfo ci, float x, float y, bool photo)
        {
            CreateCardBackground(canvas, x, y - PAGE_CARD_HEIGHT);

            //Rectangle clair pour les informations de la carte
            canvas.SetColorFill(COULEUR_ZONE_1);
            if (photo)
                canvas.Rectangle(x + 14, y - 89, 60, 77); //Photo
            int space = photo ? 85 : 14;
            canvas.Rectangle(x + space, y - 45, 142 + (85 - space), 10); //Nom
            canvas.Rectangle(x + space, y - 67, 142 + (85 - space), 10); //Prenom
            canvas.Rectangle(x + space, y - 90, 142 + (85 - space), 10); //Classe

            //Rectangle clubs
            canvas.Rectangle(x + 14, y - 146, 217, 52);
            canvas.Fill();

            //Font
            Font bold = FontFactory.GetFont("ErasBoldITC");
            Font clubFont = FontFactory.GetFont("Dosis-Light");
            Font helv = FontFactory.GetFont("Helvetica");

            //Titre
            CreateText(canvas, x + 86, y - 23, 12, "CARTE  ADHERENT  FSE", bold, null, 2);

            //Légendes
            CreateText(canvas, x + space, y - 34, 10, "NOM", bold);
            CreateText(canvas, x + space, y - 56, 10, "PRENOM", bold);
            CreateText(canvas, x + space, y - 79, 10, "CLASSE", bold);

            //Valeurs
            CreateText(canvas, x + 5 + space, y - 44, 10, fe.Nom, helv, COULEUR_TEXTE_2);
            CreateText(canvas, x + 5 + space, y - 66, 10, fe.Prenom, helv, COULEUR_TEXTE_2);
            CreateText(canvas, x + 5 + space, y - 89, 10, fe.GetFullClasse(), helv, COULEUR_TEXTE_2);

            List<Fiche_Club> clubs_eleve = (from fiche in DataBase.Liste_Club where fiche.Adherent.Contains(fe) select fiche).ToList(); //Clubs auxquels il est adhérent

            if (clubs_eleve.Count > 0)
            {
                float espace_sous_club; //5.5 px d'espace minimal entre deux informations (10 px taille de l'information)
                float taille_info;
                if (clubs_eleve.Count < 5)
                {
                    espace_sous_club = (50f - clubs_eleve.Count * 10f) / System.Math.Max(clubs_eleve.Count - 1, 1);
                    taille_info = 10; //10 px
                }
                else
                {
                    espace_sous_club = 0;
                    taille_info = 50f / clubs_eleve.Count;
                }

                for (int i = 0; i < clubs_eleve.Count; i++)
                {
                    // Appends the club's schedule text and puts a space on each side of every '|'
                    // so the separators stand apart.
                    string club = (clubs_eleve[i].Nom + " " + clubs_eleve[i].Horaire.ToString(false)).Replace("|", " | ");
                    CreateText(canvas, x + 15, y - 102 - (taille_info + espace_sous_club) * i, taille_info, club, clubFont, COULEUR_TEXTE_2); //145 est le début de la barre en bas
                }
            }

            if (photo)
            {
                Image image = GetPhoto(fe.GetFullName());
                image.SetAbsolutePosition(x + 14, y - 89); //87 bas de l'image
                image.ScaleAbsolute(60, 77);
                canvas.AddImage(image);
            }
        }

        /// <summary>
        /// Same frame as the club front, but the lower box lists the student's merged schedule
        /// lines instead of club names.
        /// </summary>
        private static void CreateCard_FO_Basic_Horaire(PdfContentByte canvas, Fiche_Eleve fe, CardInfo ci, float x, float y, bool photo)
        {
            CreateCardBackground(canvas, x, y - PAGE_CARD_HEIGHT);

            //Rectangle clair pour les informations de la carte
            canvas.SetColorFill(COULEUR_ZONE_1);
            if (photo)
                canvas.Rectangle(x + 14, y - 89, 60, 77); //Photo
            int space = photo ? 85 : 14;
            canvas.Rectangle(x + space, y - 45, 142 + (85 - space), 10); //Nom
            canvas.Rectangle(x + space, y - 67, 142 + (85 - space), 10); //Prenom
            canvas.Rectangle(x + space, y - 90, 142 + (85 - space), 10); //Classe

            //Rectangle clubs
            canvas.Rectangle(x + 14, y - 146, 217, 52);
            canvas.Fill();

            //Font
            Font bold = FontFactory.GetFont("ErasBoldITC");
            Font clubFont = FontFactory.GetFont("Dosis-Light");
            Font helv = FontFactory.GetFont("Helvetica");

            //Titre
            CreateText(canvas, x + 86, y - 23, 12, "CARTE  ADHERENT  FSE", bold, null, 2);

            //Légendes
            CreateText(canvas, x + space, y - 34, 10, "NOM", bold);
            CreateText(canvas, x + space, y - 56, 10, "PRENOM", bold);
            CreateText(canvas, x + space, y - 79, 10, "CLASSE", bold);

            //Valeurs
            CreateText(canvas, x + 5 + space, y - 44, 10, fe.Nom, helv, COULEUR_TEXTE_2);
            CreateText(canvas, x + 5 + space, y - 66, 10, fe.Prenom, helv, COULEUR_TEXTE_2);
            CreateText(canvas, x + 5 + space, y - 89, 10, fe.GetFullClasse(), helv, COULEUR_TEXTE_2);

            List<Fiche_Club> clubs_eleve = (from fiche in DataBase.Liste_Club where fiche.Adherent.Contains(fe) select fiche).ToList(); //Clubs auxquels il est adhérent
            List<Horaire> horaires = (from fiche in clubs_eleve select fiche.Horaire).ToList();
            // The schedules of all the student's clubs are merged by Horaire.Concat, and its text
            // is split on line breaks, one drawn line per part.
            Horaire concat = Horaire.Concat(horaires);
            string[] emploitemp = concat.ToString().Split('\n');

            // String.Split always returns at least one element, so this block runs even for empty
            // text, and then draws one empty line.
            if (emploitemp.Length > 0)
            {
                float espace_sous_club; //5.5 px d'espace minimal entre deux informations (10 px taille de l'information)
                float taille_info;
                // Same sizing rule as for clubs, counted in schedule lines. The first baseline
                // sits at y - 103, one point lower than in the club lists.
                if (emploitemp.Length < 5)
                {
                    espace_sous_club = (50f - emploitemp.Length * 10f) / System.Math.Max(emploitemp.Length - 1, 1);
                    taille_info = 10; //10 px
                }
                else
                {
                    espace_sous_club = 0;
                    taille_info = 50f / emploitemp.Length;
                }

                for (int i = 0; i < emploitemp.Length; i++)
                {
                    string club = emploitemp[i].Replace("|", " | ");
                    CreateText(canvas, x + 15, y - 103 - (taille_info + espace_sous_club) * i, taille_info, club, clubFont, COULEUR_TEXTE_2); //145 est le début de la barre en bas
                }
            }

            if (photo)
            {
                Image image = GetPhoto(fe.GetFullName());
                image.SetAbsolutePosition(x + 14, y - 89); //87 bas de l'image
                image.ScaleAbsolute(60, 77);
                canvas.AddImage(image);
            }
        }

        /// <summary>
        /// Front-and-back layout. Each full page of fronts is followed by a page of backs for the
        /// same students, mirrored left to right so each back lands behind its front when the sheet
        /// is turned over sideways. The backs for a last, partly filled page are drawn after the
        /// loop.
        /// </summary>
        private static string CreateCard_FrontBack(List<Fiche_Eleve> list, CardInfo ci)
        {
            string directory; //Chemin de la destination

            if (FirstPathUsed)
                directory = Path.GetTempPath() + "CarteList.pdf";
            else
                directory = Path.GetTempPath() + "CarteList_.pdf";

            //Calcul du nombre de carte par format
            int PAGE_NB_V_CARD = System.Math.Max((int)System.Math.Floor((double)((PAGE_HEIGHT - PAGE_MARGIN_DOWN - PAGE_MARGIN_UP) / PAGE_CARD_HEIGHT)),1);
            // As in the front-only layout, at least one card per axis.
            int PAGE_NB_H_CARD = System.Math.Max((int)System.Math.Floor((double)((PAGE_WIDTH - PAGE_MARGIN_LEFT - PAGE_MARGIN_RIGHT) / PAGE_CARD_WIDTH)),1);

            //Calcul de l'espacement minimale entre les cartes (au moins 5 pour etre découpé)
            PAGE_CARD_H_SPACING = (PAGE_HEIGHT - PAGE_MARGIN_DOWN - PAGE_MARGIN_UP - PAGE_CARD_HEIGHT * PAGE_NB_V_CARD) / (PAGE_NB_V_CARD - 1);
            // Same spacing rule as the front-only layout, including the zero override for a single
            // card on an axis.
            PAGE_CARD_W_SPACING = (PAGE_WIDTH - PAGE_MARGIN_LEFT - PAGE_MARGIN_RIGHT - PAGE_CARD_WIDTH * PAGE_NB_H_CARD) / (PAGE_NB_H_CARD - 1);
            //Une seule carte sur un axe ne laisse aucun espacement sur cet axe
            if (PAGE_NB_V_CARD == 1) PAGE_CARD_H_SPACING = 0;
            if (PAGE_NB_H_CARD == 1) PAGE_CARD_W_SPACING = 0;

            float CARD_H_INC = PAGE_CARD_HEIGHT + PAGE_CARD_H_SPACING;
            float CARD_W_INC = PAGE_CARD_WIDTH + PAGE_CARD_W_SPACING;

            if (!Init)
                INIT();

            // nbpage counts completed front/back pairs, depage is the index of the first student
            // on the current front page, and recto says which side is being drawn.
            int nbpage = 0;
            int depage = 0;
            bool recto = true;

            using (var fileStream = new FileStream(directory, FileMode.Create))
            {
                // step 1: creation d'un document PDF
                using (Document document = new Document(PAGE_SIZE, PAGE_MARGIN_LEFT, PAGE_MARGIN_RIGHT, PAGE_MARGIN_UP, PAGE_MARGIN_DOWN))
                {

                    // step 2:
                    // On crée une instance de writer qui écoute le document dans un flux
                    Writer = PdfWriter.GetInstance(document, fileStream);

                    // step 3 : on ouvre le document
                    document.Open();

                    //step 4 : Contenue
                    PdfContentByte canv = Writer.DirectContent;

                    // Trace with 10 slots and 13 students: fronts of 0 to 9 on page 1, backs of 0
                    // to 9 on page 2, and fronts of 10 to 12 on page 3 in slots 0 to 2. The loop
                    // then ends with recto true and depage at 10.
                    for (int i = 0; i < list.Count; i++)
                    {
                        int x_card = (i - nbpage * PAGE_NB_H_CARD * PAGE_NB_V_CARD) % PAGE_NB_H_CARD; //Position de la carte horizontal
                        int y_card = (i - nbpage * PAGE_NB_H_CARD * PAGE_NB_V_CARD) / PAGE_NB_H_CARD; //Position de la carte abscisse (le numéro de la ligne = 3eme espace)
                        float pos_x;
                        // Backs take the mirrored column: with two columns, column 0 goes to
                        // column 1 and column 1 to column 0, while rows stay the same.
                        if (recto)
                            pos_x = PAGE_MARGIN_LEFT + CARD_W_INC * x_card;
                        else
                            pos_x = PAGE_MARGIN_LEFT + CARD_W_INC * (PAGE_NB_H_CARD - 1 - x_card);
                        float pos_y = PAGE_HEIGHT - PAGE_MARGIN_UP - CARD_H_INC * y_card;
                        CreateCard_FB(canv, list[i], ci, pos_x, pos_y, recto);
                        // When a page fills after fronts, recto becomes false and i is set to
                        // depage - 1, so the loop's i++ restarts at the same students for their
                        // backs. When it fills after backs, recto becomes true, the pair is
                        // counted and depage moves to the next student.
                        if (x_card == PAGE_NB_H_CARD - 1 && y_card == PAGE_NB_V_CARD - 1)
                        {
                            recto = !recto;
                            if (!recto)
                                i = depage - 1;
                            else
                            {
                                nbpage++;
                                depage = i + 1;
                            }
                            document.NewPage();
                        }
                    }

                    //On remplie le garage pour faire le verso pour les petits nombre derniere page
                    if (recto == true) //On a fini une page recto verso mais l'agencement impair rend le verso imparfait on remplie donc le format
                    {
                        // recto is true whenever the main loop ends, because every full front page
                        // is followed by a full back page. One more page then receives the backs
                        // of students from depage onward, mirrored as above; in the 13-student
                        // trace that is page 4 with students 10 to 12. If the list ended exactly
                        // on a back page, depage equals list.Count and the loop below draws
                        // nothing.
                        recto = !recto;
                        document.NewPage();
                        for (int i = depage; i < list.Count; i++)
                        {
                            int x_card = (i - nbpage * PAGE_NB_H_CARD * PAGE_NB_V_CARD) % PAGE_NB_H_CARD; //Position de la carte horizontal
                            int y_card = (i - nbpage * PAGE_NB_H_CARD * PAGE_NB_V_CARD) / PAGE_NB_H_CARD; //Position de la carte abscisse (le numéro de la ligne = 3eme espace)
                            float pos_x = PAGE_MARGIN_LEFT + CARD_W_INC * (PAGE_NB_H_CARD - 1 - x_card);
                            float pos_y = PAGE_HEIGHT - PAGE_MARGIN_UP - CARD_H_INC * y_card;
                            CreateCard_FB(canv, list[i], ci, pos_x, pos_y, recto);
                        }
                    }
                }
            }
            FirstPathUsed = !FirstPathUsed;
            return directory;
        }

        /// <summary>
        /// Chooses the drawing for one side. Every front uses the large basic card, with a photo
        /// when ci's numeric value is below 4, so the photo choice follows the declaration order of
        /// CardInfo. Backs depend on ci: background only, club list, timetable with legend, or a
        /// taller timetable. An unlisted ci still gets a front but no back.
        /// </summary>
        private static void CreateCard_FB(PdfContentByte canvas, Fiche_Eleve fe, CardInfo ci, float x, float y, bool recto)
        {
            if (recto && (int)ci < 4)
            {
                CreateCard_FB_Basic(canvas, fe, ci, x, y, true);
            }
            else if (recto)
            {
                CreateCard_FB_Basic(canvas, fe, ci, x, y, false);
            }
            else
            {
                switch (ci)
                {
                    case CardInfo.PHOTO_NOM_PRENOM_CLASSE:
                        CreateCard_FBI_Empty(canvas, fe, ci, x, y, true);
                        break;
                    case CardInfo.NOM_PRENOM_CLASSE:
                        CreateCard_FBI_Empty(canvas, fe, ci, x, y, false);
                        break;
                    case CardInfo.PHOTO_NOM_PRENOM_CLASSE_CLUB:
                        CreateCard_FB_Club(canvas, fe, ci, x, y, true);
                        break;
                    case CardInfo.NOM_PRENOM_CLASSE_CLUB:
                        CreateCard_FB_Club(canvas, fe, ci, x, y, false);
                        break;
                    case CardInfo.PHOTO_NOM_PRENOM_CLASSE_CLUB_HORAIRE:
                        CreateCard_FBI_Club_Horaire(canvas, fe, ci, x, y, true);
                        break;
                    case CardInfo.NOM_PRENOM_CLASSE_CLUB_HORAIRE:
                        CreateCard_FBI_Club_Horaire(canvas, fe, ci, x, y, false);
                        break;
                    case CardInfo.PHOTO_NOM_PRENOM_CLASSE_HORAIRE:
                        CreateCard_FB_Horaire(canvas, fe, ci, x, y, true);
                        break;
                    case CardInfo.NOM_PRENOM_CLASSE_HORAIRE:
                        CreateCard_FB_Horaire(canvas, fe, ci, x, y, false);
                        break;
                }
            }
        }

        /// <summary>
        /// Same drawing as the large front-only card, with identical boxes, offsets and photo
        /// handling.
        /// </summary>
        private static void CreateCard_FB_Basic(PdfContentByte canvas, Fiche_Eleve fe, CardInfo ci, float x, float y, bool photo)
        {
            CreateCardBackground(canvas, x, y - PAGE_CARD_HEIGHT);

            //Rectangle clair pour les informations de la carte
            canvas.SetColorFill(COULEUR_ZONE_1);
            if (photo)
                canvas.Rectangle(x + 14, y - 127, 65, 83.574f); //Photo
            int space = photo ? 85 : 14;
            canvas.Rectangle(x + space, y - 70, 142 + (85 - space), 14); //Nom
            canvas.Rectangle(x + space, y - 98, 142 + (85 - space), 14); //Prenom
            canvas.Rectangle(x + space, y - 126, 142 + (85 - space), 14); //Classe
            canvas.Fill();

            //Font
            Font bold = FontFactory.GetFont("ErasBoldITC");
            Font helv = FontFactory.GetFont("Helvetica");

            //Titre
            CreateText(canvas, x + 30, y - 30 + 5, 15, "CARTE  ADHERENT  FSE", bold, null, 2);

            //Légendes
            CreateText(canvas, x + space, y - 53, 12, "NOM", bold);
            CreateText(canvas, x + space, y - 81, 12, "PRENOM", bold);
            CreateText(canvas, x + space, y - 109, 12, "CLASSE", bold);

            //Valeurs
            CreateText(canvas, x + 5 + space, y - 67, 12, fe.Nom, helv, COULEUR_TEXTE_2);
            CreateText(canvas, x + 5 + space, y - 95, 12, fe.Prenom, helv, COULEUR_TEXTE_2);
            CreateText(canvas, x + 5 + space, y - 123, 12, fe.GetFullClasse(), helv, COULEUR_TEXTE_2);

            if (photo)
            {
                Image image = GetPhoto(fe.GetFullName());
                image.SetAbsolutePosition(x + 14, y - 127); //94 bas de l'image
                image.ScaleAbsolute(65, 83.574f);
                canvas.AddImage(image);
            }
        }

        /// <summary>
        /// Back made of the gradient background alone.
        /// </summary>
        private static void CreateCard_FB_Empty(PdfContentByte canvas, Fiche_Eleve fe, CardInfo ci, float x, float y, bool photo)
        {
            CreateCardBackground(canvas, x, y - PAGE_CARD_HEIGHT);
        }

        /// <summary>
        /// Back listing all of the student's clubs inside a light framed 225 x 140 panel, each club
        /// with a coloured square.
        /// </summary>
        private static void CreateCard_FB_Club(PdfContentByte canvas, Fiche_Eleve fe, CardInfo ci, float x, float y, bool photo)
        {
            CreateCardBackground(canvas, x, y - PAGE_CARD_HEIGHT);

            canvas.SetColorFill(COULEUR_ZONE_1);
            canvas.SetColorStroke(COULEUR_ZONE_2);
            canvas.Rectangle(x + 9, y - 147, 225, 140);
            // FillStroke fills the panel with ZONE_1 and outlines it with ZONE_2 in one operation.
            canvas.FillStroke();

            Font bold = FontFactory.GetFont("ErasBoldITC");
            Font clubFont = FontFactory.GetFont("Dosis-Light");
            Font helv = FontFactory.GetFont("Helvetica");

            PdfPatternPainter pattern = canvas.CreatePattern(10f, 10f);
            pattern.SetLineWidth(1f);
            pattern.MoveTo(-1, 4);
            pattern.LineTo(6, 11);
            pattern.MoveTo(4, -1);
            pattern.LineTo(11, 6);
            pattern.Stroke();

            // Clubs come from fe.GetClubs() here, whereas the front routines query
            // DataBase.Liste_Club directly.
            List<Fiche_Club> clubs_eleve = fe.GetClubs(); //Clubs auxquels il est adhérent
            int len = 12; //Nombre par case
            // Up to 12 clubs per column, and the column count is the rounded-up quotient. For
            // example, 15 clubs give (15 + 11) / 12 = 2 columns of 223 / 2 = 111.5 points. With no
            // clubs the loop does not run, so a zero column count is never used as a divisor.
            int nbColonnes = (clubs_eleve.Count + len - 1) / len;
            for (int i = 0; i < clubs_eleve.Count; i++)
            {
                float posx = x + 10 + ((i / len) * (223f / nbColonnes));
                // Row i % 12 starts at y - 27 and steps 13 points down for each following club in
                // the same column.
                float posy = y - 27 - 13 * (i % len);
                // Colour by position in the list modulo 8, the same index the timetable backs use
                // for this club.
                canvas.SetColorFill(BASECOLOR_HORAIRE[(i)%BASECOLOR_HORAIRE.Length]);
                // A 6 x 6 square two points in from the row origin, with the club name starting 10
                // points to its right.
                canvas.Rectangle(posx + 2, posy + 2, 6, 6);
                canvas.Fill();
                CreateText(canvas, posx + 10, posy + 2, 12, clubs_eleve[i].Nom, clubFont, COULEUR_TEXTE_2); //145 est le début de la barre en bas
            }
            
        }

        /// <summary>
        /// Back with a five-day timetable and a club legend. The columns, labelled Lundi to
        /// Vendredi, are 45 points wide and run from y - 17 down to y - 117, with the legend below
        /// them.
        /// </summary>
        private static void CreateCard_FB_Club_Horaire(PdfContentByte canvas, Fiche_Eleve fe, CardInfo ci, float x, float y, bool photo)
        {
            CreateCardBackground(canvas, x, y - PAGE_CARD_HEIGHT);

            canvas.SetColorFill(COULEUR_ZONE_1);
            canvas.SetColorStroke(COULEUR_ZONE_2);
            canvas.Rectangle(x + 9, y - 147, 225, 140);
            canvas.FillStroke();

            Font bold = FontFactory.GetFont("ErasBoldITC");
            Font clubFont = FontFactory.GetFont("Dosis-Light");
            Font helv = FontFactory.GetFont("Helvetica");

            // The three-argument CreatePattern with null makes an uncoloured tile whose colour is
            // supplied later by SetPatternFill. Both strokes have slope 1 and run past the 10 x 10
            // tile edges, so each continues the other across neighbouring tiles and the hatching
            // is unbroken.
            PdfPatternPainter pattern = canvas.CreatePattern(10f, 10f, null);
            pattern.SetLineWidth(1f);
            pattern.MoveTo(-1, 4);
            pattern.LineTo(6, 11);
            pattern.MoveTo(4, -1);
            pattern.LineTo(11, 6);
            pattern.Stroke();

            CreateText(canvas, x + 21, y - 15, 10, "Lundi", clubFont, COULEUR_TEXTE_2);
            CreateText(canvas, x + 66, y - 15, 10, "Mardi", clubFont, COULEUR_TEXTE_2);
            CreateText(canvas, x + 105, y - 15, 10, "Mercredi", clubFont, COULEUR_TEXTE_2);
            CreateText(canvas, x + 156, y - 15, 10, "Jeudi", clubFont, COULEUR_TEXTE_2);
            CreateText(canvas, x + 195, y - 15, 10, "Vendredi", clubFont, COULEUR_TEXTE_2);

            List<Fiche_Club> clubs_eleve = fe.GetClubs(); //Clubs auxquels il est adhérent
            // GetEmploiDuTemp_Concat is read at indexes 0 to 4, one list of slots per weekday, so
            // it must hold at least five entries.
            List<Creneau>[] emploi = fe.GetEmploiDuTemp_Concat();
            for (int i = 0; i < 5; i++)
            {
                // A day with no slots is hatched in TEXTE_2 over its whole 45 x 100 cell.
                if (emploi[i].Count == 0)
                {
                    canvas.SetPatternFill(pattern, COULEUR_TEXTE_2);
                    canvas.Rectangle(x + 9 + 45 * i, y - 117, 45, 100);
                    canvas.Fill();
                }
                else
                {
                    // The day's 100 points are shared evenly. With two slots, each is 50 high; the
                    // first spans y - 67 to y - 17 and its text baseline is y - 17 - (25 + 4.5) =
                    // y - 46.5.
                    float taillecreneau = 100f / emploi[i].Count;
                    float midletaillecreneau = taillecreneau / 2f + 4.5f;
                    int j = 1;
                    foreach (Creneau c in emploi[i])
                    {
                        // The slot's colour comes from the first of the student's clubs whose
                        // schedule contains it. If no club does, First throws and the whole
                        // generation fails and is retried by GenerateCardPDF.
                        Fiche_Club monclub = clubs_eleve.Where(a => a.Horaire.Creneaux.Contains(c)).First();
                        canvas.SetColorFill(BASECOLOR_HORAIRE[clubs_eleve.IndexOf(monclub)%BASECOLOR_HORAIRE.Length]);
                        canvas.Rectangle(x + 9 + 45*i, y - 17 - taillecreneau * j, 45f, taillecreneau);
                        canvas.Fill();
                        // Each '-' in the slot text is given a line break on each side.
                        string text = c.ToString(false).Replace("-", "\n-\n");
                        CreateText(canvas, x + 10 + 45 * i, y - 17 - taillecreneau * (j - 1) - midletaillecreneau, 9, text, clubFont, COULEUR_TEXTE_2);
                        j++;
                    }
                }
            }
            // Legend: three clubs per column under the grid, rows 10 points apart from y - 127,
            // each with the same colour index used for that club's slots above.
            int len = 3; //Nombre par case
            int nbColonnes = (clubs_eleve.Count + len - 1) / len;
            for (int i = 0; i < clubs_eleve.Count; i++)
            {
                float posx = x + 10 + ((i / len) * (223f / nbColonnes));
                float posy = y - 127 - 10 * (i % len);
                canvas.SetColorFill(BASECOLOR_HORAIRE[(i)%BASECOLOR_HORAIRE.Length]);
                canvas.Rectangle(posx + 2, posy + 2, 6, 6);
                canvas.Fill();
                CreateText(canvas, posx + 10, posy + 2, 9, clubs_eleve[i].Nom, clubFont, COULEUR_TEXTE_2);
            }
            // Cell outlines are stroked last so they sit over the slot fills and hatching. Every
            // CreateText call above uses the default stroke, so they are drawn in TEXTE_2.
            canvas.Rectangle(x + 9, y - 117, 45, 100);
            canvas.Rectangle(x + 9 + 45 * 1, y - 117, 45, 100);
            canvas.Rectangle(x + 9 + 45 * 2, y - 117, 45, 100);
            canvas.Rectangle(x + 9 + 45 * 3, y - 117, 45, 100);
            canvas.Rectangle(x + 9 + 45 * 4, y - 117, 45, 100);
            canvas.Stroke();
        }

        /// <summary>
        /// Back with the same five-day grid stretched to 130 points, from y - 17 to y - 147, and no
        /// legend.
        /// </summary>
        private static void CreateCard_FB_Horaire(PdfContentByte canvas, Fiche_Eleve fe, CardInfo ci, float x, float y, bool photo)
        {
            CreateCardBackground(canvas, x, y - PAGE_CARD_HEIGHT);

            canvas.SetColorFill(COULEUR_ZONE_1);
            canvas.SetColorStroke(COULEUR_ZONE_2);
            canvas.Rectangle(x + 9, y - 147, 225, 140);
            canvas.FillStroke();

            Font bold = FontFactory.GetFont("ErasBoldITC");
            Font clubFont = FontFactory.GetFont("Dosis-Light");
            Font helv = FontFactory.GetFont("Helvetica");

            PdfPatternPainter pattern = canvas.CreatePattern(10f, 10f, null);
            pattern.SetLineWidth(1f);
            pattern.MoveTo(-1, 4);
            pattern.LineTo(6, 11);
            pattern.MoveTo(4, -1);
            pattern.LineTo(11, 6);
            pattern.Stroke();

            CreateText(canvas, x + 21, y - 15, 10, "Lundi", clubFont, COULEUR_TEXTE_2);
            CreateText(canvas, x + 66, y - 15, 10, "Mardi", clubFont, COULEUR_TEXTE_2);
            CreateText(canvas, x + 105, y - 15, 10, "Mercredi", clubFont, COULEUR_TEXTE_2);
            CreateText(canvas, x + 156, y - 15, 10, "Jeudi", clubFont, COULEUR_TEXTE_2);
            CreateText(canvas, x + 195, y - 15, 10, "Vendredi", clubFont, COULEUR_TEXTE_2);

            List<Fiche_Club> clubs_eleve = fe.GetClubs(); //Clubs auxquels il est adhérent
            List<Creneau>[] emploi = fe.GetEmploiDuTemp_Concat();
            for (int i = 0; i < 5; i++)
            {
                if (emploi[i].Count == 0)
                {
                    canvas.SetPatternFill(pattern, COULEUR_TEXTE_2);
                    canvas.Rectangle(x + 9 + 45 * i, y - 147, 45, 130);
                    canvas.Fill();
                }
                else
                {
                    // 130 points are shared per day, so three slots get 43.33 each; the text
                    // offset is half a slot plus 4.5.
                    float taillecreneau = 130f / emploi[i].Count;
                    float midletaillecreneau = taillecreneau / 2f + 4.5f;
                    int j = 1;
                    foreach (Creneau c in emploi[i])
                    {
                        Fiche_Club monclub = clubs_eleve.Where(a => a.Horaire.Creneaux.Contains(c)).First();
                        canvas.SetColorFill(BASECOLOR_HORAIRE[clubs_eleve.IndexOf(monclub)%BASECOLOR_HORAIRE.Length]);
                        canvas.Rectangle(x + 9 + 45*i, y - 17 - taillecreneau * j, 45f, taillecreneau);
                        canvas.Fill();
                        string text = c.ToString(false).Replace("-", "\n-\n");
                        CreateText(canvas, x + 10 + 45 * i, y - 17 - taillecreneau * (j - 1) - midletaillecreneau, 9, text, clubFont, COULEUR_TEXTE_2);
                        j++;
                    }
                }
            }

            canvas.Rectangle(x + 9, y - 147, 45, 130);
            canvas.Rectangle(x + 9 + 45*1, y - 147, 45, 130);
            canvas.Rectangle(x + 9 + 45*2, y - 147, 45, 130);
            canvas.Rectangle(x + 9 + 45*3, y - 147, 45, 130);
            canvas.Rectangle(x + 9 + 45*4, y - 147, 45, 130);
            canvas.Stroke();
        }

        /// <summary>
        /// Layout that fills each page column by column. Despite their names, y_card is the column
        /// and x_card the row here. Every card goes through the front-only dispatcher, so this
        /// layout produces only fronts.
        /// </summary>
        private static string CreateCard_FrontBackInside(List<Fiche_Eleve> list, CardInfo ci)
        {
            string directory; //Chemin de la destination

            if (FirstPathUsed)
                directory = Path.GetTempPath() + "CarteList.pdf";
            else
                directory = Path.GetTempPath() + "CarteList_.pdf";

            //Calcul du nombre de carte par format
            int PAGE_NB_V_CARD = System.Math.Max((int)System.Math.Floor((double)((PAGE_HEIGHT - PAGE_MARGIN_DOWN - PAGE_MARGIN_UP) / PAGE_CARD_HEIGHT)),1);
            int PAGE_NB_H_CARD = System.Math.Max((int)System.Math.Floor((double)((PAGE_WIDTH - PAGE_MARGIN_LEFT - PAGE_MARGIN_RIGHT) / PAGE_CARD_WIDTH)),1);

            //Calcul de l'espacement minimale entre les cartes (au moins 5 pour etre découpé)
            PAGE_CARD_H_SPACING = (PAGE_HEIGHT - PAGE_MARGIN_DOWN - PAGE_MARGIN_UP - PAGE_CARD_HEIGHT * PAGE_NB_V_CARD) / (PAGE_NB_V_CARD - 1);
            PAGE_CARD_W_SPACING = (PAGE_WIDTH - PAGE_MARGIN_LEFT - PAGE_MARGIN_RIGHT - PAGE_CARD_WIDTH * PAGE_NB_H_CARD) / (PAGE_NB_H_CARD - 1);
            //Une seule carte sur un axe ne laisse aucun espacement sur cet axe
            if (PAGE_NB_V_CARD == 1) PAGE_CARD_H_SPACING = 0;
            if (PAGE_NB_H_CARD == 1) PAGE_CARD_W_SPACING = 0;

            float CARD_H_INC = PAGE_CARD_HEIGHT + PAGE_CARD_H_SPACING;
            float CARD_W_INC = PAGE_CARD_WIDTH + PAGE_CARD_W_SPACING;

            if (!Init)
                INIT();

            int nbpage = 0;


            using (var fileStream = new FileStream(directory, FileMode.Create))
            {
                // step 1: creation d'un document PDF
                using (Document document = new Document(PAGE_SIZE, PAGE_MARGIN_LEFT, PAGE_MARGIN_RIGHT, PAGE_MARGIN_UP, PAGE_MARGIN_DOWN))
                {

                    // step 2:
                    // On crée une instance de writer qui écoute le document dans un flux
                    Writer = PdfWriter.GetInstance(document, fileStream);

                    // step 3 : on ouvre le document
                    document.Open();

                    //step 4 : Contenue
                    PdfContentByte canv = Writer.DirectContent;

                    for (int i = 0; i < list.Count; i++)
                    {
                        // A4 trace with 5 rows and 2 columns: index 7 on a page gives 7 / 5 =
                        // column 1 and 7 % 5 = row 2, so pos_x = 25 + 303 = 328 and pos_y = 842 -
                        // 25 - 2*159.75 = 497.5.
                        int y_card = (i - nbpage * PAGE_NB_H_CARD * PAGE_NB_V_CARD) / PAGE_NB_V_CARD; //Position de la carte abscisse (le numéro de la ligne = 3eme espace)
                        int x_card = (i - nbpage * PAGE_NB_H_CARD * PAGE_NB_V_CARD) % PAGE_NB_V_CARD; //Position de la carte horizontal
                        float pos_x = PAGE_MARGIN_LEFT + CARD_W_INC * y_card;
                        float pos_y = PAGE_HEIGHT - PAGE_MARGIN_UP - CARD_H_INC * x_card;
                        CreateCard_FO(canv, list[i], ci, pos_x, pos_y);
                        // The page is full once the last row of the last column has been drawn.
                        if (y_card == PAGE_NB_H_CARD - 1 && x_card == PAGE_NB_V_CARD - 1)
                        {
                            nbpage++;
                            document.NewPage();
                        }
                    }
                }
            }
            FirstPathUsed = !FirstPathUsed;
            return directory;
        }

        /// <summary>
        /// Side dispatcher like CreateCard_FB. Here backs with nothing to show go to
        /// CreateCard_FB_Empty, and club-and-schedule backs go to CreateCard_FB_Club_Horaire.
        /// </summary>
        private static void CreateCard_FBI(PdfContentByte canvas, Fiche_Eleve fe, CardInfo ci, float x, float y, bool recto)
        {
            if (recto && (int) ci < 4)//Le nombre de carte pour le premier type est 4
            {
                CreateCard_FB_Basic(canvas, fe, ci, x, y, true);
            }else if (recto)
            {
                CreateCard_FB_Basic(canvas, fe, ci, x, y, false);
            }
            else
            {
                switch (ci)
                {
                    case CardInfo.PHOTO_NOM_PRENOM_CLASSE:
                        CreateCard_FB_Empty(canvas, fe, ci, x, y, true);
                        break;
                    case CardInfo.NOM_PRENOM_CLASSE:
                        CreateCard_FB_Empty(canvas, fe, ci, x, y, false);
                        break;
                    case CardInfo.PHOTO_NOM_PRENOM_CLASSE_CLUB:
                        CreateCard_FB_Club(canvas, fe, ci, x, y, true);
                        break;
                    case CardInfo.NOM_PRENOM_CLASSE_CLUB:
                        CreateCard_FB_Club(canvas, fe, ci, x, y, false);
                        break;
                    case CardInfo.PHOTO_NOM_PRENOM_CLASSE_CLUB_HORAIRE:
                        CreateCard_FB_Club_Horaire(canvas, fe, ci, x, y, true);
                        break;
                    case CardInfo.NOM_PRENOM_CLASSE_CLUB_HORAIRE:
                        CreateCard_FB_Club_Horaire(canvas, fe, ci, x, y, false);
                        break;
                    case CardInfo.PHOTO_NOM_PRENOM_CLASSE_HORAIRE:
                        CreateCard_FB_Horaire(canvas, fe, ci, x, y, true);
                        break;
                    case CardInfo.NOM_PRENOM_CLASSE_HORAIRE:
                        CreateCard_FB_Horaire(canvas, fe, ci, x, y, false);
                        break;
                }
            }
        }

        /// <summary>
        /// Same drawing as the large basic front card.
        /// </summary>
        private static void CreateCard_FBI_Basic(PdfContentByte canvas, Fiche_Eleve fe, CardInfo ci, float x, float y, bool photo)
        {
            CreateCardBackground(canvas, x, y - PAGE_CARD_HEIGHT);

            //Rectangle clair pour les informations de la carte
            canvas.SetColorFill(COULEUR_ZONE_1);
            if (photo)
                canvas.Rectangle(x + 14, y - 127, 65, 83.574f); //Photo
            int space = photo ? 85 : 14;
            canvas.Rectangle(x + space, y - 70, 142 + (85 - space), 14); //Nom
            canvas.Rectangle(x + space, y - 98, 142 + (85 - space), 14); //Prenom
            canvas.Rectangle(x + space, y - 126, 142 + (85 - space), 14); //Classe
            canvas.Fill();

            //Font
            Font bold = FontFactory.GetFont("ErasBoldITC");
            Font helv = FontFactory.GetFont("Helvetica");

            //Titre
            CreateText(canvas, x + 30, y - 30 + 5, 15, "CARTE  ADHERENT  FSE", bold, null, 2);

            //Légendes
            CreateText(canvas, x + space, y - 53, 12, "NOM", bold);
            CreateText(canvas, x + space, y - 81, 12, "PRENOM", bold);
            CreateText(canvas, x + space, y - 109, 12, "CLASSE", bold);

            //Valeurs
            CreateText(canvas, x + 5 + space, y - 67, 12, fe.Nom, helv, COULEUR_TEXTE_2);
            CreateText(canvas, x + 5 + space, y - 95, 12, fe.Prenom, helv, COULEUR_TEXTE_2);
            CreateText(canvas, x + 5 + space, y - 123, 12, fe.GetFullClasse(), helv, COULEUR_TEXTE_2);

            if (photo)
            {
                Image image = GetPhoto(fe.GetFullName());
                image.SetAbsolutePosition(x + 14, y - 127); //94 bas de l'image
                image.ScaleAbsolute(65, 83.574f);
                canvas.AddImage(image);
            }
        }

        /// <summary>
        /// Background only, like CreateCard_FB_Empty.
        /// </summary>
        private static void CreateCard_FBI_Empty(PdfContentByte canvas, Fiche_Eleve fe, CardInfo ci, float x, float y, bool photo)
        {
            CreateCardBackground(canvas, x, y - PAGE_CARD_HEIGHT);
        }

        /// <summary>
        /// Compact front with a club list, like CreateCard_FO_Basic_Club. The membership query uses
        /// method syntax but yields the same clubs in the same order.
        /// </summary>
        private static void CreateCard_FBI_Club(PdfContentByte canvas, Fiche_Eleve fe, CardInfo ci, float x, float y, bool photo)
        {
            CreateCardBackground(canvas, x, y - PAGE_CARD_HEIGHT);

            //Rectangle clair pour les informations de la carte
            canvas.SetColorFill(COULEUR_ZONE_1);
            if (photo)
                canvas.Rectangle(x + 14, y - 89, 60, 77); //Photo
            int space = photo ? 85 : 14;
            canvas.Rectangle(x + space, y - 45, 142 + (85 - space), 10); //Nom
            canvas.Rectangle(x + space, y - 67, 142 + (85 - space), 10); //Prenom
            canvas.Rectangle(x + space, y - 90, 142 + (85 - space), 10); //Classe

            //Rectangle clubs
            canvas.Rectangle(x + 14, y - 146, 217, 52);
            canvas.Fill();

            //Font
            Font bold = FontFactory.GetFont("ErasBoldITC");
            Font clubFont = FontFactory.GetFont("Dosis-Light");
            Font helv = FontFactory.GetFont("Helvetica");

            //Titre
            CreateText(canvas, x + 86, y - 23, 12, "CARTE  ADHERENT  FSE", bold, null, 2);

            //Légendes
            CreateText(canvas, x + space, y - 34, 10, "NOM", bold);
            CreateText(canvas, x + space, y - 56, 10, "PRENOM", bold);
            CreateText(canvas, x + space, y - 79, 10, "CLASSE", bold);

            //Valeurs
            CreateText(canvas, x + 5 + space, y - 44, 10, fe.Nom, helv, COULEUR_TEXTE_2);
            CreateText(canvas, x + 5 + space, y - 66, 10, fe.Prenom, helv, COULEUR_TEXTE_2);
            CreateText(canvas, x + 5 + space, y - 89, 10, fe.GetFullClasse(), helv, COULEUR_TEXTE_2);

            List<Fiche_Club> clubs_eleve = DataBase.Liste_Club.Where(fiche => fiche.Adherent.Contains(fe)).ToList(); //Clubs auxquels il est adhérent
            if (clubs_eleve.Count > 0)
            {
                float espace_sous_club; //5.5 px d'espace minimal entre deux informations (10 px taille de l'information)
                float taille_info;
                if (clubs_eleve.Count < 5)
                {
                    // Same spacing rule as the other club lists: four clubs give (50 - 40) / 3 =
                    // 3.33 between 10-point lines.
                    espace_sous_club = (50f - clubs_eleve.Count * 10f) / System.Math.Max(clubs_eleve.Count - 1, 1);
                    taille_info = 10; //10 px
                }
                else
                {
                    espace_sous_club = 0;
                    taille_info = 50f / clubs_eleve.Count;
                }

                for (int i = 0; i < clubs_eleve.Count; i++)
                {
                    string club = clubs_eleve[i].Nom;
                    CreateText(canvas, x + 15, y - 102 - (taille_info + espace_sous_club) * i, taille_info, club, clubFont, COULEUR_TEXTE_2); //145 est le début de la barre en bas
                }
            }

            if (photo)
            {
                Image image = GetPhoto(fe.GetFullName());
                image.SetAbsolutePosition(x + 14, y - 89); //87 bas de l'image
                image.ScaleAbsolute(60, 77);
                canvas.AddImage(image);
            }
        }

        /// <summary>
        /// Same drawing as CreateCard_FB_Club_Horaire: a 100-point timetable, a legend of three
        /// clubs per column, and outlines stroked last.
        /// </summary>
        private static void CreateCard_FBI_Club_Horaire(PdfContentByte canvas, Fiche_Eleve fe, CardInfo ci, float x, float y, bool photo)
        {
            CreateCardBackground(canvas, x, y - PAGE_CARD_HEIGHT);

            canvas.SetColorFill(COULEUR_ZONE_1);
            canvas.SetColorStroke(COULEUR_ZONE_2);
            canvas.Rectangle(x + 9, y - 147, 225, 140);
            canvas.FillStroke();

            Font bold = FontFactory.GetFont("ErasBoldITC");
            Font clubFont = FontFactory.GetFont("Dosis-Light");
            Font helv = FontFactory.GetFont("Helvetica");

            PdfPatternPainter pattern = canvas.CreatePattern(10f, 10f, null);
            pattern.SetLineWidth(1f);
            pattern.MoveTo(-1, 4);
            pattern.LineTo(6, 11);
            pattern.MoveTo(4, -1);
            pattern.LineTo(11, 6);
            pattern.Stroke();

            CreateText(canvas, x + 21, y - 15, 10, "Lundi", clubFont, COULEUR_TEXTE_2);
            CreateText(canvas, x + 66, y - 15, 10, "Mardi", clubFont, COULEUR_TEXTE_2);
            CreateText(canvas, x + 105, y - 15, 10, "Mercredi", clubFont, COULEUR_TEXTE_2);
            CreateText(canvas, x + 156, y - 15, 10, "Jeudi", clubFont, COULEUR_TEXTE_2);
            CreateText(canvas, x + 195, y - 15, 10, "Vendredi", clubFont, COULEUR_TEXTE_2);

            List<Fiche_Club> clubs_eleve = fe.GetClubs(); //Clubs auxquels il est adhérent
            List<Creneau>[] emploi = fe.GetEmploiDuTemp_Concat();
            for (int i = 0; i < 5; i++)
            {
                if (emploi[i].Count == 0)
                {
                    canvas.SetPatternFill(pattern, COULEUR_TEXTE_2);
                    canvas.Rectangle(x + 9 + 45 * i, y - 117, 45, 100);
                    canvas.Fill();
                }
                else
                {
                    float taillecreneau = 100f / emploi[i].Count;
                    float midletaillecreneau = taillecreneau / 2f + 4.5f;
                    int j = 1;
                    foreach (Creneau c in emploi[i])
                    {
                        // As in the other timetables, a slot whose club cannot be found makes
                        // First throw.
                        Fiche_Club monclub = clubs_eleve.Where(a => a.Horaire.Creneaux.Contains(c)).First();
                        canvas.SetColorFill(BASECOLOR_HORAIRE[clubs_eleve.IndexOf(monclub) % BASECOLOR_HORAIRE.Length]);
                        canvas.Rectangle(x + 9 + 45 * i, y - 17 - taillecreneau * j, 45f, taillecreneau);
                        canvas.Fill();
                        string text = c.ToString(false).Replace("-", "\n-\n");
                        CreateText(canvas, x + 10 + 45 * i, y - 17 - taillecreneau * (j - 1) - midletaillecreneau, 9, text, clubFont, COULEUR_TEXTE_2);
                        j++;
                    }
                }
            }
            int len = 3; //Nombre par case
            int nbColonnes = (clubs_eleve.Count + len - 1) / len;
            for (int i = 0; i < clubs_eleve.Count; i++)
            {
                float posx = x + 10 + ((i / len) * (223f / nbColonnes));
                float posy = y - 127 - 10 * (i % len);
                canvas.SetColorFill(BASECOLOR_HORAIRE[(i) % BASECOLOR_HORAIRE.Length]);
                canvas.Rectangle(posx + 2, posy + 2, 6, 6);
                canvas.Fill();
                CreateText(canvas, posx + 10, posy + 2, 9, clubs_eleve[i].Nom, clubFont, COULEUR_TEXTE_2);
            }
            canvas.Rectangle(x + 9, y - 117, 45, 100);
            canvas.Rectangle(x + 9 + 45 * 1, y - 117, 45, 100);
            canvas.Rectangle(x + 9 + 45 * 2, y - 117, 45, 100);
            canvas.Rectangle(x + 9 + 45 * 3, y - 117, 45, 100);
            canvas.Rectangle(x + 9 + 45 * 4, y - 117, 45, 100);
            canvas.Stroke();
        }

        /// <summary>
        /// Same drawing as CreateCard_FO_Basic_Horaire: a compact front with the merged schedule
        /// lines in the lower box.
        /// </summary>
        private static void CreateCard_FBI_Horaire(PdfContentByte canvas, Fiche_Eleve fe, CardInfo ci, float x, float y, bool photo)
        {
            CreateCardBackground(canvas, x, y - PAGE_CARD_HEIGHT);

            //Rectangle clair pour les informations de la carte
            canvas.SetColorFill(COULEUR_ZONE_1);
            if (photo)
                canvas.Rectangle(x + 14, y - 89, 60, 77); //Photo
            int space = photo ? 85 : 14;
            canvas.Rectangle(x + space, y - 45, 142 + (85 - space), 10); //Nom
            canvas.Rectangle(x + space, y - 67, 142 + (85 - space), 10); //Prenom
            canvas.Rectangle(x + space, y - 90, 142 + (85 - space), 10); //Classe

            //Rectangle clubs
            canvas.Rectangle(x + 14, y - 146, 217, 52);
            canvas.Fill();

            //Font
            Font bold = FontFactory.GetFont("ErasBoldITC");
            Font clubFont = FontFactory.GetFont("Dosis-Light");
            Font helv = FontFactory.GetFont("Helvetica");

            //Titre
            CreateText(canvas, x + 86, y - 23, 12, "CARTE  ADHERENT  FSE", bold, null, 2);

            //Légendes
            CreateText(canvas, x + space, y - 34, 10, "NOM", bold);
            CreateText(canvas, x + space, y - 56, 10, "PRENOM", bold);
            CreateText(canvas, x + space, y - 79, 10, "CLASSE", bold);

            //Valeurs
            CreateText(canvas, x + 5 + space, y - 44, 10, fe.Nom, helv, COULEUR_TEXTE_2);
            CreateText(canvas, x + 5 + space, y - 66, 10, fe.Prenom, helv, COULEUR_TEXTE_2);
            CreateText(canvas, x + 5 + space, y - 89, 10, fe.GetFullClasse(), helv, COULEUR_TEXTE_2);

            List<Fiche_Club> clubs_eleve = (from fiche in DataBase.Liste_Club where fiche.Adherent.Contains(fe) select fiche).ToList(); //Clubs auxquels il est adhérent
            List<Horaire> horaires = (from fiche in clubs_eleve select fiche.Horaire).ToList();
            Horaire concat = Horaire.Concat(horaires);
            string[] emploitemp = concat.ToString().Split('\n');

            if (emploitemp.Length > 0)
            {
                float espace_sous_club; //5.5 px d'espace minimal entre deux informations (10 px taille de l'information)
                float taille_info;
                if (emploitemp.Length < 5)
                {
                    espace_sous_club = (50f - emploitemp.Length * 10f) / System.Math.Max(emploitemp.Length - 1, 1);
                    taille_info = 10; //10 px
                }
                else
                {
                    espace_sous_club = 0;
                    taille_info = 50f / emploitemp.Length;
                }

                for (int i = 0; i < emploitemp.Length; i++)
                {
                    string club = emploitemp[i].Replace("|", " | ");
                    CreateText(canvas, x + 15, y - 103 - (taille_info + espace_sous_club) * i, taille_info, club, clubFont, COULEUR_TEXTE_2); //145 est le début de la barre en bas
                }
            }

            if (photo)
            {
                Image image = GetPhoto(fe.GetFullName());
                image.SetAbsolutePosition(x + 14, y - 89); //87 bas de l'image
                image.ScaleAbsolute(60, 77);
                canvas.AddImage(image);
            }
        }

        /// <summary>
        /// Looks for a photo whose file name is the full name followed by a dot, so "A B" matches
        /// "A B.jpg" but not "A BC.jpg"; the first match in DataBase.PathsPhoto wins. The file is
        /// read from the exe folder, then FolderPhoto. With no match, a bundled icon is loaded from
        /// the WPF application resources and re-encoded as JPEG bytes, which Image.GetInstance
        /// accepts.
        /// </summary>
        private static Image GetPhoto(string FullName)
        {
            string toseek = FullName + ".";

            foreach (string strin in DataBase.PathsPhoto)
            {
                if (strin.StartsWith(toseek))
                {
                    string executableLocation = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                    string photoLocation = string.Format("{0}\\{1}\\{2}", executableLocation, DataBase.FolderPhoto, strin);
                    // A photo file that cannot be read throws here, which fails the whole card
                    // generation and triggers its retry.
                    return Image.GetInstance(new System.Uri(photoLocation));
                }
            }

            // The pack URI resolves against the running WPF application's resources.
            BitmapImage source = new BitmapImage(new System.Uri("pack://application:,,,/Image/Icones/Icones-09.png"));
            JpegBitmapEncoder encoder = new JpegBitmapEncoder(); //Conversion
            encoder.Frames.Add(BitmapFrame.Create(source));
            byte[] buffer;
            using (var memoryStream = new MemoryStream()) //Conversion
            {
                encoder.Save(memoryStream);
                buffer = memoryStream.ToArray();
            }

            return Image.GetInstance(buffer);
        }

        /// <summary>
        /// Paints one card as a rounded rectangle whose bottom-left corner is (x, y). It is filled
        /// with the FOND_1 to FOND_2 gradient and outlined in black with a 1-point line, and that
        /// stroke colour and width stay set on the canvas afterwards.
        /// </summary>
        private static void CreateCardBackground(PdfContentByte canvas, float x, float y)
        {
            canvas.SetRgbColorStroke(0, 0, 0);
            canvas.SetLineWidth(1);

            // When the page is wider than it is tall, the gradient axis is built from swapped
            // coordinates (PAGE_HEIGHT - y, x) instead of running from the card's bottom-left to
            // its top-right corner.
            bool isvertical = PAGE_WIDTH > PAGE_HEIGHT;
            float yp = PAGE_HEIGHT - y;
            float xp = x;

            // SimpleAxial needs the writer of the open document, so the layout must have set
            // Writer before any card is drawn.
            PdfShading shade = isvertical ?
                PdfShading.SimpleAxial(Writer, yp, xp, yp - PAGE_CARD_HEIGHT, xp + PAGE_CARD_WIDTH, COULEUR_FOND_1, COULEUR_FOND_2) :
                PdfShading.SimpleAxial(Writer, x, y, x + PAGE_CARD_WIDTH, y + PAGE_CARD_HEIGHT, COULEUR_FOND_1, COULEUR_FOND_2);
            PdfShadingPattern pattern = new PdfShadingPattern(shade);
            // With the shading pattern as the fill, FillStroke paints the gradient inside the
            // rounded rectangle and the black outline around it.
            canvas.SetShadingFill(pattern);
            canvas.RoundRectangle(x, y, PAGE_CARD_WIDTH, PAGE_CARD_HEIGHT, PAGE_CARD_CORNER);
            canvas.FillStroke();
        }

        /// <summary>
        /// Writes one run of text at absolute page coordinates. Mode 0 only fills the glyphs and
        /// mode 2 fills and strokes them. The defaults are fill TEXTE_1 and stroke TEXTE_2, and
        /// both colours stay set on the canvas afterwards, so drawing code sets its fill again
        /// before each shape.
        /// </summary>
        private static void CreateText(PdfContentByte canvas, float x, float y, float size, string text, Font f,
                                    BaseColor fill_color = null, int TextRendering = 0,  BaseColor stroke_color = null)
        {
            // Only the BaseFont behind the Font is used; its size comes from the size argument,
            // and its colour from the fill and stroke arguments.
            BaseFont font = f.BaseFont;
            canvas.BeginText();
            canvas.SetTextRenderingMode(TextRendering);
            if (fill_color != null)
                canvas.SetColorFill(fill_color);
            else
                canvas.SetColorFill(COULEUR_TEXTE_1);

            if (stroke_color != null)
                canvas.SetColorStroke(stroke_color);
            else
                canvas.SetColorStroke(COULEUR_TEXTE_2);

            canvas.SetFontAndSize(font, size);
            // BeginText resets the text matrix, so MoveText places the start of the baseline
            // exactly at (x, y) on the page.
            canvas.MoveText(x, y);
            canvas.ShowText(text);
            canvas.EndText();
        }
    }
}
