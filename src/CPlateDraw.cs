/*
 * Builds flat plates from picked nodes and draws them as translucent slabs with OpenGL. Clicks go
 * to MSelectPoints, which collects a loop of nodes. When the first node is clicked again, it
 * stores a triangulated CPlateData in Plates and updates the plate combo box and list. MDrawPlate
 * extrudes every plate by its thickness and offset, and MDrawtempline2 draws the rubber-band line
 * for a loop in progress. The remaining methods select, unselect, delete, offset or list plates,
 * sharing SelectedPlate and the main frame's CPD1, and need MInitialize first.
 */
using OpenTK;
using OpenTK.Graphics.OpenGL;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using COMPUTERGRAPHICS3D;

namespace COMPUTERGRAPHICS3D1
{
    public class CPlateDraw
    {
        private CMainframe _MF1 { get; set; }
        public float Thickness { get; set; } = 0.005f;
        /// <summary>
        /// Nodes of the loop being picked, in click order; this order becomes the plate boundary.
        /// </summary>
        private List<CNodeData> CurrentPoints =   new List<CNodeData>();
        public List<CPlateData> Plates = new List<CPlateData>();

        /// <summary>
        /// First node of the open loop; clicking it again closes the loop.
        /// </summary>
        private CNodeData firstnode;
        private bool IsLineActive=false;
        public Form105 _F105 { get; set; }
        public Form125 _F125 { get; set; }


        public CPlateData SelectedPlate { get; set; }
        public void MInitialize(CMainframe AMF1, Form105 AF105,Form125 AF125)
        {
            _MF1 = AMF1;
            _F105 = AF105;
            _F125 = AF125;
        }
        public void MSelectPoints(CNodeData clickedpoint)
        {
            if(clickedpoint == null)
                return;
            if (CurrentPoints.Count==0)
            {
                firstnode = clickedpoint;
                clickedpoint.Selectionsts = true;
                CurrentPoints.Add(clickedpoint);
                IsLineActive = true;
                return;
                
            }
            // On the closing click a plate is made only from three or more points; with fewer, the
            // loop is just discarded.
            if(clickedpoint.Nodeno == firstnode.Nodeno)
            {

                if(CurrentPoints.Count>=3)
                {
                    var plate = new CPlateData
                    {
                        PlateNo = $"P{Plates.Count + 1}",
                        Nodes = new List<CNodeData>(CurrentPoints),
                        Thickness = this.Thickness
                    };
                    // ⬇️ Calculate triangles here
                    plate.Triangles = Plate.CPlaneTriangulator.Triangulate(
                        plate.Nodes.Select(n => n.Coordinates).ToList());
                    Plates.Add(plate);
                    _F105._F124.comboPlate.Items.Add(plate.PlateNo);
                   
                }
                // The list is reprinted and the loop is reset whether or not a plate was made.
                _F125.MPrintPlateList();

                foreach (var p in CurrentPoints) 
                { 
                    p.Selectionsts = false;
                }
                CurrentPoints.Clear();
                firstnode = null;
                IsLineActive= false;
                return;
            }
            if (CurrentPoints.Last()==clickedpoint)
                return;
                
            // Only the most recent node keeps its highlight, because the previous one is cleared
            // before the new one is set.
            CurrentPoints.Last().Selectionsts = false;
            clickedpoint.Selectionsts = true;
            CurrentPoints.Add(clickedpoint);
            



        }
        public void MDrawPlate()
        {
            // Alpha blending with depth writes off lets the half-transparent plates show through
            // each other and keeps them from hiding geometry drawn after them.
            GL.Enable(EnableCap.Blend);
            GL.BlendFunc(BlendingFactorSrc.SrcAlpha, BlendingFactorDest.OneMinusSrcAlpha);
            GL.DepthMask(false);

            foreach (var plate in Plates)
            {
                if (plate.IsSelected)
                {
                    GL.Color4(1f, 1f, 0f, 0.5f); // ✅ Yellow if selected
                }
                else
                {
                    GL.Color4(0.68f, 0.85f, 0.9f, 0.5f); // 🌊 Light blue if not selected
                }
                var loop = plate.Nodes;

                Vector3 p1 = loop[0].Coordinates;
                Vector3 p2 = loop[1].Coordinates;
                Vector3 p3 = loop[2].Coordinates;
                // The normal comes from the first three nodes, which MSelectPoints guarantees
                // exist. Those three must not lie on one line for the normal to have a direction.
                Vector3 normal = Vector3.Cross(p2 - p1, p3 - p1);
                normal.Normalize();
                // With the default thickness 0.005 and factor -0.5, the top is at 0 and the bottom
                // at -0.005. A factor of 0 gives ±0.0025, and 0.5 gives 0.005 and 0.
                float topOffset = plate.Thickness * (0.5f + plate.OffsetFactor);
                float bottomOffset = plate.Thickness * (-0.5f + plate.OffsetFactor);

                
                // Draw top face
                GL.Begin(PrimitiveType.Triangles);
                GL.Normal3(normal);
                foreach (var idx in plate.Triangles)
                {
                    Vector3 a = plate.Nodes[idx].Coordinates + normal * topOffset;
                    
                    GL.Vertex3(a);
                }
                GL.End();
                
                // Draw bottom face
                GL.Begin(PrimitiveType.Triangles);
                GL.Normal3(-normal);
                // Steps by three, so Triangles must hold whole index triples into Nodes.
                for (int i = 0; i < plate.Triangles.Count; i += 3)
                {
                    int i0 = plate.Triangles[i];
                    int i1 = plate.Triangles[i + 1];
                    int i2 = plate.Triangles[i + 2];

                    // Each triple is reversed as i2, i1, i0, so the bottom face has the opposite
                    // winding to match its flipped normal.
                    Vector3 a = plate.Nodes[i2].Coordinates + normal * bottomOffset;
                    Vector3 b = plate.Nodes[i1].Coordinates + normal * bottomOffset;
                    Vector3 c = plate.Nodes[i0].Coordinates + normal * bottomOffset;

                    GL.Vertex3(a);
                    GL.Vertex3(b);
                    GL.Vertex3(c);
                }
                GL.End();

                
                // Draw side walls
                GL.Begin(PrimitiveType.Quads);
                // One quad is drawn per boundary edge, and the modulo joins the last node back to
                // the first.
                for (int i = 0; i < loop.Count; i++)
                {
                    Vector3 top1 = loop[i].Coordinates + normal * topOffset;
                    Vector3 top2 = loop[(i + 1) % loop.Count].Coordinates + normal * topOffset;
                    Vector3 bot1 = loop[i].Coordinates + normal * bottomOffset;
                    Vector3 bot2 = loop[(i + 1) % loop.Count].Coordinates + normal * bottomOffset;

                    // The wall normal is perpendicular to both the edge and the plate normal;
                    // which side it faces depends on the loop's direction.
                    Vector3 sideNormal = Vector3.Cross(top2 - top1, normal);
                    sideNormal.Normalize();
                    GL.Normal3(sideNormal);

                    GL.Vertex3(top1);
                    GL.Vertex3(top2);
                    GL.Vertex3(bot2);
                    GL.Vertex3(bot1);
                }
                GL.End();
            }

            // Restore state
            GL.DepthMask(true);
            GL.Disable(EnableCap.Blend);
        }
        public void MSelectPlate(string  plateNo)
        {
            // Clear previous selection
            SelectedPlate = null;

            // Only one plate is selected at a time: all flags are cleared first, so blank input
            // just deselects everything.
            foreach (var p in Plates)
            {
                p.IsSelected = false;
            }

            // Validate input
            if (string.IsNullOrWhiteSpace(plateNo))
                return;

            // Normalize input (uppercase + trim for comparison only)
            plateNo = plateNo.Trim().ToUpper();

            foreach (var plate in Plates)
            {
                // Matching ignores case and the spaces around the input, so " p2 " selects P2.
                if (plate.PlateNo.ToUpper() == plateNo)
                {
                    SelectedPlate = plate;
                    plate.IsSelected = true;
                    return;
                }
            }
        }
        public void MUnselectPlate(string plateName)
        {
            // Unlike MSelectPlate, this lookup is exact and case-sensitive. The result, which may
            // be null, is left in the main frame's CPD1.
            _MF1.CPD1 = Plates.FirstOrDefault(p => p.PlateNo == plateName);
            if (_MF1.CPD1 != null)
            {
                _MF1.CPD1.IsSelected = false;
                if (SelectedPlate == _MF1.CPD1)
                    SelectedPlate = null;
            }
        }
        public void MDeletePlate(string plateName)
        {
            // Uses the same exact lookup into CPD1; the plate is removed from Plates, and
            // SelectedPlate is cleared if it pointed to this plate.
            _MF1.CPD1 = Plates.FirstOrDefault(p => p.PlateNo == plateName);
            if (_MF1.CPD1 != null)
            {
                Plates.Remove(_MF1.CPD1);
                if (SelectedPlate == _MF1.CPD1)
                    SelectedPlate = null;
            }
        }
        public void MUpdatePlateRow(CPlateData plate)
        {
            if (plate == null) return;

            var dgv = _F105._F118.dataGridView1;
            // Search for existing row
            foreach (DataGridViewRow row in dgv.Rows)
            {
                // Rows are matched by the plate object stored in Tag, so an existing row is
                // updated in place and the plate list is not reprinted.
                if (row.Tag == plate)
                {
                    row.Cells["PROFILETYPE"].Value = "S6"; // Assuming all plates are S6
                    row.Cells["SECTION"].Value = $"Thickness{plate.Thickness}";
                    row.Cells["D"].Value = plate.Thickness;
                    return;
                }
            }

            // Add new row if not found
            int newIndex = dgv.Rows.Add();
            var newRow = dgv.Rows[newIndex];
            if (plate.RefId == 0)
            {
                // A plate with no RefId takes the grid's row count as it stands after the new row
                // is added.
                plate.RefId = dgv.Rows.Count;
            }
            newRow.Cells["REFID"].Value = plate.RefId;
            newRow.Cells["PROFILETYPE"].Value = "S6"; // Assuming all plates are S6
            newRow.Cells["SECTION"].Value = $"Thickness{plate.Thickness}";
            newRow.Cells["D"].Value = plate.Thickness;
            newRow.Tag = plate;

            _F125.MPrintPlateList();
        }
        public void MAssignPlateOffset(string Offsettext)
        {
            if (SelectedPlate == null) return;

            // The three presets are fractions of thickness. Any other text is parsed as a number
            // in the current culture, so "0.25" puts the top 0.75T above the nodes and the bottom
            // 0.25T below them.
            switch(Offsettext)
            {
                case "0":
                    SelectedPlate.OffsetFactor = 0f;
                    break;
                case "T/2":
                    SelectedPlate.OffsetFactor = 0.5f;
                    break;
                case "-T/2":
                    SelectedPlate.OffsetFactor = -0.5f;
                    break;
                default:
                    if (float.TryParse(Offsettext, out float val))
                    {
                        SelectedPlate.OffsetFactor = val;
                    }
                    else
                    {
                        MessageBox.Show("Invalid offset value.");
                    }
                    break;
                   
            }

        }
        public void MDrawtempline2()
        {
            // Draws only while a loop is open, running from the last picked node to the mouse's
            // world position.
            if (!IsLineActive || CurrentPoints.Count == 0)
                return;

            var startNode = CurrentPoints.Last();

            // Lighting is turned off and the line width set to 3 here, and this method resets
            // neither.
            GL.Disable(EnableCap.Lighting);
            GL.LineWidth(3.0f);
            GL.Color3(Color.Red);

            GL.Begin(PrimitiveType.Lines);
            GL.Vertex3(startNode.Coordinates);
            GL.Vertex3(_MF1.MouseWcord);
            GL.End();

        }



    }
}
