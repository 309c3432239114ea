/*
 * Drives dimension mode with simulated clicks on the view. A click that misses opens nothing. The
 * first click on a node selects it and fixes the depth at which the mouse is tracked. The second
 * node click opens the distance dialog and clears the selection.
 */
using System.Windows.Forms;
using OpenTK;
using COMPUTERGRAPHICS3D1;
using Xunit;

namespace COMPUTERGRAPHICS3D.Tests
{
    public class DimensionTests
    {
        [Fact]
        public void TwoNodeClicksShowTheirDistanceAndAClickAwayDoesNothing()
        {
            using (var w = new CTestWindow())
            {
                w.MAddNodes(0, 0, 0, 3, 4, 0);
                w.MF.MSetMode("Dimension");

                // A click 30 pixels right of N1 must hit no node, so no modal window opens and N1
                // stays unselected.
                Assert.Null(CTestWindow.MWithModal(() => w.MClick(w.Node("N1"), 30)));
                Assert.False(w.Node("N1").Selectionsts);

                w.MClick(w.Node("N1"));
                Assert.True(w.Node("N1").Selectionsts);
                w.MF.glControl1_MouseMove(null, new MouseEventArgs(MouseButtons.None, 0, 100, 80, 0));
                // Projecting the tracked world point back must give the mouse pixel at N1's depth.
                Vector3 mouse = w.MScreen(w.MF.MouseWcord);
                Assert.Equal(100f, mouse.X, 3);
                Assert.Equal(80f, mouse.Y, 3);
                Assert.Equal(w.MScreen(w.Node("N1").Coordinates).Z, mouse.Z, 4);

                string[] labels = null;
                var dialog = CTestWindow.MWithModal(() => w.MClick(w.Node("N2")), f =>
                {
                    var F120 = (Form120)f;
                    labels = new[] { F120.labelFirst.Text, F120.labelLast.Text, F120.labelLength.Text };
                });

                Assert.IsType<Form120>(dialog);
                // N1 to N2 is √(3² + 4²) = 5.
                Assert.Equal(new[] { "N1  (0, 0, 0)", "N2  (3, 4, 0)", "Length  5" }, labels);
                Assert.False(w.Node("N1").Selectionsts);
            }
        }
    }
}
