using System;
using System.Linq;
using OpenTK;
using OpenTK.Graphics.OpenGL;

namespace COMPUTERGRAPHICS3D
{
    /// <summary>
    /// The camera: an orthographic view of the nodes' bounding box, turned by RotX and RotY
    /// (degrees) and enlarged by Zoom. Screen coordinates are pixels with the origin top-left, as
    /// in mouse events.
    /// </summary>
    public class CView
    {
        public CMainframe _MF1 { get; set; }
        public float RotX { get; set; } = 30f;      // Tilt about the screen's X axis
        public float RotY { get; set; } = -30f;     // Turn about the vertical world Y axis
        public float Zoom { get; set; } = 1f;

        public void MInitialize(CMainframe AMF1)
        {
            _MF1 = AMF1;
        }

        private int Width => Math.Max(_MF1.glControl1.ClientSize.Width, 1);
        private int Height => Math.Max(_MF1.glControl1.ClientSize.Height, 1);

        /// <summary>
        /// Centre and largest extent (at least 1) of the nodes.
        /// </summary>
        private float MModelSize(out Vector3 centre)
        {
            var nodes = _MF1.CND1._Nodes;
            centre = Vector3.Zero;
            if (nodes.Count == 0) return 1f;
            Vector3 min = nodes[0].Coordinates, max = min;
            foreach (var node in nodes)
            {
                min = Vector3.ComponentMin(min, node.Coordinates);
                max = Vector3.ComponentMax(max, node.Coordinates);
            }
            centre = (min + max) * 0.5f;
            return Math.Max(1f, (max - min).Length);
        }

        public Matrix4 MModelView()
        {
            MModelSize(out Vector3 centre);
            return Matrix4.CreateTranslation(-centre)
                * Matrix4.CreateRotationY(MathHelper.DegreesToRadians(RotY))
                * Matrix4.CreateRotationX(MathHelper.DegreesToRadians(RotX));
        }

        public Matrix4 MProjection()
        {
            float size = MModelSize(out Vector3 centre);
            // The model's extent fills about two thirds of the shorter side at Zoom 1.
            float perPixel = 1.5f * size / (Math.Min(Width, Height) * Zoom);
            return Matrix4.CreateOrthographic(Width * perPixel, Height * perPixel, -10f * size, 10f * size);
        }

        /// <summary>
        /// Loads the viewport and both matrices into the current GL context.
        /// </summary>
        public void MApply()
        {
            GL.Viewport(0, 0, Width, Height);
            Matrix4 projection = MProjection();
            Matrix4 modelview = MModelView();
            GL.MatrixMode(MatrixMode.Projection);
            GL.LoadMatrix(ref projection);
            GL.MatrixMode(MatrixMode.Modelview);
            GL.LoadMatrix(ref modelview);
        }

        /// <summary>
        /// Fills every node's Scoords: X and Y in pixels, Z the depth in normalised device units.
        /// </summary>
        public void MCalculateScreenCo()
        {
            Matrix4 transform = MModelView() * MProjection();
            foreach (var node in _MF1.CND1._Nodes)
            {
                Vector4 clip = Vector4.Transform(new Vector4(node.Coordinates, 1f), transform);
                node.Scoords = new Vector3((clip.X / clip.W + 1f) * 0.5f * Width,
                    (1f - clip.Y / clip.W) * 0.5f * Height, clip.Z / clip.W);
            }
        }

        /// <summary>
        /// The world point under screen pixel (x, y) in the screen-parallel plane through
        /// APlanePoint.
        /// </summary>
        public Vector3 MScreenToWorld(float x, float y, Vector3 APlanePoint)
        {
            Matrix4 transform = MModelView() * MProjection();
            Vector4 clip = Vector4.Transform(new Vector4(APlanePoint, 1f), transform);
            Vector4 ndc = new Vector4(2f * x / Width - 1f, 1f - 2f * y / Height, clip.Z / clip.W, 1f);
            Vector4 world = Vector4.Transform(ndc, transform.Inverted());
            return world.Xyz / world.W;
        }

        public void MRotate(float dx, float dy)
        {
            RotY += dx * 0.5f;
            RotX += dy * 0.5f;
        }

        public void MZoom(int delta)
        {
            Zoom *= delta > 0 ? 1.2f : 1f / 1.2f;
        }
    }
}
