/*
 * Adds section profiles through the table, assigns them to a one-beam frame, and checks the model,
 * the grid and the rendered image. Rendering sets the view rotation, draws, and reads the GL frame
 * buffer back. The channel test compares pixel heights seen from the front and from above with the
 * projected length of one metre.
 */
using System.Linq;
using OpenTK;
using OpenTK.Graphics.OpenGL;
using COMPUTERGRAPHICS3D1;
using Xunit;

namespace COMPUTERGRAPHICS3D.Tests
{
    public class ProfileTests
    {
        /// <summary>
        /// A beam B1 from (0,0,0) to (1,0,0), selected, with the profile assigned at beta 0.
        /// </summary>
        private static CTestWindow MBeamWithProfile(string type, params string[] values)
        {
            // The beam runs from N1 (0,0,0) to N2 (1,0,0), so mid-span is at x 0.5 and the beam
            // spans one metre on screen.
            var w = new CTestWindow();
            w.MAddNodes(0, 0, 0, 1, 0, 0);
            w.MAddBeam("N1", "N2");
            w.MAddProfile(type, "SEC", values);
            w.MAssign("B1", 1);
            return w;
        }

        /// <summary>
        /// Renders the view from (rotX, rotY) and gives the RGB pixels, top row first.
        /// </summary>
        private static byte[,,] MRender(CTestWindow w, float rotX, float rotY)
        {
            w.MF.CV1.RotX = rotX;
            w.MF.CV1.RotY = rotY;
            var size = w.MF.glControl1.ClientSize;
            // GL calls need the control's context to be current.
            w.MF.glControl1.MakeCurrent();
            w.MF.MRender();
            var rows = new byte[size.Height, size.Width, 3];
            // ReadPixels fills from the bottom row up, so the loop below flips the rows to put the
            // top row first, matching the screen Y from MScreen.
            GL.ReadPixels(0, 0, size.Width, size.Height, PixelFormat.Rgb, PixelType.UnsignedByte, rows);
            var pixels = new byte[size.Height, size.Width, 3];
            for (int y = 0; y < size.Height; y++)
                for (int x = 0; x < size.Width; x++)
                    for (int c = 0; c < 3; c++)
                        pixels[y, x, c] = rows[size.Height - 1 - y, x, c];
            return pixels;
        }

        /// <summary>
        /// A section pixel has red and blue both above 40 and green under half its red.
        /// </summary>
        private static bool MIsSection(byte[,,] pixels, int x, int y) =>
            pixels[y, x, 0] > 40 && pixels[y, x, 2] > 40 && pixels[y, x, 1] < pixels[y, x, 0] / 2;

        [Fact]
        public void ProfileAddedInTheTableLandsInTheListAndTheGrid()
        {
            using (var w = new CTestWindow())
            {
                w.MAddProfile("S5", "ISMB300", "300", "140", "12.4", "7.5", "58.7", "0");
                // The PIPE values leave the middle boxes at 0 and set the last box.
                w.MAddProfile("S2", "PIPE", "100", "0", "0", "0", "0", "5");

                var profiles = w.MF.CPR1._ProfileList;
                Assert.Equal(new[] { 1, 2 }, profiles.Select(p => p.RefNo));
                Assert.Equal(300f, profiles[0].D);
                Assert.Equal(12.4f, profiles[0].Tf);
                var grid = w.MF.F105._F118.dataGridView1;
                Assert.Equal(2, grid.Rows.Count);
                Assert.Equal(2, grid.Rows[1].Cells["REFID"].Value);
                Assert.Equal("PIPE", grid.Rows[1].Cells["SECTION"].Value);

                // "2OO" uses letters, not digits, so parsing fails, a message opens, and neither
                // the list nor the grid grows.
                Assert.NotNull(CTestWindow.MWithModal(() => w.MAddProfile("S1", "BAD", "2OO")));
                Assert.Equal(2, profiles.Count);
                Assert.Equal(2, grid.Rows.Count);
            }
        }

        [Fact]
        public void AssignedISectionIsDrawnWhereTheBeamIs()
        {
            using (var w = MBeamWithProfile("S5", "300", "150", "10", "8"))
            {
                var beam = w.MF.CBD1._Beams[0];
                Assert.Equal(("S5", "SEC", 300f, 150f, 10f, 8f, "0"), (beam.ProfileType, beam.SectionName, beam.D, beam.Bf, beam.Tf, beam.Tw, beam.BetaV));

                var pixels = MRender(w, 0, 0);
                // The test expects the drawn depth of 300 to cover y 0.1 at mid-span but not y
                // 0.3, where only the black background shows.
                Vector3 inside = w.MScreen(new Vector3(0.5f, 0.1f, 0));
                Vector3 outside = w.MScreen(new Vector3(0.5f, 0.3f, 0));
                Assert.True(MIsSection(pixels, (int)inside.X, (int)inside.Y));
                Assert.Equal(new byte[] { 0, 0, 0 }, Enumerable.Range(0, 3).Select(c => pixels[(int)outside.Y, (int)outside.X, c]));
            }
        }

        [Fact]
        public void RectangularSectionLeavesNoGLError()
        {
            using (var w = MBeamWithProfile("S1", "100", "200"))
            {
                w.MF.glControl1.MakeCurrent();
                // Errors left over from earlier GL calls are drained, so the last check sees only
                // errors raised by the render.
                while (GL.GetError() != ErrorCode.NoError) { }
                var pixels = MRender(w, 0, 0);
                Vector3 inside = w.MScreen(new Vector3(0.5f, 0.03f, 0));
                Assert.True(MIsSection(pixels, (int)inside.X, (int)inside.Y));
                Assert.Equal(ErrorCode.NoError, GL.GetError());
            }
        }

        [Fact]
        public void ChannelSeenFromTheFrontIsAsTallAsItsDepth()
        {
            using (var w = MBeamWithProfile("S4", "200", "50", "8", "5"))
            {
                int MExtent(byte[,,] pixels)
                {
                    // Counts section pixels in the screen column through the beam's mid-span.
                    int x = (int)w.MScreen(new Vector3(0.5f, 0, 0)).X;
                    return Enumerable.Range(0, pixels.GetLength(0)).Count(y => MIsSection(pixels, x, y));
                }
                int front = MExtent(MRender(w, 0, 0));
                // Measured while the view is still at rotation (0, 0), before the next render
                // turns it.
                float pixelsPerMetre = w.MScreen(new Vector3(1, 0, 0)).X - w.MScreen(Vector3.Zero).X;
                int top = MExtent(MRender(w, 90, 0));

                // With D 200 and Bf 50, the test expects 0.2 m seen from the front and 0.05 m seen
                // from above. For example, at 400 pixels per metre the front extent must be 76 to
                // 84 pixels.
                Assert.InRange(front, 0.19f * pixelsPerMetre, 0.21f * pixelsPerMetre);
                Assert.InRange(top, 0.05f * pixelsPerMetre, 0.06f * pixelsPerMetre);
            }
        }
    }
}
