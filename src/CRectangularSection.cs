using COMPUTERGRAPHICS3D;
using OpenTK;
using OpenTK.Graphics.OpenGL;
using System;
using System.Linq;
using static System.Net.Mime.MediaTypeNames;

namespace COMPUTERGRAPHICS3D1
{
    /// <summary>
    /// Draws "S1" beams in view as translucent rectangular boxes along each member.
    /// </summary>
    public class CRectangularSection
    {
        public CMainframe _MF1 { get; set; }
        public void MInitialize(CMainframe AMF1)
        {
            _MF1 = AMF1;
        }
        public void MDrawRecSection()
        {
           
            // The previous capability states are saved so the finally block can restore only what
            // was changed here.
            GL.PushAttrib(AttribMask.AllAttribBits);
            bool lightingEnabled = GL.IsEnabled(EnableCap.Lighting);
            bool light0Enabled = GL.IsEnabled(EnableCap.Light0);
            bool colorMaterialEnabled = GL.IsEnabled(EnableCap.ColorMaterial);
            bool cullEnabled = GL.IsEnabled(EnableCap.CullFace);
            try
            {
                // Disable culling while drawing sections
                GL.Disable(EnableCap.CullFace);

                // Enable lighting and ensure light parameters are applied
                GL.Enable(EnableCap.Lighting);
                GL.Enable(EnableCap.Light0);
                GL.Enable(EnableCap.ColorMaterial);
                GL.ColorMaterial(MaterialFace.FrontAndBack, ColorMaterialParameter.AmbientAndDiffuse);

                // Light position, set each frame
                float[] lightPos = new float[] { 3.0f, 3.0f, 6.0f, 1.0f };
                GL.Light(LightName.Light0, LightParameter.Position, lightPos);

                // two-sided lighting
                GL.LightModel(LightModelParameter.LightModelTwoSide, 1);

                // Blend setup and disable depth writes
                GL.Enable(EnableCap.Blend);
                GL.BlendFunc(BlendingFactorSrc.SrcAlpha, BlendingFactorDest.OneMinusSrcAlpha);
                GL.DepthMask(false);


                foreach (var beam in _MF1.CBD1._Beams)
                {
                    if(beam.InViewB)
                    {
                        float beta = 0f;
                        // If BetaV does not parse, TryParse sets beta to zero, so the section is
                        // not rolled.
                        float.TryParse(beam.BetaV, out beta);

                        if (beam.ProfileType == "S1")
                            DrawRectangleAlongBeam(beam.Startcord, beam.Endcord, beam.Bf, beam.D, beta, beam.StartOffset, beam.EndOffset);
                    }

                }
            }
            finally
            {
                // restore what was changed
                if (!lightingEnabled) GL.Disable(EnableCap.Lighting);
                if (!light0Enabled) GL.Disable(EnableCap.Light0);
                if (!colorMaterialEnabled) GL.Disable(EnableCap.ColorMaterial);
                if (cullEnabled) GL.Enable(EnableCap.CullFace);

                // Depth writes and blending are reset to on and off here; the PopAttrib below then
                // brings back the state that was pushed at the start.
                GL.DepthMask(true);
                GL.Disable(EnableCap.Blend);
            }
            GL.PopAttrib();
        }
        private void DrawRectangleAlongBeam(Vector3 start, Vector3 end, float b, float d, float beta,
            Vector3 SOffset, Vector3 EOffset)
        {
            // The end offsets are applied before the length and centre are found, so the box spans
            // only the offset points.
            Vector3 adjustedStart = start + SOffset;
            Vector3 adjustedEnd = end + EOffset;
            Vector3 direction = adjustedEnd - adjustedStart;
            float length = direction.Length;
            // Beams shorter than 0.0001 are skipped because their direction cannot be normalized.
            if (length < 0.0001f) return;

            // Normalize direction vector
            Vector3 dirNormalized = Vector3.Normalize(direction);

            // Compute rotation from X-axis to direction
            Vector3 defaultLocal = new Vector3(1, 0, 0);
            Vector3 axis = Vector3.Cross(defaultLocal, dirNormalized);
            // Acos gives radians, which are changed to degrees for GL.Rotate.
            float angle = (float)Math.Acos(Vector3.Dot(defaultLocal, dirNormalized)) * (180f / (float)Math.PI);

            // Set up transformation
            Vector3 center = (adjustedStart + adjustedEnd) * 0.5f;

            GL.PushMatrix();
            GL.Translate(center);

            // When the cross product is near zero the beam lies along X and the rotation axis is
            // undefined, so it is handled separately.
            if (axis.LengthSquared > 1e-6f)
            {
                axis.Normalize();
                GL.Rotate(angle, axis.X, axis.Y, axis.Z);
            }
            else if (Vector3.Dot(defaultLocal, dirNormalized) < 0)
            {
                // If directions are exactly opposite, rotate 180 degrees around some perpendicular axis
                
                    GL.Rotate(180.0f, 1, 0, 0);  // Rotate around X axis

            }
            // Else, no rotation needed, directions are the same

            // Rotate by beta angle around the beam axis (+X)
            GL.Rotate(beta, 1.0f, 0.0f, 0.0f);
            float alpha = 0.6f;
            float[] ambient = { 0.6f, 0.1f, 0.6f, alpha };
            float[] diffuse = new float[] { 0.8f, 0.2f, 0.8f, alpha };
            float[] specular = { 0.5f, 0.5f, 0.5f, alpha };
            float shininess = 50.0f;

            GL.Material(MaterialFace.FrontAndBack, MaterialParameter.Ambient, ambient);
            GL.Material(MaterialFace.FrontAndBack, MaterialParameter.Diffuse, diffuse);
            GL.Material(MaterialFace.FrontAndBack, MaterialParameter.Specular, specular);
            GL.Material(MaterialFace.FrontAndBack, MaterialParameter.Shininess, shininess);

            // Draw a 3D rectangular prism (or thin slab) centered at origin
            // d = depth in mm (height, along Z after rotation)
            // bf = breadth in mm (width, along Y after rotation)
            // length = beam length (X axis, unscaled here since scaling already applied)
            DrawRectangle(length, d, b);

            

            GL.PopMatrix();
        }
        /// <summary>
        /// d and bf are divided by 1000, so a 300 by 150 section becomes a box 0.3 deep and 0.15
        /// wide.
        /// </summary>
        private void DrawRectangle(float length, float d, float bf)
        {
            // depth in m (Z axis)
            float depth = d / 1000.0f;

            // breadth in m (Y axis)
            float breadth = bf / 1000.0f;

            // X is already scaled -> just keep
            float hx = length * 0.5f;
            float hy = breadth * 0.5f;
            float hz = depth * 0.5f;
            // The polygon mode set here stays in effect after the box is drawn.
            if (_MF1._drawWireframe)
            {
                GL.PolygonMode(MaterialFace.FrontAndBack, PolygonMode.Line);
            }
            else
            {
                GL.PolygonMode(MaterialFace.FrontAndBack, PolygonMode.Fill);
            }
            MDrawBox(hx, hy, hz);

        }

        void MDrawBox(float hx,float hy,float hz)
        {
            
            GL.Begin(PrimitiveType.Quads);
            MDrawVertices(hx, hy, hz);
            GL.End();
        }
        void MDrawVertices(float hx, float hy, float hz)
        {
            //Front face
            GL.Normal3(0, 0, -1);
            GL.Vertex3(-hx, -hy, -hz);
            GL.Vertex3(hx, -hy, -hz);
            GL.Vertex3(hx, hy, -hz);
            GL.Vertex3(-hx, hy, -hz);
            //back face
            GL.Normal3(0, 0, 1);
            GL.Vertex3(-hx, -hy, hz);
            GL.Vertex3(hx, -hy, hz);
            GL.Vertex3(hx, hy, hz);
            GL.Vertex3(-hx, hy, hz);

            //Left
            GL.Normal3(0, 1, 0);
            GL.Vertex3(-hx, hy, -hz);
            GL.Vertex3(hx, hy, -hz);
            GL.Vertex3(hx, hy, hz);
            GL.Vertex3(-hx, hy, hz);

            //Right
            GL.Normal3(0, -1, 0);
            GL.Vertex3(-hx, -hy, -hz);
            GL.Vertex3(hx, -hy, -hz);
            GL.Vertex3(hx, -hy, hz);
            GL.Vertex3(-hx, -hy, hz);

            //top
            GL.Normal3(-1, 0, 0);
            GL.Vertex3(-hx, -hy, -hz);
            GL.Vertex3(-hx, hy, -hz);
            GL.Vertex3(-hx, hy, hz);
            GL.Vertex3(-hx, -hy, hz);


            //bottom
            GL.Normal3(1, 0, 0);
            GL.Vertex3(hx, -hy, -hz);
            GL.Vertex3(hx, hy, -hz);
            GL.Vertex3(hx, hy, hz);
            GL.Vertex3(hx, -hy, hz);
        }
    }
}
