/*
 * Builds the main window and routes everything through it: the constructor creates every part,
 * hands each one this window via MInitialize, and wires the menu and the GL control's events. Left
 * mouse input depends on _Mode. In "Select", releasing the button selects the nodes in the
 * rectangle dragged since the press. In the other modes, pressing picks the nearest node for the
 * dimension or plate tool, and later moves track MouseWcord in that node's plane. Each paint
 * applies the camera, then draws beams, nodes, sections, plates and temporary lines. Excel export
 * rebuilds the X runs, the Z runs and the member rows, in that order.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using OpenTK;
using OpenTK.Graphics.OpenGL;
using COMPUTERGRAPHICS3D1;
using COMPUTERGRAPHICS3D1.ATOP;

namespace COMPUTERGRAPHICS3D
{
    /// <summary>
    /// The main window: a menu over the OpenGL view of the nodes, beams, sections and plates. It
    /// creates every part of the program once and joins them.
    /// </summary>
    public class CMainframe : Form
    {
        /// <summary>
        /// These instances own the model's node and beam lists, which every part reads through this
        /// window.
        /// </summary>
        public CNodeData CND1 = new CNodeData();
        public CBeamData CBD1 = new CBeamData();
        public CPlateData CPD1 { get; set; }
        public CBeamXList CBXL1 = new CBeamXList();
        public CBeamZList CBZL1 = new CBeamZList();
        public CFinalMemberList CFML1 = new CFinalMemberList();
        /// <summary>
        /// Set to the picked node's coordinates on a press, then moved on each mouse move while a
        /// node is picked outside Select mode.
        /// </summary>
        public Vector3 MouseWcord;                  // World point under the mouse
        /// <summary>
        /// MSetViewSelected fills InViewB and InViewN from the selection as it is at that call, so
        /// a later selection changes visibility only when it runs again.
        /// </summary>
        public bool _viewselecteddata;
        public bool _drawWireframe;
        public string _Mode = "Select";             // "Select", "Dimension" or "Plate"

        public GLControl glControl1 = new GLControl { Dock = DockStyle.Fill };
        public CView CV1 = new CView();
        public CProfile CPR1 = new CProfile();
        public CNodeCopy CNC1 = new CNodeCopy();
        public CDeleteItems CDI1 = new CDeleteItems();
        public CDimensions CDM1 = new CDimensions();
        public CPlateDraw CPLD1 = new CPlateDraw();
        public CRectangularSection CRS1 = new CRectangularSection();
        public CCircleSection CCS1 = new CCircleSection();
        public CChannelSection CCH1 = new CChannelSection();
        public CICrossSection CIS1 = new CICrossSection();
        public CIFCExporter CIFC1 = new CIFCExporter();
        public CLZMemberList CLZ1 = new CLZMemberList();
        public Form104 F104 = new Form104();
        public Form106 F106 = new Form106();
        public Form111 F111 = new Form111();
        public Form105 F105 = new Form105();
        public Form125 F125 = new Form125();

        /// <summary>
        /// _pressPoint is the first corner of the selection rectangle; _lastMouse is the previous
        /// position, so a right drag rotates by the pixel change since the last event.
        /// </summary>
        private Point _pressPoint, _lastMouse;
        /// <summary>
        /// Once set, mouse moves outside Select mode keep projecting onto this node's
        /// screen-parallel plane.
        /// </summary>
        private CNodeData _lastPicked;              // Node that starts the rubber-band line
        private ToolStripMenuItem _modeMenu;

        public CMainframe()
        {
            Text = "COMPUTERGRAPHICS3D";
            ClientSize = new Size(1000, 700);

            // Each part gets the window before any event can reach it; CDI1 and CPLD1 also get the
            // forms they work with.
            CV1.MInitialize(this);
            CND1.CNS1.MInitialize(this);
            CRS1.MInitialize(this);
            CCS1.MInitialize(this);
            CCH1.MInitialize(this);
            CIS1.MInitialize(this);
            CDI1.MInitialize(this, F104, F106, F111);
            CDM1.MInitialize(this);
            CPLD1.MInitialize(this, F105, F125);
            CIFC1.MInitialize(this);
            CLZ1.MInitialize(this);
            F104.MInitialize(this);
            F106.MInitialize(this);
            F111.MInitialize(this);
            F105.MInitialize(this);
            F125.MInitialize(this);
            // The forms live as long as the window: closing one only hides it.
            foreach (Form form in new Form[] { F104, F106, F111, F105, F105._F118, F105._F124, F125 })
            {
                form.FormClosing += (s, e) =>
                {
                    // Closes for any other reason, such as the application shutting down, go ahead
                    // normally.
                    if (e.CloseReason != CloseReason.UserClosing) return;
                    e.Cancel = true;
                    ((Form)s).Hide();
                };
            }

            var menu = new MenuStrip();
            // Each click builds a new dialog, which MExportMenu disposes. The Excel item uses an
            // OpenFileDialog, which by default accepts only an existing file.
            menu.Items.Add(new ToolStripMenuItem("File", null,
                new ToolStripMenuItem("Export IFC...", null,
                    (s, e) => MExportMenu(new SaveFileDialog { Filter = "IFC files (*.ifc)|*.ifc" }, MExportIFC)),
                new ToolStripMenuItem("Export member data to Excel...", null,
                    (s, e) => MExportMenu(new OpenFileDialog { Filter = "Excel workbook (*.xlsx)|*.xlsx" }, MExportExcel)),
                new ToolStripMenuItem("Exit", null, (s, e) => Close())));
            menu.Items.Add(new ToolStripMenuItem("Model", null,
                new ToolStripMenuItem("Nodes", null, (s, e) => F104.Show()),
                new ToolStripMenuItem("Beams", null, (s, e) => F106.Show()),
                new ToolStripMenuItem("Selection", null, (s, e) => F111.Show()),
                new ToolStripMenuItem("Properties", null, (s, e) => F105.Show()),
                new ToolStripMenuItem("Plate list", null, (s, e) => F125.Show())));
            // "Select" starts checked to match the initial _Mode; MSetMode keeps the checks in
            // step after that.
            _modeMenu = new ToolStripMenuItem("Mode", null,
                new ToolStripMenuItem("Select", null, (s, e) => MSetMode("Select")) { Checked = true },
                new ToolStripMenuItem("Dimension", null, (s, e) => MSetMode("Dimension")),
                new ToolStripMenuItem("Plate", null, (s, e) => MSetMode("Plate")));
            menu.Items.Add(_modeMenu);
            var wireframe = new ToolStripMenuItem("Wireframe") { CheckOnClick = true };
            // CheckOnClick flips Checked on each click, and this handler copies the new state and
            // redraws.
            wireframe.CheckedChanged += (s, e) => { _drawWireframe = wireframe.Checked; glControl1.Invalidate(); };
            var selectedOnly = new ToolStripMenuItem("Selected only") { CheckOnClick = true };
            selectedOnly.CheckedChanged += (s, e) => MSetViewSelected(selectedOnly.Checked);
            menu.Items.Add(new ToolStripMenuItem("View", null, wireframe, selectedOnly));

            // The filling GL control is added before the menu so that the menu takes its strip at
            // the top first and does not cover the view.
            Controls.Add(glControl1);
            Controls.Add(menu);
            MainMenuStrip = menu;

            glControl1.Paint += glControl1_Paint;
            // Redraws after a resize because CV1 reads the control's size again on each paint to
            // set the viewport and projection.
            glControl1.Resize += (s, e) => glControl1.Invalidate();
            glControl1.MouseDown += glControl1_MouseDown;
            glControl1.MouseUp += glControl1_MouseUp;
            glControl1.MouseMove += glControl1_MouseMove;
            glControl1.MouseWheel += (s, e) => { CV1.MZoom(e.Delta); glControl1.Invalidate(); };
        }

        /// <summary>
        /// AMode must match an item's text exactly for that item to get the check.
        /// </summary>
        public void MSetMode(string AMode)
        {
            _Mode = AMode;
            foreach (ToolStripMenuItem item in _modeMenu.DropDownItems)
                item.Checked = item.Text == AMode;
        }

        /// <summary>
        /// Carries out a pending node selection or node copy, then redraws.
        /// </summary>
        public void MUpdateView()
        {
            CNodeSelection CNS = CND1.CNS1;
            if (CNS.Isnodeselect == "Yes")
            {
                string method = CNS._Methodselected;
                foreach (var node in CND1._Nodes)
                {
                    // && binds tighter than ||, so "SelectAll" marks every node and "Select" marks
                    // only the named ones; unselecting works the same way. A node matching neither
                    // keeps its state.
                    if (method == "SelectAll" || method == "Select" && CNS._Selectednodes.Contains(node.Nodename))
                        node.Selectionsts = true;
                    else if (method == "UnselectAll" || method == "Unselect" && CNS._Unselectednodes.Contains(node.Nodename))
                        node.Selectionsts = false;
                }
                // The list is rebuilt from the flags so that it holds every selected node in list
                // order, earlier selections included; resetting the flag makes the pass run once
                // per request.
                CNS._Selectednodes = CND1._Nodes.Where(n => n.Selectionsts).Select(n => n.Nodename).ToList();
                CNS.Isnodeselect = "No";
            }
            if (CNC1.Isnodecopy == "Yes")
            {
                // CNC1 copies from the live node list, and each new node is then numbered and
                // named by MAddnode before the list form is reprinted.
                CNC1._Nodelist = CND1._Nodes;
                CNC1.MCopy();
                foreach (var node in CNC1._newnodelist)
                    CND1.MAddnode(node);
                F104.MPrintnodelist();
            }
            glControl1.Invalidate();
        }

        /// <summary>
        /// With AOn, only the selected beams, their end nodes and the selected nodes stay in view;
        /// without it, everything is in view.
        /// </summary>
        public void MSetViewSelected(bool AOn)
        {
            _viewselecteddata = AOn;
            // Beams must come first because node visibility reads their new InViewB. With AOn, an
            // unselected node at the end of a selected beam stays in view.
            foreach (var beam in CBD1._Beams)
                beam.InViewB = !AOn || CBD1.CBS1._Selectedbeams.Contains(beam.Beamname);
            foreach (var node in CND1._Nodes)
                node.InViewN = !AOn || node.Selectionsts
                    || CBD1._Beams.Any(b => b.InViewB && (b.Startcord == node.Coordinates || b.Endcord == node.Coordinates));
            glControl1.Invalidate();
        }

        private void glControl1_Paint(object sender, PaintEventArgs e)
        {
            // GL calls go to the current context, so this control's context is made current first;
            // SwapBuffers then shows the finished frame.
            glControl1.MakeCurrent();
            MRender();
            glControl1.SwapBuffers();
        }

        public void MRender()
        {
            GL.ClearColor(Color.Black);
            // Depth is cleared along with colour so the depth test starts fresh each frame.
            GL.Clear(ClearBufferMask.ColorBufferBit | ClearBufferMask.DepthBufferBit);
            CV1.MApply();
            GL.Enable(EnableCap.DepthTest);
            // The sections give integer normals such as Normal3(0, 0, 1), which GL scales down to
            // almost nothing; normalising makes them unit length again for the lighting.
            GL.Enable(EnableCap.Normalize);
            // Lines and points are drawn unlit in their plain colours: red when selected,
            // otherwise cyan for beams and white for nodes.
            GL.Disable(EnableCap.Lighting);
            GL.PolygonMode(MaterialFace.FrontAndBack, PolygonMode.Fill);

            GL.LineWidth(2f);
            GL.Begin(PrimitiveType.Lines);
            foreach (var beam in CBD1._Beams.Where(b => b.InViewB))
            {
                GL.Color3(CBD1.CBS1._Selectedbeams.Contains(beam.Beamname) ? Color.Red : Color.Cyan);
                GL.Vertex3(beam.Startcord);
                GL.Vertex3(beam.Endcord);
            }
            GL.End();

            GL.PointSize(6f);
            GL.Begin(PrimitiveType.Points);
            foreach (var node in CND1._Nodes.Where(n => n.InViewN))
            {
                GL.Color3(node.Selectionsts ? Color.Red : Color.White);
                GL.Vertex3(node.Coordinates);
            }
            GL.End();

            // The sections light their faces with ColorMaterial, so they take this translucent
            // magenta as their colour.
            GL.Color4(0.8f, 0.2f, 0.8f, 0.6f);
            CRS1.MDrawRecSection();
            CCS1.MDrawCircleSection();
            CCH1.MDrawCSection();
            CIS1.MDrawISection();
            CPLD1.MDrawPlate();
            CDM1.MDrawtempline1();
            CPLD1.MDrawtempline2();
        }

        /// <summary>
        /// The in-view node nearest to screen point (x, y) within 6 pixels, or null.
        /// </summary>
        public CNodeData MPickNode(int x, int y)
        {
            // Screen coordinates are recomputed first because the camera may have rotated or
            // zoomed since they were last filled. Nodes 3 and 5 pixels away give the 3 pixel one;
            // a single node 7 pixels away gives null.
            CV1.MCalculateScreenCo();
            return CND1._Nodes.Where(n => n.InViewN)
                .Select(n => new { n, d = new Vector2(n.Scoords.X - x, n.Scoords.Y - y).Length })
                .Where(p => p.d <= 6f).OrderBy(p => p.d).Select(p => p.n).FirstOrDefault();
        }

        public void glControl1_MouseDown(object sender, MouseEventArgs e)
        {
            // Focus lets the control receive the wheel events used for zooming.
            glControl1.Focus();
            // Recorded for every button, so a Select-mode release always has a first corner.
            _pressPoint = _lastMouse = e.Location;
            if (e.Button != MouseButtons.Left || _Mode == "Select") return;
            CNodeData node = MPickNode(e.X, e.Y);
            if (node == null) return;
            _lastPicked = node;
            MouseWcord = node.Coordinates;
            // Any mode other than Select and Dimension sends the node to the plate tool.
            if (_Mode == "Dimension")
                CDM1.MShowDimension(node);
            else
                CPLD1.MSelectPoints(node);
            glControl1.Invalidate();
        }

        public void glControl1_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left || _Mode != "Select") return;
            // The rectangle runs from the press to the release point, so a click without dragging
            // gives a zero-size rectangle; F111 then reloads its selected-node list.
            CND1.CNS1.MSelectNodeinRect(CV1, CND1, _pressPoint.X, _pressPoint.Y, e.X, e.Y);
            F111.MLoadselectednode();
            glControl1.Invalidate();
        }

        public void glControl1_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                // MRotate turns half a degree per pixel moved.
                CV1.MRotate(e.X - _lastMouse.X, e.Y - _lastMouse.Y);
                glControl1.Invalidate();
            }
            // Updated on every move, buttons up or down, so a new drag measures from the latest
            // position.
            _lastMouse = e.Location;
            if (_lastPicked != null && _Mode != "Select")
            {
                // Keeps the rubber-band end in the plane through the picked node that faces the
                // screen.
                MouseWcord = CV1.MScreenToWorld(e.X, e.Y, _lastPicked.Coordinates);
                glControl1.Invalidate();
            }
        }

        private void MExportMenu(FileDialog ADialog, Action<string> AExport)
        {
            // The dialog is disposed whether or not the user confirms; the export runs only on OK.
            using (ADialog)
            {
                if (ADialog.ShowDialog(this) == DialogResult.OK)
                    AExport(ADialog.FileName);
            }
        }

        public void MExportIFC(string path)
        {
            // MBeamInfo is called after the path is set.
            CIFC1.filepath = path;
            CIFC1.MBeamInfo();
        }

        /// <summary>
        /// Builds the runs along X, then along Z with the CIDs counting on, and the member rows,
        /// then writes them into the workbook at path.
        /// </summary>
        public void MExportExcel(string path)
        {
            // X runs are numbered from 1, and the returned next free CID starts the Z runs, so no
            // CID repeats. Four X runs take 1 to 4, and Z runs start at 5.
            int nextCID = CBXL1.MArrangeBeamX(this, 1);
            CBZL1.MArrangeBeamZ(this, nextCID);
            CFML1.MCollectMembers(this);
            CLZ1.CollectLZMembData();
            CLZ1.ExportListtoExcel(path);
        }
    }
}
