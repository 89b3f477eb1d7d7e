/*
 * Converts between OpenDocument spreadsheet zip files and DataSets, with each cell handled as
 * plain text. Reading loads only content.xml. Each table:table element becomes a DataTable whose
 * unnamed columns are added as wide rows need them. Repeated rows and cells are expanded, and
 * empty ones are kept only when something non-empty follows them, so the padding at the end of a
 * sheet is dropped. Writing builds content.xml and the manifest in memory, then puts them in a new
 * zip together with the mimetype entry. Every cell is written as a string.
 */
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Xml.Linq;

namespace PrivaNix.File
{
    /// <summary>
    /// Lit et écrit les classeurs OpenDocument (.ods): une DataTable par feuille, une DataRow par
    /// ligne, les cellules par position.
    /// </summary>
    class OdsReaderWriter
    {
        /// <summary>
        /// Elements are matched by namespace and local name, so these URIs must equal those of the
        /// format exactly.
        /// </summary>
        private static readonly XNamespace office = "urn:oasis:names:tc:opendocument:xmlns:office:1.0";
        private static readonly XNamespace table = "urn:oasis:names:tc:opendocument:xmlns:table:1.0";
        private static readonly XNamespace text = "urn:oasis:names:tc:opendocument:xmlns:text:1.0";
        private static readonly XNamespace manifest = "urn:oasis:names:tc:opendocument:xmlns:manifest:1.0";
        /// <summary>
        /// Written both as the mimetype entry and as the media type of the manifest's root entry.
        /// </summary>
        private const string MimeType = "application/vnd.oasis.opendocument.spreadsheet";

        /// <summary>
        /// If the zip has no content.xml, GetEntry returns null and the Open call throws.
        /// </summary>
        public DataSet ReadOdsFile(string path)
        {
            XDocument content;
            // The whole XML is loaded before the archive is closed.
            using (ZipArchive zip = ZipFile.OpenRead(path))
            using (Stream s = zip.GetEntry("content.xml").Open())
            {
                content = XDocument.Load(s);
            }

            DataSet ds = new DataSet();
            foreach (XElement sheet in content.Descendants(table + "table"))
            {
                DataTable dt = new DataTable((string)sheet.Attribute(table + "name"));
                // Les lignes vides ne sont ajoutées qu'une fois suivies d'une ligne non vide, pour
                // ne pas garder celles qui remplissent la fin de la feuille.
                int lignesVides = 0;
                // Descendants rather than Elements, so rows nested inside row groups or header
                // rows are found too.
                foreach (XElement row in sheet.Descendants(table + "table-row"))
                {
                    List<string> cellules = ReadRow(row);
                    // A row with a repeat count of 3 gives three rows with identical cells.
                    int repetition = Repetition(row, "number-rows-repeated");
                    if (cellules.Count == 0)
                    {
                        lignesVides += repetition;
                        continue;
                    }
                    while (dt.Columns.Count < cellules.Count) dt.Columns.Add();
                    // Pending empty rows become rows with every value DBNull.
                    for (; lignesVides > 0; lignesVides--) dt.Rows.Add(dt.NewRow());
                    // An array shorter than the column count leaves the remaining values at their
                    // default, DBNull.
                    for (int i = 0; i < repetition; i++) dt.Rows.Add(cellules.ToArray());
                }
                ds.Tables.Add(dt);
            }
            return ds;
        }

        /// <summary>
        /// Texte des cellules d'une ligne, répétitions développées, sans les cellules vides de la
        /// fin.
        /// </summary>
        private static List<string> ReadRow(XElement row)
        {
            // Empty cells are counted rather than added, and they are written out only when a
            // non-empty cell follows. For example, "x" repeated twice, one empty cell, "y", then
            // 1020 empty cells gives ["x","x","","y"].
            List<string> cellules = new List<string>();
            int cellulesVides = 0;
            // Covered cells of merged ranges are included so later cells keep their column
            // positions.
            foreach (XElement cell in row.Elements().Where(x => x.Name == table + "table-cell" || x.Name == table + "covered-table-cell"))
            {
                // A cell with several paragraphs gives their texts joined by newlines, and a cell
                // with no paragraph gives "".
                string valeur = string.Join("\n", cell.Elements(text + "p").Select(p => p.Value));
                int repetition = Repetition(cell, "number-columns-repeated");
                if (valeur == "")
                {
                    cellulesVides += repetition;
                    continue;
                }
                for (; cellulesVides > 0; cellulesVides--) cellules.Add("");
                for (int i = 0; i < repetition; i++) cellules.Add(valeur);
            }
            return cellules;
        }

        private static int Repetition(XElement element, string attribut)
        {
            XAttribute a = element.Attribute(table + attribut);
            // An absent attribute means 1, and a value that is not an integer makes int.Parse
            // throw.
            return a == null ? 1 : int.Parse(a.Value);
        }

        /// <summary>
        /// DataTable column names are not written, so a read-back table gets generated column
        /// names.
        /// </summary>
        public void WriteOdsFile(DataSet ds, string path)
        {
            XElement spreadsheet = new XElement(office + "spreadsheet");
            for (int t = 0; t < ds.Tables.Count; t++)
            {
                DataTable dt = ds.Tables[t];
                // A table with no name is written as "Feuille" followed by its position counting
                // from 1. The single column element declares at least one column.
                XElement sheet = new XElement(table + "table",
                    new XAttribute(table + "name", dt.TableName == "" ? "Feuille" + (t + 1) : dt.TableName),
                    new XElement(table + "table-column", new XAttribute(table + "number-columns-repeated", System.Math.Max(dt.Columns.Count, 1))));
                foreach (DataRow dr in dt.Rows)
                {
                    // Every item of the row is written, empty ones included, with ToString, so
                    // DBNull becomes an empty cell.
                    sheet.Add(new XElement(table + "table-row", dr.ItemArray.Select(v => new XElement(table + "table-cell",
                        new XAttribute(office + "value-type", "string"),
                        new XElement(text + "p", v.ToString())))));
                }
                spreadsheet.Add(sheet);
            }
            // Declaring the prefixes on the root makes the output use office:, table: and text:
            // instead of generated prefixes.
            XDocument content = new XDocument(new XElement(office + "document-content",
                new XAttribute(XNamespace.Xmlns + "office", office),
                new XAttribute(XNamespace.Xmlns + "table", table),
                new XAttribute(XNamespace.Xmlns + "text", text),
                new XAttribute(office + "version", "1.2"),
                new XElement(office + "body", spreadsheet)));
            // Lists the document root with the spreadsheet media type, and content.xml.
            XDocument manifestXml = new XDocument(new XElement(manifest + "manifest",
                new XAttribute(XNamespace.Xmlns + "manifest", manifest),
                new XAttribute(manifest + "version", "1.2"),
                new XElement(manifest + "file-entry", new XAttribute(manifest + "full-path", "/"), new XAttribute(manifest + "version", "1.2"), new XAttribute(manifest + "media-type", MimeType)),
                new XElement(manifest + "file-entry", new XAttribute(manifest + "full-path", "content.xml"), new XAttribute(manifest + "media-type", "text/xml"))));

            // FileMode.Create overwrites an existing file. The archive's directory is written when
            // the ZipArchive is disposed.
            using (FileStream fs = new FileStream(path, FileMode.Create))
            using (ZipArchive zip = new ZipArchive(fs, ZipArchiveMode.Create))
            {
                // Le type du document vient en premier et sans compression, comme le demande le
                // format.
                using (StreamWriter w = new StreamWriter(zip.CreateEntry("mimetype", CompressionLevel.NoCompression).Open()))
                    w.Write(MimeType);
                // Entries are written in this order: mimetype, manifest, content.
                using (Stream s = zip.CreateEntry("META-INF/manifest.xml").Open())
                    manifestXml.Save(s);
                using (Stream s = zip.CreateEntry("content.xml").Open())
                    content.Save(s);
            }
        }
    }
}
