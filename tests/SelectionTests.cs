/*
 * Builds a frame of four nodes: N1 (0,0,0), N2 (1,0,0), N3 (2,0,0) and a loose N4 (6,4,3). B1
 * joins N1 to N2 and B2 joins N2 to N3. The tests drive the selection form, a rectangle drag on
 * the view, the selected-only view and node copying. Selection by name goes through a text box and
 * a button, and each test checks that the node flags, the selection lists and the form list boxes
 * agree after each step.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using OpenTK;
using Xunit;

namespace COMPUTERGRAPHICS3D.Tests
{
    public class SelectionTests
    {
        private static CTestWindow MFrame()
        {
            var w = new CTestWindow();
            w.MAddNodes(0, 0, 0, 1, 0, 0, 2, 0, 0, 6, 4, 3);
            w.MAddBeam("N1", "N2");
            w.MAddBeam("N2", "N3");
            return w;
        }

        private static void MSelectNodes(CTestWindow w, string names, Button button)
        {
            w.MF.F111.textBoxNodes.Text = names;
            button.PerformClick();
        }

        [Fact]
        public void SelectedNodeIsDeletedWithTheBeamsAtIt()
        {
            using (var w = MFrame())
            {
                MSelectNodes(w, "N2", w.MF.F111.buttonSelect);
                Assert.Equal(new object[] { "N2" }, w.MF.F111.listBoxSelectedNodes.Items.Cast<object>());

                // N2 is an end of both beams, so deleting it removes B1 and B2.
                w.MF.F111.buttonDeleteNodes.PerformClick();

                Assert.Equal(new[] { "N1", "N3", "N4" }, w.MF.CND1._Nodes.Select(n => n.Nodename));
                Assert.Empty(w.MF.CBD1._Beams);
                Assert.Empty(w.MF.F111.listBoxSelectedNodes.Items);
                Assert.Equal(3, w.MF.F104.listBoxNodes.Items.Count);
            }
        }

        [Fact]
        public void DeletedBeamTakesTheEndNodesThatNoOtherBeamUses()
        {
            using (var w = MFrame())
            {
                // B9 does not exist and is passed over, so only B1 is selected.
                w.MF.F111.textBoxBeams.Text = "B1, B9";
                w.MF.F111.buttonSelectBeams.PerformClick();
                Assert.Equal(new[] { "B1" }, w.MF.CBD1.CBS1._Selectedbeams);

                w.MF.F111.buttonDeleteBeams.PerformClick();

                Assert.Equal(new[] { "B2" }, w.MF.CBD1._Beams.Select(b => b.Beamname));
                // N1 goes with B1 because no other beam uses it. N2 stays because B2 still ends
                // there, and the loose N4 stays because only the deleted beam's ends are looked
                // at.
                Assert.Equal(new[] { "N2", "N3", "N4" }, w.MF.CND1._Nodes.Select(n => n.Nodename));
                Assert.Single(w.MF.F106.listBoxBeams.Items);
            }
        }

        [Fact]
        public void DeleteWithNothingSelectedGivesAMessageAndRemovesNothing()
        {
            using (var w = MFrame())
            {
                // Each delete with an empty selection opens a message, which MWithModal closes.
                Assert.NotNull(CTestWindow.MWithModal(() => w.MF.F111.buttonDeleteNodes.PerformClick()));
                Assert.NotNull(CTestWindow.MWithModal(() => w.MF.F111.buttonDeleteBeams.PerformClick()));
                Assert.Equal(4, w.MF.CND1._Nodes.Count);
                Assert.Equal(2, w.MF.CBD1._Beams.Count);
            }
        }

        [Fact]
        public void SelectUnselectAndAllKeepTheFlagsAndTheListTogether()
        {
            using (var w = MFrame())
            {
                var F111 = w.MF.F111;
                Func<string[]> flagged = () => w.MF.CND1._Nodes.Where(n => n.Selectionsts).Select(n => n.Nodename).ToArray();

                // Names may have spaces after the commas, and the unknown N7 is skipped.
                MSelectNodes(w, "N1, N2,N7", F111.buttonSelect);
                MSelectNodes(w, "N1", F111.buttonUnselect);
                Assert.Equal(new[] { "N2" }, flagged());
                Assert.Equal(new[] { "N2" }, w.MF.CND1.CNS1._Selectednodes);
                Assert.Equal("No", w.MF.CND1.CNS1.Isnodeselect);

                F111.buttonSelectAll.PerformClick();
                Assert.Equal(new[] { "N1", "N2", "N3", "N4" }, flagged());
                // The list holds the same names in the same order as the flags.
                Assert.Equal(flagged(), w.MF.CND1.CNS1._Selectednodes);

                F111.buttonUnselectAll.PerformClick();
                Assert.Empty(flagged());
                Assert.Empty(w.MF.CND1.CNS1._Selectednodes);
                Assert.Empty(F111.listBoxSelectedNodes.Items);
            }
        }

        [Fact]
        public void RectanglePickSelectsExactlyTheNodesInsideIt()
        {
            using (var w = MFrame())
            {
                w.MF.CV1.MCalculateScreenCo();
                Vector3 a = w.Node("N1").Scoords, b = w.Node("N2").Scoords;
                // The press is at the lower right of N1 and N2 and the release at the upper left,
                // each 3 pixels past the nodes. A drag made backwards still spans both nodes,
                // while N3 at x 2 and N4 fall outside.
                var press = new MouseEventArgs(MouseButtons.Left, 1, (int)Math.Max(a.X, b.X) + 3, (int)Math.Max(a.Y, b.Y) + 3, 0);
                var release = new MouseEventArgs(MouseButtons.Left, 1, (int)Math.Min(a.X, b.X) - 3, (int)Math.Min(a.Y, b.Y) - 3, 0);
                w.MF.glControl1_MouseDown(null, press);
                w.MF.glControl1_MouseUp(null, release);

                Assert.Equal(new[] { "N1", "N2" }, w.MF.CND1.CNS1._Selectednodes);
                Assert.Equal(new[] { true, true, false, false }, w.MF.CND1._Nodes.Select(n => n.Selectionsts));
                Assert.Equal(2, w.MF.F111.listBoxSelectedNodes.Items.Count);
            }
        }

        [Fact]
        public void SelectedOnlyViewKeepsSelectedBeamsTheirNodesAndSelectedNodes()
        {
            using (var w = MFrame())
            {
                w.MF.F111.textBoxBeams.Text = "B2";
                w.MF.F111.buttonSelectBeams.PerformClick();
                MSelectNodes(w, "N4", w.MF.F111.buttonSelect);

                // With B2 and N4 selected, the view keeps B2, its ends N2 and N3, and N4. It hides
                // B1 and N1.
                w.MF.MSetViewSelected(true);
                Assert.Equal(new[] { false, true }, w.MF.CBD1._Beams.Select(b => b.InViewB));
                Assert.Equal(new[] { false, true, true, true }, w.MF.CND1._Nodes.Select(n => n.InViewN));
                w.MF.CV1.MCalculateScreenCo();
                // Picking at the point where the hidden N1 would be drawn finds no node. Screen
                // coordinates are refreshed first.
                Assert.Null(w.MF.MPickNode((int)w.Node("N1").Scoords.X, (int)w.Node("N1").Scoords.Y));

                w.MF.MSetViewSelected(false);
                Assert.All(w.MF.CBD1._Beams, b => Assert.True(b.InViewB));
                Assert.All(w.MF.CND1._Nodes, n => Assert.True(n.InViewN));
            }
        }

        [Fact]
        public void CopyAddsNumberedNodesAtEachMultipleOfTheOffset()
        {
            using (var w = MFrame())
            {
                var F104 = w.MF.F104;
                F104.textBoxCopyNames.Text = "N1,N2";
                F104.textBoxDX.Text = "1";
                F104.textBoxCopies.Text = "3";
                // Each named node gets copies at 1, 2 and 3 times dX, with all copies of N1 before
                // those of N2. N5 to N7 land at X 1, 2 and 3, and N8 to N10 at X 2, 3 and 4.
                F104.buttonCopyByName.PerformClick();

                var added = w.MF.CND1._Nodes.Skip(4).ToList();
                Assert.Equal(new[] { "N5", "N6", "N7", "N8", "N9", "N10" }, added.Select(n => n.Nodename));
                Assert.Equal(new[] { 1f, 2f, 3f, 2f, 3f, 4f }, added.Select(n => n.Coordinates.X));
                Assert.Equal(10, F104.listBoxNodes.Items.Count);

                MSelectNodes(w, "N4", w.MF.F111.buttonSelect);
                F104.textBoxCopies.Text = "1";
                // N4 at (6,4,3), moved once by dX 1, gives (7,4,3).
                F104.buttonCopySelected.PerformClick();
                Assert.Equal(new Vector3(7, 4, 3), w.MF.CND1._Nodes.Last().Coordinates);

                F104.textBoxDX.Text = "x";
                // "x" is not a number, so a message opens and the count stays at 10 + 1 = 11.
                Assert.NotNull(CTestWindow.MWithModal(() => F104.buttonCopyByName.PerformClick()));
                Assert.Equal(11, w.MF.CND1._Nodes.Count);
            }
        }
    }
}
