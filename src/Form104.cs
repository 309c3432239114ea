/*
 * Manages the node window. Typed X, Y and Z values become a new node through CND1.MAddnode, and
 * then the list is reprinted and the main view updated. Copying reads three offsets and a copy
 * count, records the method on CNC1, and calls either the by-name or the selected-nodes copy.
 * MUpdateView then carries out any copy that CNC1 has marked pending. Every number goes through
 * CFormTools.MReadNumbers, so one bad entry shows a message and changes nothing. _MF1 must be set
 * by MInitialize before any button is used.
 */
using System.Drawing;
using System.Windows.Forms;
using OpenTK;

namespace COMPUTERGRAPHICS3D
{
    /// <summary>
    /// Model > Nodes: adds a node at typed coordinates, lists the nodes, and copies nodes by an
    /// offset.
    /// </summary>
    public class Form104 : Form
    {
        public CMainframe _MF1 { get; set; }
        public TextBox textBoxX = new TextBox { Width = 60 };
        public TextBox textBoxY = new TextBox { Width = 60 };
        public TextBox textBoxZ = new TextBox { Width = 60 };
        public Button buttonAdd = new Button { Text = "Add" };
        public ListBox listBoxNodes = new ListBox { Width = 380, Height = 200 };
        public TextBox textBoxCopyNames = new TextBox { Width = 300 };
        /// <summary>
        /// Offsets default to 0 and the count to 1, so a copy needs only names typed.
        /// </summary>
        public TextBox textBoxDX = new TextBox { Width = 60, Text = "0" };
        public TextBox textBoxDY = new TextBox { Width = 60, Text = "0" };
        public TextBox textBoxDZ = new TextBox { Width = 60, Text = "0" };
        public TextBox textBoxCopies = new TextBox { Width = 60, Text = "1" };
        public Button buttonCopyByName = new Button { Text = "Copy by name", AutoSize = true };
        public Button buttonCopySelected = new Button { Text = "Copy selected", AutoSize = true };

        public Form104()
        {
            Text = "Nodes";
            ClientSize = new Size(400, 400);
            // Each null ends a row: coordinates with Add, the list, copy names, offsets, then the
            // count with both copy buttons.
            CFormTools.MLayout(this, "X", textBoxX, "Y", textBoxY, "Z", textBoxZ, buttonAdd, null,
                listBoxNodes, null, "Copy nodes", textBoxCopyNames, null,
                "dX", textBoxDX, "dY", textBoxDY, "dZ", textBoxDZ, null,
                "Copies", textBoxCopies, buttonCopyByName, buttonCopySelected);
            buttonAdd.Click += (s, e) =>
            {
                // If any box is not a number, no node is added.
                if (!CFormTools.MReadNumbers(out float[] v, textBoxX, textBoxY, textBoxZ)) return;
                _MF1.CND1.MAddnode(new CNodeData { Coordinates = new Vector3(v[0], v[1], v[2]) });
                MPrintnodelist();
                _MF1.MUpdateView();
            };
            buttonCopyByName.Click += (s, e) => MCopyNodes("CopyByName");
            buttonCopySelected.Click += (s, e) => MCopyNodes("CopySelected");
        }

        public void MInitialize(CMainframe AMF1)
        {
            _MF1 = AMF1;
        }

        private void MCopyNodes(string AMethod)
        {
            if (!CFormTools.MReadNumbers(out float[] v, textBoxDX, textBoxDY, textBoxDZ, textBoxCopies)) return;
            _MF1.CNC1._CopyMethodSelected = AMethod;
            if (AMethod == "CopyByName")
                _MF1.CNC1.MCopynode(textBoxCopyNames.Text, v[0], v[1], v[2], (int)v[3]);
            else
                _MF1.CNC1.MCopyselectednodes(v[0], v[1], v[2], (int)v[3]);
            _MF1.MUpdateView();
        }

        public void MPrintnodelist()
        {
            // Rebuilds the list from scratch, one line per node in list order, such as "N1  (0, 0,
            // 0)".
            listBoxNodes.Items.Clear();
            foreach (var node in _MF1.CND1._Nodes)
                listBoxNodes.Items.Add($"{node.Nodename}  ({node.Coordinates.X}, {node.Coordinates.Y}, {node.Coordinates.Z})");
        }
    }
}
