/*
 * Builds small frames through the forms, exports them, and reads the results back. The IFC test
 * matches the STEP text with plain strings and regexes. The Excel test copies a template workbook,
 * exports into it and reads cells with ClosedXML. Each test writes to a fixed name in the temp
 * folder and overwrites earlier runs.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using ClosedXML.Excel;
using Xunit;

namespace COMPUTERGRAPHICS3D.Tests
{
    public class ExportTests
    {
        [Fact]
        public void IfcFileHoldsEachBeamWithItsProfileAndPlacement()
        {
            using (var w = new CTestWindow())
            {
                // B1 runs 2 m along X and B2 runs 2 m along the vertical Y, so both extrusions
                // below are 2000 mm.
                w.MAddNodes(1, 2, 0.5f, 3, 2, 0.5f, 3, 2, 2.5f);
                w.MAddBeam("N1", "N2");
                w.MAddBeam("N2", "N3");
                w.MAddProfile("S5", "ISMB300", "300", "150", "10", "8");
                w.MAddProfile("S2", "PIPE", "200");
                // Grid rows follow the order of adding, so row 1 is ISMB300 and row 2 is PIPE.
                w.MAssign("B1", 1);
                w.MAssign("B2", 2);
                string path = Path.Combine(Path.GetTempPath(), "frame-test.ifc");

                w.MF.MExportIFC(path);

                string ifc = File.ReadAllText(path);
                Assert.StartsWith("ISO-10303-21;", ifc);
                Assert.Contains("FILE_SCHEMA(('IFC4X1'));", ifc);
                Assert.Equal(2, Regex.Matches(ifc, @"=IFCBEAM\('[0-9A-Za-z_$]{22}',").Count);
                // D, Bf, Tf and Tw of 300, 150, 10 and 8 appear in IFC's order: width 150, depth
                // 300, web 8, flange 10.
                Assert.Contains("=IFCISHAPEPROFILEDEF(.AREA.,$,$,150.,300.,8.,10.,$,$,$);", ifc);
                // The pipe's 200 is written as a radius of 100.
                Assert.Contains("=IFCCIRCLEPROFILEDEF(.AREA.,$,$,100.);", ifc);
                // The start point in mm, with the model's vertical Y written as IFC's Z.
                Assert.Contains("=IFCCARTESIANPOINT((1000.,500.,2000.));", ifc);
                Assert.Equal(2, Regex.Matches(ifc, @"=IFCEXTRUDEDAREASOLID\(#\d+,#\d+,#\d+,2000\.\);").Count);
                Assert.Contains("=IFCSIUNIT(*,.LENGTHUNIT.,.MILLI.,.METRE.);", ifc);
            }
        }

        [Fact]
        public void ExcelSheetHoldsNodesMembersAndRunsBelowTheHeader()
        {
            using (var w = new CTestWindow())
            {
                // B1, B2 and B3 chain N1-N2-N3-N4, B4 joins N5 and N6, and B5 goes from N1 up to
                // N7.
                w.MAddNodes(0, 0, 0, 1, 0, 0, 2, 0, 0, 3, 0, 0, 5, 0, 0, 6, 0, 0, 0, 0, 2);
                foreach (var (start, end) in new[] { ("N1", "N2"), ("N2", "N3"), ("N4", "N3"), ("N5", "N6"), ("N1", "N7") })
                    w.MAddBeam(start, end);
                string path = Path.Combine(Path.GetTempPath(), "frame-test.xlsx");
                File.Copy(Path.Combine("..", "..", "..", "..", "templates", "MemberData.xlsx"), path, true);

                // Excel export opens a modal window that must be closed for the call to return.
                Assert.NotNull(CTestWindow.MWithModal(() => w.MF.MExportExcel(path)));

                using (var book = new XLWorkbook(path))
                {
                    var sheet = book.Worksheet("MemberData");
                    object[] Row(int row, int first, int last) =>
                        Enumerable.Range(first, last - first + 1).Select(c => (object)sheet.Cell(row, c).GetString()).ToArray();

                    Assert.Equal("NODE", sheet.Cell(1, 2).GetString());
                    Assert.Equal(new object[] { "7", "0", "0", "2" }, Row(8, 2, 5));
                    Assert.Equal(new object[] { "3", "4", "3", "", "STEEL", "0", "1" }, Row(4, 10, 16));
                    // Run 1 holds members 1, 2 and 3 from node 1 to node 4, run 2 holds member 4
                    // from 5 to 6, and run 3 holds member 5 from 1 to 7. The empty cell in row 5
                    // shows there are no more runs. The empty member cell in row 7 follows five
                    // members in rows 2 to 6.
                    Assert.Equal(new object[] { "1", "LZ", "3", "MEMB", "1,2,3", "DJ1", "1", "DJ2", "4" }, Row(2, 21, 29));
                    Assert.Equal(new object[] { "2", "LZ", "1", "MEMB", "4", "DJ1", "5", "DJ2", "6" }, Row(3, 21, 29));
                    Assert.Equal(new object[] { "3", "LZ", "2", "MEMB", "5", "DJ1", "1", "DJ2", "7" }, Row(4, 21, 29));
                    Assert.True(sheet.Cell(5, 21).IsEmpty());
                    Assert.True(sheet.Cell(7, 10).IsEmpty());
                }
            }
        }
    }
}
