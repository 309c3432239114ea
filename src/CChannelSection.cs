/*
 * Draws each beam that is in view and has ProfileType "S4" as a translucent channel shape built
 * from three boxes: a web and two flanges. MDrawCSection sets up lighting and blending, then walks
 * the beam list in CBD1 on the main frame. For each matching beam, MDrawCSectionAlongBeam moves
 * and rotates the modelview matrix from local +X onto the offset beam axis. The private
 * MDrawCSection then places the three boxes, which are drawn as quads by MDrawBox and
 * MDrawVertices. The frame must be supplied through MInitialize before any drawing, because both
 * drawing paths read from it.
 */
using System;
using System.Linq;
using OpenTK.Graphics.OpenGL;
using OpenTK;

namespace COMPUTERGRAPHICS3D1
{
    public class CChannelSection
    {
        public COMPUTERGRAPHICS3D.CMainframe _MF1 { get; set; }

        public void MInitialize(COMPUTERGRAPHICS3D.CMainframe AMF1)
        {
            _MF1 = AMF1;
        }

        public void MDrawCSection()
        {
            // Records these four capabilities so the finally block can put them back, even if
            // drawing throws.
            bool wasLightingEnabled = GL.IsEnabled(EnableCap.Lighting);
            bool wasLight0Enabled = GL.IsEnabled(EnableCap.Light0);
            bool wasColorMaterialEnabled = GL.IsEnabled(EnableCap.ColorMaterial);
            bool wasCullFaceEnabled = GL.IsEnabled(EnableCap.CullFace);
            try
            {
                GL.Disable(EnableCap.CullFace); // ✅ Disable face culling
                GL.Enable(EnableCap.Lighting);
                GL.Enable(EnableCap.Light0);
                GL.Enable(EnableCap.ColorMaterial);

                // ✅ Set lighting for channel section
                GL.ColorMaterial(MaterialFace.FrontAndBack, ColorMaterialParameter.AmbientAndDiffuse);
                // A w of 1 makes Light0 a positional light rather than a directional one; it is
                // placed through whatever modelview matrix is current.
                float[] lightPosition = { 3f, 3f, 6f, 1f };
                GL.Light(LightName.Light0, LightParameter.Position, lightPosition);
                GL.LightModel(LightModelParameter.LightModelLocalViewer, 1);

                // ✅ Enable Transparency
                GL.Enable(EnableCap.Blend);
                GL.BlendFunc(BlendingFactorSrc.SrcAlpha, BlendingFactorDest.OneMinusSrcAlpha);
                // Translucent members still pass the depth test but stop writing depth, so members
                // drawn later behind them are not discarded.
                GL.DepthMask(false); // Prevent only transparent parts from hiding others

                foreach (var beam in _MF1.CBD1._Beams)
                {
                    if (beam.InViewB)
                    {
                        float betav = 0f;
                        // TryParse leaves betav at 0 when BetaV is null or not a number, so such
                        // beams are drawn with no roll.
                        float.TryParse(beam.BetaV, out betav);

                        if (beam.ProfileType == "S4") // "S4" represents a channel section
                        {
                            MDrawCSectionAlongBeam(beam.Startcord, beam.Endcord, beam.D, beam.Bf, beam.Tf, beam.Tw, betav, beam.StartOffset, beam.EndOffset);
                        }
                    }
                }
            }
            finally
            {
                // ✅ Restore previous OpenGL state
                if (!wasLightingEnabled) GL.Disable(EnableCap.Lighting);
                // Lighting, Light0 and ColorMaterial are turned off only if they were off before,
                // while the depth mask and blending are reset to true and off whatever they were.
                if (!wasLight0Enabled) GL.Disable(EnableCap.Light0);
                if (!wasColorMaterialEnabled) GL.Disable(EnableCap.ColorMaterial);
                if (wasCullFaceEnabled) GL.Enable(EnableCap.CullFace);
                GL.DepthMask(true);
                GL.Disable(EnableCap.Blend);
            }
        }
        /// <summary>
        /// The offsets shift each end before the length and direction are computed, so the drawn
        /// member can be shorter or longer than the node-to-node span.
        /// </summary>
        public void MDrawCSectionAlongBeam(Vector3 start, Vector3 end,  float d, float bf, float tf, float tw, float beta, Vector3 SOffset, Vector3 EOffset)
        {
            // Apply offsets
            Vector3 newStart = start + SOffset;
            Vector3 newEnd = end + EOffset;

            Vector3 direction = newEnd - newStart;
            float length = direction.Length;

            // A near-zero span is skipped; normalizing a zero vector below would give NaN
            // components.
            if (length < 0.0001f)
                return;

            Vector3 normDir = Vector3.Normalize(direction);

            // The beam is centered at the midpoint between start and end
            Vector3 midpoint = (newStart + newEnd) * 0.5f;

            // Compute rotation axis and angle to rotate from +X to the beam direction
            Vector3 xAxis = new Vector3(1, 0, 0);
            Vector3 axis = Vector3.Cross(xAxis, normDir);
            // Rounding can push the dot product slightly past ±1, and Acos would then return NaN,
            // so it is clamped.
            float dot = Math.Max(-1f, Math.Min(1f, Vector3.Dot(xAxis, normDir)));
            // Example: for a direction of (0,1,0), the axis is X×Y = (0,0,1), the dot product is 0
            // and the angle is 90°, so +X turns onto +Y.
            float angle = (float)Math.Acos(dot) * (180f / (float)Math.PI);
            GL.PushMatrix();

            // Move to the beam center
            GL.Translate(midpoint);

            // Rotate to align to beam axis
            if (axis.LengthSquared > 1e-8f)
            {
                axis.Normalize();
                // The angle and axis come from the cross and dot products of +X with the beam
                // direction, and the angle is in degrees as GL.Rotate expects.
                GL.Rotate(angle, axis.X, axis.Y, axis.Z);
            }
            else if (dot < 0f)
            {
                // if pointing exactly -X
                GL.Rotate(180f, 0f, 1f, 0f);
            }
            // When the beam is parallel to X, the cross product is zero; a direction of -X is then
            // turned 180° about Y, and +X needs no turn. The beta roll is applied last, so it
            // turns the section about the beam's own axis.
            GL.Rotate(beta, 1, 0, 0); // Rotate about the member's local X axis

            // Material properties
            float alpha = 0.6f;
            // The fourth component of 0.6 is the alpha that the blend function uses to make the
            // member translucent.
            float[] ambient = { 0.6f, 0.1f, 0.6f, alpha };
            float[] diffuse = { 0.8f, 0.2f, 0.8f, alpha };
            float[] specular = { 0.5f, 0.5f, 0.5f, alpha };
            float shininess = 50.0f;
            GL.Material(MaterialFace.FrontAndBack, MaterialParameter.Ambient, ambient);
            GL.Material(MaterialFace.FrontAndBack, MaterialParameter.Diffuse, diffuse);
            GL.Material(MaterialFace.FrontAndBack, MaterialParameter.Specular, specular);
            GL.Material(MaterialFace.FrontAndBack, MaterialParameter.Shininess, shininess);

            // Draw channel-shaped section
            MDrawCSection(length,  d, bf, tf, tw);
            GL.PopMatrix();
        }

        private void MDrawCSection(float length, float d, float bf, float tf, float tw)
        {
            // Section sizes are divided by 1000, while the length stays in the units of the beam
            // coordinates.
            float d2 = d / 1000f;
            float bf2 = bf / 1000f;
            float tf2 = tf / 1000f;
            float tw2 = tw / 1000f;
            float halfLen = length * 0.5f;

            // The polygon mode is not reset when this method returns, so it stays in effect for
            // any later drawing.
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

            // --- Web (vertical) ---
            GL.PushMatrix();
            // The web box spans z from 0 to tw2 and y from -d2/2 to d2/2.
            GL.Translate(0f, 0f, tw2*0.5f); // shift the web along Z
            MDrawBox(halfLen, d2 * 0.5f, tw2 * 0.5f);
            GL.PopMatrix();

            // --- Top Flange ---
            GL.PushMatrix();
            // The flange is flush with the top of the web and spans z from tw2 to tw2+bf2.
            // Example: d=200, tf=10, tw=6 and bf=75 give y from 0.09 to 0.1 and z from 0.006 to
            // 0.081.
            GL.Translate(0f, d2 * 0.5f - tf2 * 0.5f, (tw2 + bf2 * 0.5f)); // move up along +Y
            MDrawBox(halfLen, tf2* 0.5f, bf2 * 0.5f);
            GL.PopMatrix();

            // --- Bottom Flange ---
            GL.PushMatrix();
            GL.Translate(0f, -(d2 * 0.5f - tf2 * 0.5f), (tw2 + bf2 * 0.5f)); // move down along -Y
            MDrawBox(halfLen, tf2 * 0.5f, bf2 * 0.5f);
            GL.PopMatrix();
        }
        private void MDrawBox(float hx, float hy, float hz)
        {
            // All six faces go into one Quads batch, so the 24 vertices must come in groups of
            // four.
            GL.Begin(PrimitiveType.Quads);
            MDrawVertices(hx, hy, hz);
            GL.End();
        }
        /// <summary>
        /// Builds an axis-aligned box centred on the origin with half-extents hx, hy and hz. Each
        /// GL.Normal3 stays current for the face's four vertices, giving flat outward shading.
        /// </summary>
        private void MDrawVertices(float hx, float hy, float hz)
        {
            // +X face
            GL.Normal3(1, 0, 0);
            GL.Vertex3(hx, -hy, -hz);
            GL.Vertex3(hx, hy, -hz);
            GL.Vertex3(hx, hy, hz);
            GL.Vertex3(hx, -hy, hz);

            // -X face
            GL.Normal3(-1, 0, 0);
            GL.Vertex3(-hx, -hy, -hz);
            GL.Vertex3(-hx, -hy, hz);
            GL.Vertex3(-hx, hy, hz);
            GL.Vertex3(-hx, hy, -hz);

            // +Y face
            GL.Normal3(0, 1, 0);
            GL.Vertex3(-hx, hy, -hz);
            GL.Vertex3(-hx, hy, hz);
            GL.Vertex3(hx, hy, hz);
            GL.Vertex3(hx, hy, -hz);

            // -Y face
            GL.Normal3(0, -1, 0);
            GL.Vertex3(-hx, -hy, -hz);
            GL.Vertex3(hx, -hy, -hz);
            GL.Vertex3(hx, -hy, hz);
            GL.Vertex3(-hx, -hy, hz);

            // +Z face
            GL.Normal3(0, 0, 1);
            GL.Vertex3(-hx, -hy, hz);
            GL.Vertex3(hx, -hy, hz);
            GL.Vertex3(hx, hy, hz);
            GL.Vertex3(-hx, hy, hz);

            // -Z face
            GL.Normal3(0, 0, -1);
            GL.Vertex3(-hx, -hy, -hz);
            GL.Vertex3(-hx, hy, -hz);
            GL.Vertex3(hx, hy, -hz);
            GL.Vertex3(hx, -hy, -hz);
        }
    }
}
