using OpenTK.Graphics.OpenGL;
using OpenTK;
using System.Collections.Generic;
using System.Drawing;

namespace COMPUTERGRAPHICS3D1
{
    /// <summary>
    /// Two-click distance tool. The first node starts a rubber-band line and the second node
    /// reports the coordinates and the distance.
    /// </summary>
    public class CDimensions
    {
        private COMPUTERGRAPHICS3D.CMainframe _MF1 { get; set; }

        private COMPUTERGRAPHICS3D.CNodeData firstnode;  // Starting node
        private COMPUTERGRAPHICS3D.CNodeData lastnode;   // Ending node

        // List to store dimension lines
        private List<COMPUTERGRAPHICS3D.CNodeData[]> Dimensions = new List<COMPUTERGRAPHICS3D.CNodeData[]>();

        // Counter to track how many nodes have been clicked
        private int nodeclickcounter = 0;

        // Flag to indicate if the dimension line is active
        private bool Islineactive = false;

        // Dimension form instance
        Form120 F120 = new Form120();

        // Initialize CDimensions with main form reference
        public void MInitialize(COMPUTERGRAPHICS3D.CMainframe AMF1)
        {
            _MF1 = AMF1;
        }

        // Method to handle node clicks for dimension creation
        public void MShowDimension(COMPUTERGRAPHICS3D.CNodeData clickednode)
        { 
            if (clickednode == null) return;    //🔥 **_Prevents Crash When clickednode Is Null_**

            // nodeclickcounter is only ever 0 or 1. It returns to 0 after each completed pair.
            if (nodeclickcounter == 0)
            {
                // First click: Start the dimension line at the clicked node
                firstnode = clickednode;
                // The first node is marked selected until the pair completes.
                firstnode.Selectionsts =true;
                Islineactive = true;
                nodeclickcounter = 1;
            }
            else if (nodeclickcounter == 1)
            {
                // Second click: Complete the dimension line
                lastnode = clickednode;

                // Straight-line distance between the two nodes. For example, (0,0,0) to (3,4,0)
                // gives 5.
                double length = (lastnode.Coordinates - firstnode.Coordinates).Length;

                // Store the dimension
                Dimensions.Add(new COMPUTERGRAPHICS3D.CNodeData[] { firstnode, lastnode });

                F120.MSetDimensionData(firstnode.Nodename, lastnode.Nodename,
                    firstnode.Coordinates.X, firstnode.Coordinates.Y, firstnode.Coordinates.Z,
                    lastnode.Coordinates.X, lastnode.Coordinates.Y, lastnode.Coordinates.Z, length);
                // ShowDialog is modal, so the reset below runs only after the dialog closes.
                F120.ShowDialog();

                // Reset for next dimension
                firstnode.Selectionsts = false;
                lastnode.Selectionsts = false;
                firstnode = null;
                lastnode = null;
                nodeclickcounter = 0;
                Islineactive = false;  // Deactivate dimension line after final click
                // Clearing the shared node selection lets the next pair start clean.
                _MF1.CND1.CNS1._Selectednodes.Clear(); 
            }
        }
        // Method to draw a temporary dimension line (while awaiting the second click)
        public void MDrawtempline1()
        {
            // Drawn only between the first and second click. The line follows the current mouse
            // world position.
            if (firstnode != null && Islineactive== true)
            {
                // Lighting is turned off so the plain red color shows. It is not re-enabled here.
                GL.Disable(EnableCap.Lighting);
                GL.LineWidth(3);
                GL.Color3(Color.Red);
                GL.Begin(PrimitiveType.Lines);
                GL.Vertex3(firstnode.Coordinates);
                GL.Vertex3(_MF1.MouseWcord); // ***Mouse current position
                GL.End();
            }
        }
    }
}
