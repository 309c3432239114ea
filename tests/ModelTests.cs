/*
 * Adds nodes and beams through the forms and checks the model lists, the form list boxes and the
 * computed screen coordinates. It then checks that bad input shows a message and leaves the model
 * unchanged.
 */
using System.Linq;
using OpenTK;
using Xunit;

namespace COMPUTERGRAPHICS3D.Tests
{
    public class ModelTests
    {
        [Fact]
        public void NodesAndBeamsFromTheFormsAreInTheModelAndInTheView()
        {
            using (var w = new CTestWindow())
            {
                w.MAddNodes(0, 0, 0, 5, 0, 0, 5, 4, 2);
                w.MAddBeam("N1", "N2");
                w.MAddBeam("N2", "N3");

                Assert.Equal(new[] { "N1", "N2", "N3" }, w.MF.CND1._Nodes.Select(n => n.Nodename));
                Assert.Equal(new Vector3(5, 4, 2), w.Node("N3").Coordinates);
                Assert.Equal(3, w.MF.F104.listBoxNodes.Items.Count);
                Assert.Equal(new[] { "B1", "B2" }, w.MF.CBD1._Beams.Select(b => b.Beamname));
                // B2 starts at N2, which is (5, 0, 0).
                Assert.Equal(new Vector3(5, 0, 0), w.MF.CBD1._Beams[1].Startcord);
                Assert.Equal(2, w.MF.F106.listBoxBeams.Items.Count);

                // Screen coordinates are computed on request, so they are refreshed before being
                // read.
                w.MF.CV1.MCalculateScreenCo();
                var size = w.MF.glControl1.ClientSize;
                Assert.All(w.MF.CND1._Nodes, n => Assert.InRange(n.Scoords.X, 0, size.Width));
                Assert.All(w.MF.CND1._Nodes, n => Assert.InRange(n.Scoords.Y, 0, size.Height));
            }
        }

        [Fact]
        public void BadNodeTextOrUnknownNodeNameGivesAMessageAndAddsNothing()
        {
            using (var w = new CTestWindow())
            {
                w.MAddNodes(0, 0, 0);
                // "two" is not a number, so a modal message opens and only the first node stays.
                Assert.NotNull(CTestWindow.MWithModal(() => w.MAddNode("1", "two", "3")));
                Assert.Single(w.MF.CND1._Nodes);

                // N7 does not exist, so the beam is refused with a message.
                Assert.NotNull(CTestWindow.MWithModal(() => w.MAddBeam("N1", "N7")));
                Assert.Empty(w.MF.CBD1._Beams);
            }
        }
    }
}
