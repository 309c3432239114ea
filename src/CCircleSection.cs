using System;
using System.Linq;
using OpenTK.Graphics.OpenGL;
using OpenTK;

namespace COMPUTERGRAPHICS3D1
{
   /// <summary>
   /// Draws every in-view beam whose ProfileType is "S2" as a translucent capped cylinder.
   /// </summary>
   public class CCircleSection
    {
        public COMPUTERGRAPHICS3D.CMainframe _MF1 { get; set; }

        public void MInitialize(COMPUTERGRAPHICS3D.CMainframe AMF1)
        {
            _MF1 = AMF1;
        }
        public void MDrawCircleSection()
        {
            // Prior enable state is saved so the finally block restores only what this method
            // changed.
            bool wasLightingEnabled = GL.IsEnabled(EnableCap.Lighting);
            bool wasLight0Enabled = GL.IsEnabled(EnableCap.Light0);
            bool wasColorMaterialEnabled = GL.IsEnabled(EnableCap.ColorMaterial);
            bool wasCullFaceEnabled = GL.IsEnabled(EnableCap.CullFace);

            try
            {
                // ✅ Ensure lighting works correctly for 3D objects
                GL.Disable(EnableCap.CullFace); // ✅ Disable face culling
                GL.Enable(EnableCap.Lighting);
                GL.Enable(EnableCap.Light0);
                GL.Enable(EnableCap.ColorMaterial);

                // ✅ Set lighting parameters
                GL.ColorMaterial(MaterialFace.FrontAndBack, ColorMaterialParameter.AmbientAndDiffuse);
                // Positional light (w = 1), transformed by the modelview matrix current at this
                // call.
                float[] lightPosition = { 3.0f, 3.0f, 6.0f, 1.0f };
                GL.Light(LightName.Light0, LightParameter.Position, lightPosition);
                GL.LightModel(LightModelParameter.LightModelLocalViewer, 1); // Better viewing angle

                // ✅ Enable Transparency
                GL.Enable(EnableCap.Blend);
                GL.BlendFunc(BlendingFactorSrc.SrcAlpha, BlendingFactorDest.OneMinusSrcAlpha);
                // Depth writes are off so overlapping translucent pipes stay visible through each
                // other.
                GL.DepthMask(false); // Prevent only transparent parts from hiding others

                foreach (var beam in _MF1.CBD1._Beams)
                {
                    if (beam.InViewB)  // Only process beams in view
                    {
                        if (beam.ProfileType == "S2")  //  Ensure only circular sections are drawn
                        {
                            // No beta rotation is passed, because a round section looks the same
                            // at any roll.
                            DrawCircleSectionAlongBeam(beam.Startcord, beam.Endcord, beam.D,beam.StartOffset,beam.EndOffset);
                        }
                    }
                }
            }
            finally
            {
                // ✅ Restore previous OpenGL state
                if (!wasLightingEnabled) GL.Disable(EnableCap.Lighting);
                if (!wasLight0Enabled) GL.Disable(EnableCap.Light0);
                if (!wasColorMaterialEnabled) GL.Disable(EnableCap.ColorMaterial);
                if (wasCullFaceEnabled) GL.Enable(EnableCap.CullFace);
                GL.DepthMask(true);
                GL.Disable(EnableCap.Blend);
            }
        }
        /// <summary>
        /// End offsets are added first. The cylinder is then centred on the offset midpoint and
        /// aligned from local +X onto the beam.
        /// </summary>
        public void DrawCircleSectionAlongBeam(Vector3 start,Vector3 end,float d, Vector3 SOffset,Vector3 EOffset)
        {
            Vector3 newStart = start + SOffset;
            Vector3 newEnd = end + EOffset;

            Vector3 directionvec = newEnd - newStart;
            float beamlength = directionvec.Length;

            // Near-zero length is skipped before Normalize, which needs a non-zero vector.
            if (beamlength < 0.0001f)
                return;

            directionvec.Normalize();

            Vector3 midpoint = (newStart + newEnd) * 0.5f;

            // Define the axis along which the cylinder will be drawn
            Vector3 defaultaxis = Vector3.UnitX; // Cylinder's default axis is X
            // The cross product is zero for beams along ±X, and the rotation is then skipped. A -X
            // beam still draws correctly because the cylinder is symmetric end to end.
            Vector3 rotationAxis = Vector3.Cross(defaultaxis, directionvec);
            // The dot product is clamped so rounding past ±1 cannot make Acos return NaN. The
            // result is in degrees for GL.Rotate.
            float angle = MathHelper.RadiansToDegrees((float)Math.Acos(MathHelper.Clamp(Vector3.Dot(defaultaxis, directionvec), -1f, 1f)));

            GL.PushMatrix();

            // Translate to the midpoint of the beam
            GL.Translate(midpoint);

            // Rotate to align the cylinder along the beam
            if (rotationAxis.LengthSquared > 0.000001f)
            {
                GL.Rotate(angle, rotationAxis);
            }

            // Material properties
            float alpha = 0.6f;
            float[] ambient = { 0.6f, 0.1f, 0.6f, alpha };
            float[] diffuse = { 0.8f, 0.2f, 0.8f, alpha };
            float[] specular = { 0.5f, 0.5f, 0.5f, alpha };
            float shininess = 50.0f;
            GL.Material(MaterialFace.FrontAndBack, MaterialParameter.Ambient, ambient);
            GL.Material(MaterialFace.FrontAndBack, MaterialParameter.Diffuse, diffuse);
            GL.Material(MaterialFace.FrontAndBack, MaterialParameter.Specular, specular);
            GL.Material(MaterialFace.FrontAndBack, MaterialParameter.Shininess, shininess);
            // Draw the circular section
            DrawCirSection(beamlength, d);

            GL.PopMatrix();
        }
        public void DrawCirSection(float length, float d)
        {
            // Diameter is divided by 1000 into world units. For example, d = 300 gives radius
            // 0.15.
            float d2 = d/1000;
            float halfLength = length * 0.5f;
            int slices = 36; // Define number of sides for the cylinder

            if (_MF1._drawWireframe)
            {
                // show only triangle edges
                GL.PolygonMode(MaterialFace.FrontAndBack, PolygonMode.Line);
            }
            else
            {
                // filled triangles
                GL.PolygonMode(MaterialFace.FrontAndBack, PolygonMode.Fill);
            }
            // Draw cylinder body
            float radius = d2*0.5f;
            MDrawCylinder(radius, halfLength, slices);
        }
        // Helper method to draw the Cylinder
        private void MDrawCylinder(float radius, float hx, int slices)
        {
            // With 36 slices each step is 2π/36, which is 10°.
            float sliceAngle = (2.0f * (float)Math.PI) / slices;

            // Draw the Pipe's sides
            GL.Begin(PrimitiveType.QuadStrip);
            // The loop runs to i == slices so the last pair repeats angle 2π and closes the strip.
            for (int i = 0; i <= slices; i++)
            {
                float angle = i * sliceAngle;
                float y = radius * (float)Math.Cos(angle);
                float z = radius * (float)Math.Sin(angle);

                // Compute normal explicitly
                Vector3 normal = Vector3.Normalize(new Vector3(0, y, z));
                GL.Normal3(normal);

                GL.Vertex3(-hx, y, z);
                GL.Vertex3(hx, y, z);
            }
            GL.End();

            // Draw the positive end cap
            GL.Begin(PrimitiveType.TriangleFan);
            GL.Normal3(1, 0, 0); // Normal for the positive end cap
            GL.Vertex3(hx, 0, 0);
            for (int i = 0; i <= slices; i++)
            {
                float angle = i * sliceAngle;
                double y = radius * Math.Cos(angle);
                double z = radius * Math.Sin(angle);
                GL.Vertex3( hx, y, z);
            }
            GL.End();

            // Draw the negative end cap
            GL.Begin(PrimitiveType.TriangleFan);
            GL.Normal3(-1, 0, 0); // Normal for the negative end cap
            GL.Vertex3(-hx, 0, 0);
            // The rim is walked in reverse so this fan winds opposite to the +X cap and faces -X.
            for (int i = slices; i >= 0; i--)
            {
                float angle = i * sliceAngle;
                double y = radius * Math.Cos(angle);
                double z = radius * Math.Sin(angle);
                GL.Vertex3(-hx, y, z);
            }
            GL.End();
        }
    }
}
