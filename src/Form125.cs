/*
 * Lists every plate in CPLD1.Plates as one line: its number, its node names joined by commas, its
 * thickness and its offset factor. The list is rebuilt only when MPrintPlateList runs. Form124
 * calls it after a delete and after an offset or thickness change, and MInitialize must supply the
 * CMainframe first.
 */
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using COMPUTERGRAPHICS3D;

namespace COMPUTERGRAPHICS3D1
{
    /// <summary>
    /// Model > Plate list: each plate with its nodes, thickness and offset factor.
    /// </summary>
    public class Form125 : Form
    {
        public CMainframe _MF1 { get; set; }
        public ListBox listBoxPlates = new ListBox { Dock = DockStyle.Fill };

        public Form125()
        {
            Text = "Plate list";
            ClientSize = new Size(400, 200);
            Controls.Add(listBoxPlates);
        }

        public void MInitialize(CMainframe AMF1)
        {
            _MF1 = AMF1;
        }

        public void MPrintPlateList()
        {
            listBoxPlates.Items.Clear();
            foreach (var plate in _MF1.CPLD1.Plates)
                listBoxPlates.Items.Add($"{plate.PlateNo}  nodes {string.Join(",", plate.Nodes.Select(n => n.Nodename))}  thickness {plate.Thickness}  offset {plate.OffsetFactor}");
        }
    }
}
