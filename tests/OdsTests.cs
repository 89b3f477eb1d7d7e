/*
 * Writes a sheet with OdsReaderWriter and reads it back. It also reads a hand-built content.xml to
 * check how repeated and padding cells and rows are handled. Files go to the temporary folder, and
 * no DataBase state is used.
 */
using PrivaNix.File;
using System.Data;
using System.IO;
using System.IO.Compression;
using Xunit;

namespace PrivaNix.Tests
{
    public class OdsTests
    {
        [Fact]
        public void WrittenSheetReadsBackCellForCell()
        {
            DataTable dt = new DataTable();
            // These column names are not written, and reading gives generated names.
            dt.Columns.Add("0");
            dt.Columns.Add("1");
            dt.Columns.Add("2");
            dt.Rows.Add("ID", "NOM", "CLASSE");
            dt.Rows.Add("1", "DUPONT", "");
            dt.Rows.Add("2", "", "4°2 Bilangue");
            DataSet ds = new DataSet();
            ds.Tables.Add(dt);
            string path = Path.Combine(Path.GetTempPath(), "privanix_test.ods");

            new OdsReaderWriter().WriteOdsFile(ds, path);
            DataTable lu = new OdsReaderWriter().ReadOdsFile(path).Tables[0];

            // No row is entirely empty, so all three come back.
            Assert.Equal(3, lu.Rows.Count);
            Assert.Equal(new object[] { "ID", "NOM", "CLASSE" }, lu.Rows[0].ItemArray);
            Assert.Equal("DUPONT", lu.Rows[1][1]);
            // The trailing empty cell is dropped on reading, so this value is DBNull, whose
            // ToString is "".
            Assert.Equal("", lu.Rows[1][2].ToString());
            // A middle empty cell is kept as "", because a non-empty cell follows it.
            Assert.Equal("", lu.Rows[2][1]);
            Assert.Equal("4°2 Bilangue", lu.Rows[2][2]);
        }

        [Fact]
        public void RepeatedCellsAreExpandedAndTrailingPaddingDropped()
        {
            // The archive holds only content.xml, which is the only entry the reader opens.
            const string content = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>"
                + "<office:document-content xmlns:office=\"urn:oasis:names:tc:opendocument:xmlns:office:1.0\" xmlns:table=\"urn:oasis:names:tc:opendocument:xmlns:table:1.0\" xmlns:text=\"urn:oasis:names:tc:opendocument:xmlns:text:1.0\">"
                + "<office:body><office:spreadsheet><table:table table:name=\"Feuille1\">"
                + "<table:table-row><table:table-cell table:number-columns-repeated=\"2\"><text:p>x</text:p></table:table-cell>"
                + "<table:table-cell/><table:table-cell><text:p>y</text:p></table:table-cell><table:table-cell table:number-columns-repeated=\"1020\"/></table:table-row>"
                + "<table:table-row table:number-rows-repeated=\"2\"><table:table-cell/></table:table-row>"
                + "<table:table-row table:number-rows-repeated=\"2\"><table:table-cell><text:p>z</text:p></table:table-cell></table:table-row>"
                + "<table:table-row table:number-rows-repeated=\"1048570\"><table:table-cell table:number-columns-repeated=\"1024\"/></table:table-row>"
                + "</table:table></office:spreadsheet></office:body></office:document-content>";
            string path = Path.Combine(Path.GetTempPath(), "privanix_repeated.ods");
            // The writer is disposed before the archive, so the text is flushed before the zip
            // directory is written.
            using (ZipArchive zip = new ZipArchive(new FileStream(path, FileMode.Create), ZipArchiveMode.Create))
            using (StreamWriter w = new StreamWriter(zip.CreateEntry("content.xml").Open()))
                w.Write(content);

            DataTable lu = new OdsReaderWriter().ReadOdsFile(path).Tables[0];

            Assert.Equal("Feuille1", lu.TableName);
            // The widest row is x, x, empty, y. The 1020 padding cells are dropped, which gives 4
            // columns.
            Assert.Equal(4, lu.Columns.Count);
            // One data row, two empty rows kept because the "z" rows follow, and two "z" rows make
            // 5. The 1048570 padding rows are never added.
            Assert.Equal(5, lu.Rows.Count);
            Assert.Equal(new object[] { "x", "x", "", "y" }, lu.Rows[0].ItemArray);
            // The kept empty rows hold DBNull.
            Assert.Equal("", lu.Rows[2][0].ToString());
            Assert.Equal("z", lu.Rows[3][0]);
            Assert.Equal("z", lu.Rows[4][0]);
        }
    }
}
