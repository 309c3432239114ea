using System;
using System.Linq;
using System.Windows.Forms;
using OpenTK;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace COMPUTERGRAPHICS3D.Tests
{
    /// <summary>
    /// The main window as the program starts it, shown, with steps that act as a user would.
    /// </summary>
    public sealed class CTestWindow : IDisposable
    {
        public CMainframe MF = new CMainframe();

        public CTestWindow()
        {
            MF.Show();
            // The forms are opened as from the menus, so that their buttons can be clicked.
            foreach (Form form in new Form[] { MF.F104, MF.F106, MF.F111, MF.F105._F118, MF.F105._F124, MF.F125 })
                form.Show();
            Application.DoEvents();
        }

        public void Dispose()
        {
            MF.Close();
            MF.Dispose();
        }

        public void MAddNode(string x, string y, string z)
        {
            MF.F104.textBoxX.Text = x;
            MF.F104.textBoxY.Text = y;
            MF.F104.textBoxZ.Text = z;
            MF.F104.buttonAdd.PerformClick();
        }

        public void MAddNodes(params float[] xyz)
        {
            for (int i = 0; i < xyz.Length; i += 3)
                MAddNode(xyz[i].ToString(), xyz[i + 1].ToString(), xyz[i + 2].ToString());
        }

        public void MAddBeam(string start, string end)
        {
            MF.F106.textBoxStart.Text = start;
            MF.F106.textBoxEnd.Text = end;
            MF.F106.buttonAdd.PerformClick();
        }

        public void MAddProfile(string type, string name, params string[] values)
        {
            var F118 = MF.F105._F118;
            F118.comboType.Text = type;
            F118.textBoxSection.Text = name;
            var boxes = new[] { F118.textBoxD, F118.textBoxBf, F118.textBoxTf, F118.textBoxTw, F118.textBoxA, F118.textBoxT };
            for (int i = 0; i < values.Length; i++)
                boxes[i].Text = values[i];
            F118.buttonAdd.PerformClick();
        }

        /// <summary>
        /// Selects only the named beams and assigns them the profile of grid row number row.
        /// </summary>
        public void MAssign(string beams, int row)
        {
            MF.F111.buttonClearBeams.PerformClick();
            MF.F111.textBoxBeams.Text = beams;
            MF.F111.buttonSelectBeams.PerformClick();
            var grid = MF.F105._F118.dataGridView1;
            grid.CurrentCell = grid.Rows[row - 1].Cells[0];
            MF.F105._F118.buttonAssign.PerformClick();
        }

        /// <summary>
        /// Screen point of a world point in the current view, with its depth as Z.
        /// </summary>
        public Vector3 MScreen(Vector3 point)
        {
            var size = MF.glControl1.ClientSize;
            Vector4 clip = Vector4.Transform(new Vector4(point, 1), MF.CV1.MModelView() * MF.CV1.MProjection());
            return new Vector3((clip.X / clip.W + 1) * 0.5f * size.Width, (1 - clip.Y / clip.W) * 0.5f * size.Height, clip.Z / clip.W);
        }

        public CNodeData Node(string name) => MF.CND1._Nodes.Single(n => n.Nodename == name);

        /// <summary>
        /// A left click on the view at the node's screen point, or offset from it.
        /// </summary>
        public void MClick(CNodeData node, int dx = 0)
        {
            MF.CV1.MCalculateScreenCo();
            var e = new MouseEventArgs(MouseButtons.Left, 1, (int)Math.Round(node.Scoords.X) + dx, (int)Math.Round(node.Scoords.Y), 0);
            MF.glControl1_MouseDown(null, e);
            MF.glControl1_MouseUp(null, e);
        }

        /// <summary>
        /// Runs AAction; the modal window it opens is handed to AOnModal and closed. Returns that
        /// window, or null when none opened.
        /// </summary>
        public static Form MWithModal(Action AAction, Action<Form> AOnModal = null)
        {
            Form modal = null;
            using (var timer = new Timer { Interval = 50 })
            {
                timer.Tick += (s, e) =>
                {
                    modal = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Modal);
                    if (modal == null) return;
                    timer.Stop();
                    AOnModal?.Invoke(modal);
                    modal.Close();
                };
                timer.Start();
                AAction();
                timer.Stop();
            }
            return modal;
        }
    }
}
