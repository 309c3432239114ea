/*
 * Builds a flat list of combined beam lines and writes it, together with node coordinates and
 * member data from the main frame, into the MemberData sheet of an existing workbook.
 * CollectLZMembData fills _LZList from the final X and Z beam lists, attaching to each entry the
 * numbers of the arranged beams that share its CID. ExportListtoExcel must run after it for the LZ
 * columns to hold current data. The export clears old rows below the header, writes three
 * independent blocks side by side, each starting at row 2, and saves over the source file.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using COMPUTERGRAPHICS3D;
using COMPUTERGRAPHICS3D1.Models;
using COMPUTERGRAPHICS3D1.ATOP;
using System.Windows.Forms;
using Newtonsoft.Json;
using ClosedXML.Excel;


namespace COMPUTERGRAPHICS3D1
{
    /// <summary>
    /// Serves both as one exported row (the scalar properties) and as the builder that holds those
    /// rows in _LZList.
    /// </summary>
    public class CLZMemberList
    {

        public CMainframe _MF1 { get; set; }


        public int CID { get; set; }
        /// <summary>
        /// LZ, Memb, DJ1 and DJ2 hold fixed marker text that is written into their own columns
        /// beside the values that follow them.
        /// </summary>
        public String LZ { get; set; }
        public Single Lenght { get; set; }
        public String Memb { get; set; }
        public String DJ1 { get; set; }
        public int FirstNode { get; set; }
        public String DJ2 { get; set; }
        public int LastNode { get; set; }
        public String MemberNumbers { get; set; }

        /// <summary>
        /// Rebuilt from scratch on each call to CollectLZMembData, then read by ExportListtoExcel.
        /// </summary>
        public List<CLZMemberList> _LZList = new List<CLZMemberList>();
        public void MInitialize(CMainframe AMF1) { _MF1 = AMF1; }

        public void CollectLZMembData()
        {
            // Clearing first stops repeated calls from appending duplicate rows.
            _LZList.Clear();
            foreach (var FinalBeamX in _MF1.CBXL1._FinalBeamXList)
            {
                // Picks the arranged pieces whose CID matches this final beam, keeping their list
                // order.
                var members = _MF1.CBXL1._ArrangedBeamXList
                               .Where(x => x.C2CID == FinalBeamX.C3CID)
                               .ToList();

                // Removes every "B" from each beam number and joins the results with commas. For
                // example, B12 and B13 become "12,13". With no matching pieces, the string is
                // empty.
                string membList = string.Join(",", members.Select(x => x.C2BeamNumber.Replace("B", "")));

                _LZList.Add(new CLZMemberList
                {
                    CID = FinalBeamX.C3CID,
                    LZ = "LZ",
                    Lenght = FinalBeamX.C3BeamLength,
                    DJ1 = "DJ1",
                    FirstNode = FinalBeamX.C3FirstNode,
                    DJ2 = "DJ2",
                    LastNode = FinalBeamX.C3LastNode,
                    Memb = "MEMB",
                    MemberNumbers = membList
                });
            }

            // Z-direction beams are appended after all X-direction beams, so the sheet lists X
            // lines first.
            foreach (var FinalBeamZ in _MF1.CBZL1._FinalBeamZList)
            {
                var members = _MF1.CBZL1._ArrangedBeamZList
                               .Where(x => x.C2CID == FinalBeamZ.C3CID)
                               .ToList();

                string membList = string.Join(",", members.Select(x => x.C2BeamNumber.Replace("B", "")));
                _LZList.Add(new CLZMemberList
                {
                    CID = FinalBeamZ.C3CID,
                    LZ = "LZ",
                    Lenght = FinalBeamZ.C3BeamLength,
                    DJ1 = "DJ1",
                    FirstNode = FinalBeamZ.C3FirstNode,
                    DJ2 = "DJ2",
                    LastNode = FinalBeamZ.C3LastNode,
                    Memb = "MEMB",
                    MemberNumbers = membList
                });
            }
        }

        public void ExportListtoExcel(string filePath)
        {
            // Load the workbook and worksheet
            using (var workbook = new XLWorkbook(filePath))
            {
                var worksheet = workbook.Worksheet("MemberData");

                // Clear previous contents
                int lastRow = worksheet.LastRowUsed()?.RowNumber() ?? 1;
                if (lastRow > 1)
                {
                    // Only cell contents are cleared, so formatting in the old rows is kept.
                    worksheet.Rows(2, lastRow).Clear(XLClearOptions.Contents); // Clear rows starting from 2 (assuming headers are in the first row)
                }

                // Write the data to the worksheet
                int row = 2; // Start from the second row (assuming headers are in the first row)
                // Nodes go in columns 2–5, members in 10–16 and LZ rows in 21–29. Each block
                // restarts at row 2, so the blocks may have different lengths without overlapping.
                foreach (var member in _MF1.CND1._Nodes)
                {
                    worksheet.Cell(row, 2).Value = member.Nodeno;

                    worksheet.Cell(row, 3).Value = member.Coordinates.X;

                    worksheet.Cell(row, 4).Value = member.Coordinates.Y;

                    worksheet.Cell(row, 5).Value = member.Coordinates.Z;

                    row++;
                }
                row = 2; // Start from the second row (assuming headers are in the first row)

                foreach (var member in _MF1.CFML1._Members)
                {
                    worksheet.Cell(row, 10).Value = member.MemBeamNumber;

                    worksheet.Cell(row, 11).Value = member.MemFirstNode;

                    worksheet.Cell(row, 12).Value = member.MemLastNode;

                    worksheet.Cell(row, 13).Value = member.MemProperty;

                    worksheet.Cell(row, 14).Value = member.MemMaterial;

                    worksheet.Cell(row, 15).Value = member.MemBeta;

                    worksheet.Cell(row, 16).Value = member.MemBeamLength;

                    row++;
                }

                row = 2; // Start from the second row
                foreach (var member in _LZList)
                {
                    worksheet.Cell(row, 21).Value = member.CID;
                    worksheet.Cell(row, 22).Value = member.LZ;
                    // The column order here differs from the property order: the member numbers
                    // come before the DJ1 and DJ2 node pairs.
                    worksheet.Cell(row, 23).Value = member.Lenght;
                    worksheet.Cell(row, 24).Value = member.Memb;
                    worksheet.Cell(row, 25).Value = member.MemberNumbers;
                    worksheet.Cell(row, 26).Value = member.DJ1;
                    worksheet.Cell(row, 27).Value = member.FirstNode;
                    worksheet.Cell(row, 28).Value = member.DJ2;
                    worksheet.Cell(row, 29).Value = member.LastNode;

                    row++; // Move to the next row
                }

                // Save changes to the same file
                workbook.Save(); // Overwrites the original file
            }

            // The message is shown only after Save returns.
            MessageBox.Show("Excel Expoerted.");
        }


    }
}
