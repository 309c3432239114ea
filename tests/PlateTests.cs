/*
 * Tests plate building in two ways: the triangulator alone on a concave loop, and plate mode,
 * where clicking nodes in order and then the first node again closes a loop into a plate. The
 * plate form is then driven by name to select, offset, thicken and delete one plate. The other
 * plate keeps its values throughout.
 */
using System.Collections.Generic;
using System.Linq;
using OpenTK;
using COMPUTERGRAPHICS3D1.Plate;
using Xunit;

namespace COMPUTERGRAPHICS3D.Tests
{
    public class PlateTests
    {
        /// <summary>
        /// Two squares side by side, N1..N4 and N2, N5, N6, N3, in plate mode.
        /// </summary>
        private static CTestWindow MFrame()
        {
            var w = new CTestWindow();
            // N1 (0,0,0), N2 (2,0,0), N3 (2,0,2), N4 (0,0,2), N5 (4,0,0) and N6 (4,0,2), all at Y
            // 0.
            w.MAddNodes(0, 0, 0, 2, 0, 0, 2, 0, 2, 0, 0, 2, 4, 0, 0, 4, 0, 2);
            w.MF.MSetMode("Plate");
            return w;
        }

        private static void MClickLoop(CTestWindow w, params string[] names)
        {
            foreach (string name in names)
                w.MClick(w.Node(name));
        }

        [Fact]
        public void ConcaveLoopInATiltedPlaneGivesTrianglesThatFillIt()
        {
            // An L of area 3 in the plane spanned by (1,0,0) and (0,0.6,0.8).
            var corners = new[] { (0, 0), (2, 0), (2, 1), (1, 1), (1, 2), (0, 2) };
            // (0, 0.6, 0.8) has length 1, so areas in the tilted plane equal areas in the corners'
            // grid.
            List<Vector3> loop = corners.Select(c => new Vector3(c.Item1, 0.6f * c.Item2, 0.8f * c.Item2)).ToList();

            List<int> triangles = CPlaneTriangulator.Triangulate(loop);

            // Six corners give 6 − 2 = 4 triangles, or 12 indices.
            Assert.Equal(12, triangles.Count);
            float area = 0;
            for (int i = 0; i < triangles.Count; i += 3)
            {
                Vector3 a = loop[triangles[i]], b = loop[triangles[i + 1]], c = loop[triangles[i + 2]];
                area += Vector3.Cross(b - a, c - a).Length / 2;
                Vector3 centroid = (a + b + c) / 3;
                // X is u and Z is 0.8 v, so the centroid's (u, v) is recovered. The test u < 1 or
                // v < 1 keeps the centroid out of the missing square from (1,1) to (2,2).
                float u = centroid.X, v = centroid.Z / 0.8f;
                Assert.True(u > 0 && v > 0 && u < 2 && v < 2 && (u < 1 || v < 1), $"triangle {i / 3} lies outside the L");
            }
            Assert.Equal(3f, area, 3);
        }

        [Fact]
        public void ClickingNodesAndTheFirstAgainMakesAPlate()
        {
            using (var w = MFrame())
            {
                // A loop of only two nodes closes without making a plate.
                MClickLoop(w, "N1", "N2", "N1");
                Assert.Empty(w.MF.CPLD1.Plates);

                MClickLoop(w, "N1", "N2", "N3", "N4", "N1");

                var plate = Assert.Single(w.MF.CPLD1.Plates);
                Assert.Equal("P1", plate.PlateNo);
                Assert.Equal(new[] { "N1", "N2", "N3", "N4" }, plate.Nodes.Select(n => n.Nodename));
                // Four corners give two triangles, or six indices.
                Assert.Equal(6, plate.Triangles.Count);
                Assert.Equal(new object[] { "P1" }, w.MF.F105._F124.comboPlate.Items.Cast<object>());
                Assert.Single(w.MF.F125.listBoxPlates.Items);
            }
        }

        [Fact]
        public void PlateFormActsOnTheNamedPlateOnly()
        {
            using (var w = MFrame())
            {
                // Two loops sharing the edge N2-N3 make P1 and then P2.
                MClickLoop(w, "N1", "N2", "N3", "N4", "N1", "N2", "N5", "N6", "N3", "N2");
                var F124 = w.MF.F105._F124;
                var plates = w.MF.CPLD1.Plates;
                F124.comboPlate.SelectedItem = "P2";

                F124.buttonSelect.PerformClick();
                F124.comboOffset.Text = "T/2";
                F124.buttonAssignOffset.PerformClick();
                F124.textBoxThickness.Text = "0.02";
                F124.buttonAssignThickness.PerformClick();

                Assert.Equal(new[] { false, true }, plates.Select(p => p.IsSelected));
                // P1 keeps −0.5 while P2 takes 0.5 from "T/2".
                Assert.Equal(new[] { -0.5f, 0.5f }, plates.Select(p => p.OffsetFactor));
                // P1 keeps 0.005. The single grid row, of type S6, shows the new thickness as D.
                Assert.Equal(new[] { 0.005f, 0.02f }, plates.Select(p => p.Thickness));
                var row = w.MF.F105._F118.dataGridView1.Rows.Cast<System.Windows.Forms.DataGridViewRow>().Single();
                Assert.Equal("S6", row.Cells["PROFILETYPE"].Value);
                Assert.Equal(0.02f, row.Cells["D"].Value);

                F124.comboOffset.Text = "up";
                // "up" is not an offset the form accepts, so a message opens and P2 keeps 0.5.
                Assert.NotNull(CTestWindow.MWithModal(() => F124.buttonAssignOffset.PerformClick()));
                Assert.Equal(0.5f, plates[1].OffsetFactor);

                F124.buttonDelete.PerformClick();
                Assert.Equal(new[] { "P1" }, plates.Select(p => p.PlateNo));
                Assert.Equal(new object[] { "P1" }, F124.comboPlate.Items.Cast<object>());
                Assert.Single(w.MF.F125.listBoxPlates.Items);
            }
        }
    }
}
