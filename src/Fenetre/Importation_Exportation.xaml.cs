/*
 * Lets the user set the column layout of a pupil spreadsheet, then moves pupil records between
 * files in that layout and the roster in DataBase.Liste_Eleve. The Colonnes list is the shared
 * state: the reorder, add and remove buttons edit it, RedrawPreview rebuilds the sample grid and
 * the list view from it, and import and export treat field i of every row as the kind stored at
 * Colonnes[i]. Import reads a semicolon-separated text file or the first table of an OpenDocument
 * sheet and skips the first row. It builds one Fiche_Eleve per row and adds it to the roster, or
 * pairs it with the matching roster entry in the conflict lists. Those lists go to a modal
 * Gestion_Conflit window, and the database is saved after that window closes. Export writes the
 * roster in the same column order, with a header row of kind names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Shapes;
using PrivaNix.Data;
using PrivaNix.File;
using Microsoft.Win32;
using System.IO;
using System.Data;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Globalization;

namespace PrivaNix.Fenetre
{
    public partial class Importation_Exportation : System.Windows.Window
    {
        #region Constantes

        private const string DataPropertyName = "Data";
        private const string SheetsPropertyName = "Sheets";
        private const string RowsPropertyName = "Rows";
        private const string ColumnsPropertyName = "Columns";
        private const string InputPathPropertyName = "InputPath";
        private const string OutputPathPropertyName = "OutputPath";
        private const string OpenCreatedFilePropertyName = "OpenCreatedFile";
        private const string SelectedDataTableIndexPropertyName = "SelectedDataTableIndex";

        #endregion

        #region Attributes

        /// <summary>
        /// Sample values shown only in the preview grid. CreatePreview indexes these arrays with a
        /// value modulo 4, so each must keep at least four entries.
        /// </summary>
        private readonly string[] PRENOM_EXEMPLE =
        {
            "Henry",
            "Jade",
            "Louis",
            "Estelle"
        };

        private readonly string[] NOM_EXEMPLE =
        {
            "MARTIN",
            "ROUX",
            "DUBOIS",
            "MOREAU"
        };
        
        /// <summary>
        /// Class samples are written the way the import expects a class cell: a level number, a
        /// separator, then a group number.
        /// </summary>
        private readonly string[] CLASSE_EXEMPLE =
        {
            "4°2",
            "6°2",
            "3°4",
            "5°5"
        };

        /// <summary>
        /// Parallel lists filled during an import. Entry k of Fiche_Conflit_DataBase is the roster
        /// record that matched the imported record at entry k of Fiche_Conflit_Importation. Both
        /// are cleared when an import starts and are handed to Gestion_Conflit when non-empty.
        /// </summary>
        private List<Fiche_Eleve> Fiche_Conflit_DataBase = new List<Fiche_Eleve>();
        private List<Fiche_Eleve> Fiche_Conflit_Importation = new List<Fiche_Eleve>();

        /// <summary>
        /// Kind of the row selected in ColonneLV, or null when nothing is selected. The move and
        /// remove handlers do nothing while it is null.
        /// </summary>
        private ColonneExcel? Selected = null;

        /// <summary>
        /// Position i is the meaning of column i in every imported and exported file. The handlers
        /// here only add or remove AUTRE entries, so ID, NOM, PRENOM, CLASSE and DATE each stay
        /// exactly once while AUTRE may repeat.
        /// </summary>
        private List<ColonneExcel> Colonnes = new List<ColonneExcel>()
        {
            ColonneExcel.ID,
            ColonneExcel.NOM,
            ColonneExcel.PRENOM,
            ColonneExcel.CLASSE,
            ColonneExcel.AUTRE,
            ColonneExcel.AUTRE,
            ColonneExcel.AUTRE,
            ColonneExcel.DATE,
        };

        #endregion

        public Importation_Exportation()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Draws the preview from the default layout once the window's controls exist.
            RedrawPreview();
        }

        /// <summary>
        /// Réinitiliase la preview
        /// </summary>
        private void RedrawPreview()
        {
            // Everything is rebuilt from Colonnes. Clearing the list view items also drops its
            // selection, so every caller sets SelectedIndex again after this call.
            PreviewGrid.Children.Clear();
            PreviewGrid.ColumnDefinitions.Clear();
            ColonneLV.Items.Clear();

            // Horizontal bars go in rows 0, 2, 4, 6 and 8 and frame the header row 1 and the
            // sample rows 3, 5 and 7. A span of 2000 reaches past the last column whatever the
            // column count, because Grid clamps a span to the columns that exist.
            Rectangle rectangle = new Rectangle()
            {
                Fill = new SolidColorBrush(Colors.Black),
                Height = 2,
            };
            rectangle.SetValue(Grid.RowProperty, 0);
            rectangle.SetValue(Grid.ColumnSpanProperty, 2000);
            PreviewGrid.Children.Add(rectangle);

            rectangle = new Rectangle()
            {
                Fill = new SolidColorBrush(Colors.Black),
                Height = 2,
            };
            rectangle.SetValue(Grid.RowProperty, 2);
            rectangle.SetValue(Grid.ColumnSpanProperty, 2000);
            PreviewGrid.Children.Add(rectangle);

            rectangle = new Rectangle()
            {
                Fill = new SolidColorBrush(Colors.Black),
                Height = 2,
            };
            rectangle.SetValue(Grid.RowProperty, 4);
            rectangle.SetValue(Grid.ColumnSpanProperty, 2000);
            PreviewGrid.Children.Add(rectangle);

            rectangle = new Rectangle()
            {
                Fill = new SolidColorBrush(Colors.Black),
                Height = 2,
            };
            rectangle.SetValue(Grid.RowProperty, 6);
            rectangle.SetValue(Grid.ColumnSpanProperty, 2000);
            PreviewGrid.Children.Add(rectangle);

            rectangle = new Rectangle()
            {
                Fill = new SolidColorBrush(Colors.Black),
                Height = 2,
            };
            rectangle.SetValue(Grid.RowProperty, 8);
            rectangle.SetValue(Grid.ColumnSpanProperty, 2000);
            PreviewGrid.Children.Add(rectangle);
            
            // Each layout entry takes two grid columns: an auto-width one at index 2i for its left
            // bar and a star-width one at 2i+1 for its text. With the default 8 entries this gives
            // 16 definitions, plus the closing one added after the loop.
            for (int i = 0; i < Colonnes.Count; i++)
            {
                // The list view item carries the kind so that the selection handler can read it
                // back without parsing the text.
                ColonneLV.Items.Add(new ColonneExcelLVI() { Content = Colonnes[i].ToString(), ColonneType = Colonnes[i] });
                PreviewGrid.ColumnDefinitions.Add(new ColumnDefinition() { Width = GridLength.Auto});
                PreviewGrid.ColumnDefinitions.Add(new ColumnDefinition());

                rectangle = new Rectangle()
                {
                    Fill = new SolidColorBrush(Colors.Black),
                    Width = 2,
                };
                rectangle.SetValue(Grid.ColumnProperty, i * 2);
                rectangle.SetValue(Grid.RowSpanProperty, 2000);
                PreviewGrid.Children.Add(rectangle);

                // Content always goes in the odd column to the right of the bar drawn just above.
                CreatePreview((i * 2) + 1, Colonnes[i], PreviewGrid);
            }

            // One more auto column on the right holds the closing bar at index 2 * Colonnes.Count,
            // for example column 16 for 8 entries.
            PreviewGrid.ColumnDefinitions.Add(new ColumnDefinition() { Width = GridLength.Auto });
            rectangle = new Rectangle()
            {
                Fill = new SolidColorBrush(Colors.Black),
                Width = 2,
            };
            rectangle.SetValue(Grid.ColumnProperty, Colonnes.Count * 2);
            rectangle.SetValue(Grid.RowSpanProperty, 2000);
            PreviewGrid.Children.Add(rectangle);
        }

        /// <summary>
        /// Créér la preview pour la colonne
        /// </summary>
        /// <param name="colonne"></param>
        /// <param name="ce"></param>
        /// <param name="g"></param>
        private void CreatePreview(int colonne, ColonneExcel ce, Grid g)
        {
            // Each branch fills rows 1, 3, 5 and 7 of the given content column with a header, two
            // samples and an ellipsis, placing them between the separator rows RedrawPreview drew.
            if (ce == ColonneExcel.ID)
            {
                TextBlock tb = new TextBlock() { Text = "ID", HorizontalAlignment = System.Windows.HorizontalAlignment.Center };
                tb.SetValue(Grid.RowProperty, 1);
                tb.SetValue(Grid.ColumnProperty, colonne);
                PreviewGrid.Children.Add(tb);

                tb = new TextBlock() { Text = "1", HorizontalAlignment = System.Windows.HorizontalAlignment.Center };
                tb.SetValue(Grid.RowProperty, 3);
                tb.SetValue(Grid.ColumnProperty, colonne);
                PreviewGrid.Children.Add(tb);

                tb = new TextBlock() { Text = "2", HorizontalAlignment = System.Windows.HorizontalAlignment.Center };
                tb.SetValue(Grid.RowProperty, 5);
                tb.SetValue(Grid.ColumnProperty, colonne);
                PreviewGrid.Children.Add(tb);

                tb = new TextBlock() { Text = "...", HorizontalAlignment = System.Windows.HorizontalAlignment.Center };
                tb.SetValue(Grid.RowProperty, 7);
                tb.SetValue(Grid.ColumnProperty, colonne);
                PreviewGrid.Children.Add(tb);
            }
            else if (ce == ColonneExcel.NOM)
            {

                // Random.Next() returns a value from 0 to int.MaxValue - 1, so r1 % 4 is in 0..3
                // and r1 + 1 cannot overflow. The two samples are consecutive entries that wrap
                // around: r1 = 7 gives index 3, then index 0.
                Random r = new Random();
                int r1 = r.Next();

                TextBlock tb = new TextBlock() { Text = "NOM", HorizontalAlignment = System.Windows.HorizontalAlignment.Center };
                tb.SetValue(Grid.RowProperty, 1);
                tb.SetValue(Grid.ColumnProperty, colonne);
                PreviewGrid.Children.Add(tb);

                tb = new TextBlock() { Text = NOM_EXEMPLE[r1 % 4], HorizontalAlignment = System.Windows.HorizontalAlignment.Center };
                tb.SetValue(Grid.RowProperty, 3);
                tb.SetValue(Grid.ColumnProperty, colonne);
                PreviewGrid.Children.Add(tb);

                tb = new TextBlock() { Text = NOM_EXEMPLE[(r1+1) % 4], HorizontalAlignment = System.Windows.HorizontalAlignment.Center };
                tb.SetValue(Grid.RowProperty, 5);
                tb.SetValue(Grid.ColumnProperty, colonne);
                PreviewGrid.Children.Add(tb);

                tb = new TextBlock() { Text = "...", HorizontalAlignment = System.Windows.HorizontalAlignment.Center };
                tb.SetValue(Grid.RowProperty, 7);
                tb.SetValue(Grid.ColumnProperty, colonne);
                PreviewGrid.Children.Add(tb);
            }
            else if (ce == ColonneExcel.PRENOM)
            {

                // Same sampling as the NOM branch, applied to the first-name samples.
                Random r = new Random();
                int r1 = r.Next();

                TextBlock tb = new TextBlock() { Text = "PRENOM", HorizontalAlignment = System.Windows.HorizontalAlignment.Center };
                tb.SetValue(Grid.RowProperty, 1);
                tb.SetValue(Grid.ColumnProperty, colonne);
                PreviewGrid.Children.Add(tb);

                tb = new TextBlock() { Text = PRENOM_EXEMPLE[r1%4], HorizontalAlignment = System.Windows.HorizontalAlignment.Center };
                tb.SetValue(Grid.RowProperty, 3);
                tb.SetValue(Grid.ColumnProperty, colonne);
                PreviewGrid.Children.Add(tb);

                tb = new TextBlock() { Text = PRENOM_EXEMPLE[(r1+1)%4], HorizontalAlignment = System.Windows.HorizontalAlignment.Center };
                tb.SetValue(Grid.RowProperty, 5);
                tb.SetValue(Grid.ColumnProperty, colonne);
                PreviewGrid.Children.Add(tb);

                tb = new TextBlock() { Text = "...",  HorizontalAlignment = System.Windows.HorizontalAlignment.Center };
                tb.SetValue(Grid.RowProperty, 7);
                tb.SetValue(Grid.ColumnProperty, colonne);
                PreviewGrid.Children.Add(tb);
            }
            else if (ce == ColonneExcel.CLASSE)
            {

                // Same sampling as the NOM branch, applied to the class samples.
                Random r = new Random();
                int r1 = r.Next();

                TextBlock tb = new TextBlock() { Text = "CLASSE", HorizontalAlignment = System.Windows.HorizontalAlignment.Center };
                tb.SetValue(Grid.RowProperty, 1);
                tb.SetValue(Grid.ColumnProperty, colonne);
                PreviewGrid.Children.Add(tb);

                tb = new TextBlock() { Text = CLASSE_EXEMPLE[r1 % 4], HorizontalAlignment = System.Windows.HorizontalAlignment.Center };
                tb.SetValue(Grid.RowProperty, 3);
                tb.SetValue(Grid.ColumnProperty, colonne);
                PreviewGrid.Children.Add(tb);

                tb = new TextBlock() { Text = CLASSE_EXEMPLE[(r1+1) % 4], HorizontalAlignment = System.Windows.HorizontalAlignment.Center };
                tb.SetValue(Grid.RowProperty, 5);
                tb.SetValue(Grid.ColumnProperty, colonne);
                PreviewGrid.Children.Add(tb);

                tb = new TextBlock() { Text = "...", HorizontalAlignment = System.Windows.HorizontalAlignment.Center };
                tb.SetValue(Grid.RowProperty, 7);
                tb.SetValue(Grid.ColumnProperty, colonne);
                PreviewGrid.Children.Add(tb);
            }
            else if (ce == ColonneExcel.DATE)
            {

                Random r = new Random();
                int r1 = r.Next();

                // The two-line header needs TextAlignment as well as HorizontalAlignment to center
                // each line. The fixed samples have the same year-span shape that GetActualYear
                // returns.
                TextBlock tb = new TextBlock() { Text = "DATE\nADHESION", HorizontalAlignment = System.Windows.HorizontalAlignment.Center, TextAlignment = System.Windows.TextAlignment.Center };
                tb.SetValue(Grid.RowProperty, 1);
                tb.SetValue(Grid.ColumnProperty, colonne);
                PreviewGrid.Children.Add(tb);

                tb = new TextBlock() { Text = "2017-2018", HorizontalAlignment = System.Windows.HorizontalAlignment.Center };
                tb.SetValue(Grid.RowProperty, 3);
                tb.SetValue(Grid.ColumnProperty, colonne);
                PreviewGrid.Children.Add(tb);

                tb = new TextBlock() { Text = "2017-2018", HorizontalAlignment = System.Windows.HorizontalAlignment.Center };
                tb.SetValue(Grid.RowProperty, 5);
                tb.SetValue(Grid.ColumnProperty, colonne);
                PreviewGrid.Children.Add(tb);

                tb = new TextBlock() { Text = "...", HorizontalAlignment = System.Windows.HorizontalAlignment.Center };
                tb.SetValue(Grid.RowProperty, 7);
                tb.SetValue(Grid.ColumnProperty, colonne);
                PreviewGrid.Children.Add(tb);
            }
            else if (ce == ColonneExcel.AUTRE)
            {
                Random r = new Random();
                int r1 = r.Next();
                TextBlock tb = new TextBlock() { Text = "AUTRE", HorizontalAlignment = System.Windows.HorizontalAlignment.Center };
                tb.SetValue(Grid.RowProperty, 1);
                tb.SetValue(Grid.ColumnProperty, colonne);
                PreviewGrid.Children.Add(tb);

                // AUTRE columns show placeholders because the import skips this kind and the text
                // export writes nothing for it.
                tb = new TextBlock() { Text = "/", HorizontalAlignment = System.Windows.HorizontalAlignment.Center };
                tb.SetValue(Grid.RowProperty, 3);
                tb.SetValue(Grid.ColumnProperty, colonne);
                PreviewGrid.Children.Add(tb);

                tb = new TextBlock() { Text = "/", HorizontalAlignment = System.Windows.HorizontalAlignment.Center };
                tb.SetValue(Grid.RowProperty, 5);
                tb.SetValue(Grid.ColumnProperty, colonne);
                PreviewGrid.Children.Add(tb);

                tb = new TextBlock() { Text = "...", HorizontalAlignment = System.Windows.HorizontalAlignment.Center };
                tb.SetValue(Grid.RowProperty, 7);
                tb.SetValue(Grid.ColumnProperty, colonne);
                PreviewGrid.Children.Add(tb);
            }
        }

        /// <summary>
        /// Met la colonne en première position
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Top_Click(object sender, RoutedEventArgs e)
        {
            // Selected and ColonneLV.SelectedIndex describe the same row, so the entry is removed
            // by index and its kind is reinserted at the front. The redraw clears the selection,
            // so it is set again afterwards.
            if (!Selected.HasValue) return;

            Colonnes.RemoveAt(ColonneLV.SelectedIndex);
            Colonnes.Insert(0, Selected.Value);

            RedrawPreview();
            ColonneLV.SelectedIndex = 0;
        }

        /// <summary>
        /// Monte la colonne d'une position
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Up_Click(object sender, RoutedEventArgs e)
        {
            if (!Selected.HasValue) return;

            // Moves up by one and stays put at the top. For [ID, NOM, PRENOM] with index 1
            // selected, NOM is removed and reinserted at 0, giving [NOM, ID, PRENOM].
            int index = ColonneLV.SelectedIndex;
            int newIndex = index;

            if (index != 0) newIndex = index - 1;

            Colonnes.RemoveAt(index);
            Colonnes.Insert(newIndex, Selected.Value);

            RedrawPreview();
            ColonneLV.SelectedIndex = newIndex;
        }

        /// <summary>
        /// Descend la colonne d'une position
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Down_Click(object sender, RoutedEventArgs e)
        {
            if (!Selected.HasValue) return;

            int index = ColonneLV.SelectedIndex;
            int newIndex = index;

            // At the last index newIndex stays equal to index, so the remove and insert put the
            // entry back in the same place.
            if (index != Colonnes.Count -1) newIndex = index + 1;

            Colonnes.RemoveAt(index);
            Colonnes.Insert(newIndex, Selected.Value);

            RedrawPreview();
            ColonneLV.SelectedIndex = newIndex;
        }

        /// <summary>
        /// Met la colonne en dernière position
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Bottom_Click(object sender, RoutedEventArgs e)
        {
            if (!Selected.HasValue) return;

            // Add after RemoveAt puts the entry last. The new last index is Count - 1 because the
            // count is unchanged overall.
            Colonnes.RemoveAt(ColonneLV.SelectedIndex);
            Colonnes.Add(Selected.Value);

            RedrawPreview();
            ColonneLV.SelectedIndex = Colonnes.Count - 1;
        }

        /// <summary>
        /// Ajoute une nouvelle colonne
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Add_Click(object sender, RoutedEventArgs e)
        {
            // Needs no selection. New columns are always AUTRE, so the layout gains a column the
            // import ignores until it is moved or kept as filler.
            Colonnes.Add(ColonneExcel.AUTRE);
            RedrawPreview();
            ColonneLV.SelectedIndex = Colonnes.Count-1;
        }

        /// <summary>
        /// Supprime la colonne
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Remove_Click(object sender, RoutedEventArgs e)
        {
            if (!Selected.HasValue) return;
            // Only AUTRE entries are removed. For any other kind the layout is unchanged, but the
            // preview is still redrawn and the selection cleared.
            if (Selected == ColonneExcel.AUTRE)
                Colonnes.RemoveAt(ColonneLV.SelectedIndex);

            RedrawPreview();
            ColonneLV.SelectedIndex = -1;
        }

        private void ColonneLV_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Any item that is not a ColonneExcelLVI, or no item at all, leaves Selected null.
            ColonneExcelLVI item = ColonneLV.SelectedItem as ColonneExcelLVI;
            if (item != null) Selected = item.ColonneType;
            else Selected = null;
        }

        /// <summary>
        /// Selectionne le fichier à importer dans la base de donnée
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Import_Click(object sender, RoutedEventArgs e)
        {
            // The conflict pairs from the previous import are dropped before the dialog opens,
            // even if the user then cancels.
            Fiche_Conflit_DataBase.Clear();
            Fiche_Conflit_Importation.Clear();
            OpenFileDialog dlg = new OpenFileDialog();

            // The dialog starts in DataBase.FolderImport under the folder of the running assembly.
            string assemblyFolder = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            string initialDirectory = $"{assemblyFolder}\\{DataBase.FolderImport}";


            dlg.InitialDirectory = initialDirectory;
            dlg.FileName = "Document";
            dlg.DefaultExt = ".csv";
            dlg.Filter = "Texte Brut (separateur point virgule) (.csv)|*.csv|Classeur OpenDocument (.ods)|*.ods";


            if (dlg.ShowDialog() == true)
            {
                string path = dlg.FileName;
                string filename = dlg.SafeFileName;
                // FilterIndex is 1-based. The filter the user picked decides the parser, not the
                // file's extension, so an .ods file chosen under the text filter is read as text.
                if (dlg.FilterIndex == 1)
                {
                    try
                    {
                        // Read with Encoding.Default, the same encoding the text export writes
                        // with.
                        string data = System.IO.File.ReadAllText(path, System.Text.Encoding.Default);
                        GenerateFromFile(data);
                    }
                    catch (Exception ex)
                    {
                        // An exception stops the import at the failing row. Rows added before it
                        // stay in the roster, and the conflict window is not shown.
                        MessageBox.Show($"L'importation du fichier {filename} a échouer \n" +
                            $" Code erreur : \n {ex.Message}\n\n{path}", "Erreur d'importation", MessageBoxButton.OK, MessageBoxImage.Error);
                    }
                }
                else
                {
                    try
                    {
                        OdsReaderWriter odsReaderWriter = new OdsReaderWriter();
                        DataSet ds = odsReaderWriter.ReadOdsFile(path);
                        GenerateFromFile(ds);

                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show($"L'importation du fichier {filename} a échouer \n" +
                            $" Code erreur : \n {ex.Message}\n\n{path}", "Erreur d'importation", MessageBoxButton.OK, MessageBoxImage.Error);
                    }
                }

                // Runs whenever a file was chosen: after the conflict window has closed, and also
                // after an import that threw.
                DataBase.SaveDataBase();
            }
        }

        /// <summary>
        /// Selectionne le fichier où exporter la base de donnée
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Export_Click(object sender, RoutedEventArgs e)
        {
            SaveFileDialog sfd = new SaveFileDialog();

            // Export starts in the same folder as import.
            string assemblyFolder = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            string initialDirectory = $"{assemblyFolder}\\{DataBase.FolderImport}";


            sfd.InitialDirectory = initialDirectory;
            // The suggested name ends with the current year.
            sfd.FileName = "Liste_Eleve_FSE_" + DateTime.Now.Year.ToString();
            sfd.DefaultExt = ".ods";
            sfd.Filter = "Texte Brut (separateur point virgule) (.csv)|*.csv|Classeur OpenDocument (.ods)|*.ods";


            if (sfd.ShowDialog() == true)
            {
                string path = sfd.FileName;
                string filename = sfd.SafeFileName;
                // As for import, the chosen filter decides the format, not the typed extension.
                if(sfd.FilterIndex == 1)
                {
                    try
                    {
                        GenerateCSVFromDataBase(path);
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show($"L'exportation de la base de donnée {filename} a échouer \n" +
                            $" Code erreur : \n {ex.Message}\n\n{path}", "Erreur d'exportation", MessageBoxButton.OK, MessageBoxImage.Error);
                    }
                }
                else
                {
                    try
                    {
                        GenerateODSFromDataBase(path);
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show($"L'exportation de la base de donnée {filename} a échouer \n" +
                            $" Code erreur : \n {ex.Message}\n\n{path}", "Erreur d'exportation", MessageBoxButton.OK, MessageBoxImage.Error);
                    }
                }
            }
        }

        /// <summary>
        /// Génère les données à partir d'un fichier csv
        /// </summary>
        /// <param name="data"></param>
        private void GenerateFromFile(string data)
        {
            Fiche_Conflit_DataBase.Clear();
            Fiche_Conflit_Importation.Clear();
            // "\r\n" or a bare "\n" ends a line.
            string[] line = data.Split(new string[] { "\r\n", "\n" }, StringSplitOptions.None);

            // l is used only to recognise the first line, which is taken as a header and skipped.
            int l = 0;
            foreach (string item in line)
            {
                // Empty strings come from blank lines and from the final line break that the text
                // export writes.
                if (l == 0 || item == "")
                {
                    l++;
                    continue;
                }

                // Fields are split on every ';' with no quoting. A line with fewer fields than
                // Colonnes throws IndexOutOfRangeException only when a kind that is read sits past
                // its last field.
                string[] item2 = item.Split(';');



                // The constructor gives an ID that no pupil of the roster has. A conflicting line
                // is not added, so the next line gets the same ID.
                Fiche_Eleve fiche = new Fiche_Eleve
                {
                    AddTime = DateTime.Now
                };
                for (int i = 0; i < Colonnes.Count; i++)
                {
                    ColonneExcel ce = Colonnes[i];

                    // ID and AUTRE are skipped before item2[i] is read, so those columns may be
                    // missing from a short line.
                    if (ce == ColonneExcel.AUTRE || ce == ColonneExcel.ID) continue;
                    else if (ce == ColonneExcel.CLASSE)
                    {
                        // A third separator built from code point 176 joins '°' and space. "3°4 A"
                        // splits into ["3", "4", "A"], giving level 3, group 4 and complement A. A
                        // cell with no separator throws on item3[1], and non-digits throw
                        // FormatException.
                        char c = Char.ConvertFromUtf32(176)[0];
                        string[] item3 = item2[i].Split(new char[] { '°',' ', c });
                        fiche.Cl_Niveaux = int.Parse(item3[0]);
                        fiche.Cl_Groupe = int.Parse(item3[1]);
                        if (item3.Length == 3) fiche.Cl_Complement = item3[2];
                    }
                    else if (ce == ColonneExcel.DATE)
                    {
                        // The pattern accepts '\' or '/' as the separator, and the split below
                        // cuts on both.
                        Match m = Regex.Match(item2[i], @"(\d{2}[\\/]\d{2}[\\/]\d{4})");
                        // Only the first dd/mm/yyyy run in the cell is used and any text around it
                        // is ignored. A month of 09 and a year y give str[1] = "09" and str[2] =
                        // y, so the result is GetActualYear(y, 9).
                        if(m.Success)
                        {
                            string[] str = m.Value.Split('/', '\\');
                            fiche.Adhesion = GetActualYear(int.Parse(str[2]),int.Parse(str[1]));
                        }
                        else
                        {
                            // A cell with no such date is copied as is, so a cell that already
                            // holds a year span keeps it.
                            fiche.Adhesion = item2[i];
                        }
                    }
                    else if (ce == ColonneExcel.NOM)
                    {
                        // Surnames are stored in capitals, using the current culture.
                        fiche.Nom = item2[i].ToUpper();
                    }
                    else if (ce == ColonneExcel.PRENOM)
                    {
                        // Lowering first matters because ToTitleCase leaves words that are all
                        // upper case unchanged. "jEAN" and "JEAN" both become "Jean".
                        fiche.Prenom = CultureInfo.CurrentCulture.TextInfo.ToTitleCase(item2[i].ToLower());
                    }
                }
                l++;

                // The search also sees rows added earlier in this same import, so a repeated row
                // within one file is reported as a conflict. Only the first match is recorded, and
                // the imported record is not added.
                List<Fiche_Eleve> temp = DataBase.Liste_Eleve.Where(x => x.CompareName(fiche)).ToList();
                if (temp.Count > 0)
                {
                    Fiche_Conflit_DataBase.Add(temp[0]);
                    Fiche_Conflit_Importation.Add(fiche);
                }
                else DataBase.Liste_Eleve.Add(fiche);
            }

            // The conflict window opens once, after every line has been read, and blocks until it
            // closes.
            if (Fiche_Conflit_DataBase.Count > 0) Gerer_Conflit();
        }

        /// <summary>
        /// Génère les données à partir d'un fichier ods
        /// </summary>
        /// <param name="data"></param>
        private void GenerateFromFile(DataSet data)
        {
            // Only the first table is read. Row 0 is treated as the header, so the loop starts at
            // 1.
            DataTable dataTable = data.Tables[0];

            int nbLine = dataTable.Rows.Count;
            int nbColumn = dataTable.Columns.Count;

            // Unlike the text path, blank rows are not skipped here. A blank row throws on
            // int.Parse when the layout holds CLASSE.
            for (int a = 1; a < nbLine; a++)
            {
                DataRow row = dataTable.Rows[a];

                Fiche_Eleve fiche = new Fiche_Eleve
                {
                    AddTime = DateTime.Now
                };
                for (int i = 0; i < Colonnes.Count; i++)
                {
                    ColonneExcel ce = Colonnes[i];

                    if (ce == ColonneExcel.AUTRE || ce == ColonneExcel.ID) continue;
                    else if (ce == ColonneExcel.CLASSE)
                    {
                        // Only '°' and space separate the class parts here, so "4°2" gives level 4
                        // and group 2.
                        string[] item3 = row[i].ToString().Split(new char[] { '°', ' ' });
                        fiche.Cl_Niveaux = int.Parse(item3[0]);
                        fiche.Cl_Groupe = int.Parse(item3[1]);
                        if (item3.Length == 3) fiche.Cl_Complement = item3[2];
                    }
                    else if (ce == ColonneExcel.DATE)
                    {
                        // The cell is matched on its text form, so the cell must read as
                        // dd/mm/yyyy text for the year span to be derived.
                        Match m = Regex.Match(row[i].ToString(), @"(\d{2}[\\/]\d{2}[\\/]\d{4})");
                        if (m.Success)
                        {
                            // The pattern also accepts '\' here, and the split cuts on both.
                            string[] str = m.Value.Split('/', '\\');
                            fiche.Adhesion = GetActualYear(int.Parse(str[2]), int.Parse(str[1]));
                        }
                        else
                        {
                            fiche.Adhesion = row[i].ToString();
                        }
                    }
                    else if (ce == ColonneExcel.NOM)
                    {
                        fiche.Nom = row[i].ToString().ToUpper();
                    }
                    else if (ce == ColonneExcel.PRENOM)
                    {
                        fiche.Prenom = CultureInfo.CurrentCulture.TextInfo.ToTitleCase(row[i].ToString().ToLower());
                    }
                }
                // Same conflict rule as the text import: the first match is recorded and the new
                // record is held back.
                List<Fiche_Eleve> temp = DataBase.Liste_Eleve.Where(x => x.CompareName(fiche)).ToList();
                if (temp.Count > 0)
                {
                    Fiche_Conflit_DataBase.Add(temp[0]);
                    Fiche_Conflit_Importation.Add(fiche);
                }
                else DataBase.Liste_Eleve.Add(fiche);
            }

            if (Fiche_Conflit_DataBase.Count > 0) Gerer_Conflit();
        }

        /// <summary>
        /// Génère un fichier csv contenant la base de donnèe
        /// </summary>
        /// <param name="filePath"></param>
        private void GenerateCSVFromDataBase(string filePath)
        {
            // The row index starts at -1 so that the first pass writes the header line of kind
            // names, which the import's first-line skip drops.
            string data = "";

            for (int i = -1; i < DataBase.Liste_Eleve.Count; i++)
            {
                for (int j = 0; j < Colonnes.Count; j++)
                {
                    if (i == -1) data += Colonnes[j].ToString();
                    else
                    {
                        ColonneExcel ce = Colonnes[j];
                        Fiche_Eleve f = DataBase.Liste_Eleve[i];

                        // AUTRE writes nothing but still gets its separator, which keeps positions
                        // aligned with the layout. For [ID, NOM, AUTRE] the lines are
                        // "ID;NOM;AUTRE" and then, for example, "7;X;".
                        if (ce == ColonneExcel.CLASSE) data += f.GetFullClasse();
                        else if (ce == ColonneExcel.DATE) data += f.Adhesion;
                        else if (ce == ColonneExcel.ID) data += f.ID;
                        else if (ce == ColonneExcel.NOM) data += f.Nom;
                        else if (ce == ColonneExcel.PRENOM) data += f.Prenom;
                    }
                    // No separator follows the last field, so each line has Count - 1 semicolons.
                    if(j != Colonnes.Count-1)data += ";";
                }
                // Every line, including the last, ends with CRLF. On import the resulting empty
                // last string is skipped.
                data += "\r\n";
            }
            System.IO.File.WriteAllText(filePath, data, System.Text.Encoding.Default);
        }

        /// <summary>
        /// Génère un fichier ods contenant la base de donnèe
        /// </summary>
        /// <param name="filePath"></param>
        private void GenerateODSFromDataBase(string filePath)
        {
            // Every column is string-typed and named by its position. The header goes in as the
            // first data row rather than as column names, and the ODS import skips that row as row
            // 0.
            DataSet ds = new DataSet();
            DataTable dataTable = new DataTable();

            for (int i = 0; i < Colonnes.Count; i++)
            {
                DataColumn dc = new DataColumn();
                dc.DataType = Type.GetType("System.String");
                dc.ColumnName = i.ToString();
                dataTable.Columns.Add(dc);
            }

            for (int i = -1; i < DataBase.Liste_Eleve.Count; i++)
            {
                DataRow dr = dataTable.NewRow();
                for (int j = 0; j < Colonnes.Count; j++)
                {
                    if (i == -1) dr[j] = Colonnes[j].ToString();
                    else
                    {
                        ColonneExcel ce = Colonnes[j];
                        Fiche_Eleve f = DataBase.Liste_Eleve[i];

                        // AUTRE gets an empty string so that every cell of the row is set. ID is
                        // converted to text to fit the string columns.
                        if (ce == ColonneExcel.CLASSE) dr[j] = f.GetFullClasse();
                        else if (ce == ColonneExcel.DATE) dr[j] = f.Adhesion;
                        else if (ce == ColonneExcel.ID) dr[j] = f.ID.ToString();
                        else if (ce == ColonneExcel.NOM) dr[j] = f.Nom;
                        else if (ce == ColonneExcel.PRENOM) dr[j] = f.Prenom;
                        else dr[j] = "";
                    }
                }
                dataTable.Rows.Add(dr);
            }

            ds.Tables.Add(dataTable);

            OdsReaderWriter odsReaderWriter = new OdsReaderWriter();
            // The single table is written as the sheet through OdsReaderWriter, the same class the
            // import reads with.
            odsReaderWriter.WriteOdsFile(ds, filePath);
        }

        /// <summary>
        /// Ouvre un fenêtre pour gérer les conflit
        /// </summary>
        private void Gerer_Conflit()
        {
            // The window gets the two parallel lists. ShowDialog blocks, so Import_Click saves the
            // database only after the user closes this window.
            Gestion_Conflit gcf = new Gestion_Conflit
            {
                Fiche_Conflit_DataBase = Fiche_Conflit_DataBase,
                Fiche_Conflit_Importation = Fiche_Conflit_Importation
            };
            gcf.ShowDialog();
        }

        /// <summary>
        /// Défini l'année actuélle
        /// </summary>
        /// <param name="y"></param>
        /// <param name="m"></param>
        /// <returns></returns>
        private static string GetActualYear(int y, int m)
        {
            string result;
            // Months 8 to 12 start a span beginning in year y, and months 1 to 7 belong to the
            // span ending in y. GetActualYear(5, 9) gives "5-6" and GetActualYear(5, 3) gives
            // "4-5". The month is not range-checked, so 13 counts as late in the year.
            if(m > 7)
            {
                result = $"{y}-{y+1}";
            }
            else
            {
                result = $"{y-1}-{y}";
            }
            return result;
        }

        /// <summary>
        /// Retourne à la fenetre principale
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Return_Click(object sender, RoutedEventArgs e)
        {
            // The new window becomes Application.Current.MainWindow before this one closes, so the
            // application always has a main window. It is shown only after Close returns.
            MainWindow mw = new MainWindow();
            Application.Current.MainWindow = mw;

            Close();
            mw.Show();
        }
    }
}
