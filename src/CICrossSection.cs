/*
 * Draws semi-transparent I-shaped beam cross-sections into the OpenGL scene using immediate-mode
 * OpenTK calls. MInitialize must be called first to supply the main frame, which holds the beam
 * list and the wireframe flag. MDrawISection saves the lighting and depth-test flags, then walks
 * the in-view beams whose profile type is "S5" and passes each one to DrawISectionAlongBeam. That
 * method moves and rotates a local frame onto the beam's midpoint, and DrawISection builds two
 * flanges and a web as three boxes through MDrawBox and MDrawVertices. Afterwards the saved flags
 * are put back, and blending and the depth mask are reset.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Text.Json;
using System.Net.Http;
using System.Net.Http.Headers;
using ClosedXML.Excel;
using Xbim.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xbim.Ifc;
using Xbim.Common;
using Xbim.Ifc4.Interfaces;
using Xbim.Ifc4.SharedBldgElements;
using Xbim.Ifc4.Kernel;
using Xbim.Ifc4.ProductExtension;
using Xbim.Ifc4.ProfileResource;
using OpenTK;
using OpenTK.Graphics.OpenGL;
using OpenTK.Graphics;
using OpenTK.Input;
using COMPUTERGRAPHICS3D;

namespace COMPUTERGRAPHICS3D1
{
    public class CICrossSection
    {

        /// <summary>
        /// Supplies the beam collection and the _drawWireframe flag; it stays null until
        /// MInitialize runs, so drawing before that throws a NullReferenceException.
        /// </summary>
        public CMainframe _MF1 { get; set; }

        public void MInitialize(CMainframe AMF1)
        {
            this._MF1 = AMF1;
        }

        #region draw I section of beams
        public void MDrawISection()
        {
            // Save current state
            bool prevLighting = GL.IsEnabled(EnableCap.Lighting);
            // These flags are captured so the finally block can undo only the changes this method
            // makes.
            bool prevLight0 = GL.IsEnabled(EnableCap.Light0);
            bool prevColorMaterial = GL.IsEnabled(EnableCap.ColorMaterial);
            bool prevDepthTest = GL.IsEnabled(EnableCap.DepthTest);

            // The try/finally makes sure the state reset still runs if drawing a beam throws.
            try
            {
                GL.Disable(EnableCap.DepthTest); // Allow x-ray view of transparent beam with columns and slabs
                GL.Enable(EnableCap.Lighting);
                GL.Enable(EnableCap.Light0);
                GL.Enable(EnableCap.ColorMaterial);
                GL.ColorMaterial(MaterialFace.FrontAndBack, ColorMaterialParameter.AmbientAndDiffuse);

                // Light0 position (beam lighting)
                float[] lightPos = { 3f, 3f, 6f, 1f };
                GL.Light(LightName.Light0, LightParameter.Position, lightPos);
                GL.LightModel(LightModelParameter.LightModelTwoSide, 1);

                // Transparent beams
                GL.Enable(EnableCap.Blend);
                GL.BlendFunc(BlendingFactorSrc.SrcAlpha, BlendingFactorDest.OneMinusSrcAlpha);
                // Depth writes are turned off while translucent faces are drawn; the finally block
                // turns them back on in every case.
                GL.DepthMask(false);

                foreach (CBeamData MD1 in _MF1.CBD1._Beams)
                {
                    if (!MD1.InViewB) continue;

                    float beta = 0f;
                    // If BetaV is null or cannot be parsed, TryParse leaves beta at 0 and the
                    // section is drawn unrotated; parsing uses the current culture.
                    float.TryParse(MD1.BetaV, out beta);

                    // Only the "S5" profile is drawn here; beams with any other profile are
                    // skipped.
                    if (MD1.ProfileType == "S5")
                    {
                        DrawISectionAlongBeam(MD1.Startcord, MD1.Endcord, MD1.D, MD1.Bf, MD1.Tf, MD1.Tw, beta, MD1.StartOffset, MD1.EndOffset);
                    }
                }
            }
            finally
            {
                // Restore state so other objects (columns, slab) are unaffected
                if (!prevLighting) GL.Disable(EnableCap.Lighting);
                if (!prevLight0) GL.Disable(EnableCap.Light0);
                if (!prevColorMaterial) GL.Disable(EnableCap.ColorMaterial);
                // Depth testing is switched back on only if it was on before; otherwise it stays
                // disabled as set above.
                if (prevDepthTest) GL.Enable(EnableCap.DepthTest);

                // Blending and the depth mask are set to fixed values rather than restored, so a
                // caller that had blending on finds it off afterwards.
                GL.DepthMask(true);
                GL.Disable(EnableCap.Blend);
            }
        }

        /// <summary>
        /// SOffset and EOffset shift each end point before the length and orientation are worked
        /// out, so the drawn section spans the offset ends.
        /// </summary>
        private void DrawISectionAlongBeam(Vector3 start, Vector3 end, float d, float bf, float tf, float tw, float beta,Vector3 SOffset,Vector3 EOffset)
        {
            Vector3 startBeam = start + SOffset;
            Vector3  endBeam = end + EOffset;

            Vector3 delta = endBeam - startBeam;
            float length = delta.Length;
            // A beam shorter than 0.0001 draws nothing, which also avoids normalizing a zero
            // vector.
            if (length < 0.0001f) return;

            Vector3 direction = Vector3.Normalize(delta);

            // World +X is the beam's local length axis
            Vector3 localAxis = new Vector3(1f, 0f, 0f);
            // The cross product gives the axis that turns local +X onto the beam direction, and
            // the clamped dot product gives the angle in degrees. For example, direction (0,1,0)
            // gives axis (0,0,1) and an angle of 90.
            Vector3 rotationAxis = Vector3.Cross(localAxis, direction);
            float dotProduct = Vector3.Dot(localAxis, direction);
            // The clamp keeps Acos within its domain when rounding pushes the dot product slightly
            // past ±1.
            dotProduct = Math.Max(-1f, Math.Min(1f, dotProduct));
            float angle = (float)Math.Acos(dotProduct) * (180f / (float)Math.PI);

            Vector3 mid = (startBeam + endBeam) * 0.5f;

            GL.PushMatrix();
            GL.Translate(mid);
            // A near-zero axis means the beam is parallel to X. Along +X no rotation is needed;
            // the else branch turns the section to face -X.
            if (rotationAxis.LengthSquared > 1e-8f)
            {
                rotationAxis.Normalize();
                GL.Rotate(angle, rotationAxis.X, rotationAxis.Y, rotationAxis.Z);
            }
            else if (dotProduct < 0f)
            {
                // Opposite direction: flip 180 deg around Y
                GL.Rotate(180f, 0f, 1f, 0f);
            }

            // Apply beta rotation about the beam's local length axis
            GL.Rotate(beta, 1f, 0f, 0f);

            // Semi-transparent section material
            float alpha = 0.6f;

            // Magenta material for flanges and web
            float[] webAmbient = { 0.6f, 0.1f, 0.6f, alpha };
            float[] webDiffuse = { 0.80f, 0.20f, 0.80f, alpha };
            float[] webSpecular = { 0.50f, 0.50f, 0.50f, alpha };
            float webShininess = 50f;

            GL.Material(MaterialFace.FrontAndBack, MaterialParameter.Ambient, webAmbient);
            GL.Material(MaterialFace.FrontAndBack, MaterialParameter.Diffuse, webDiffuse);
            GL.Material(MaterialFace.FrontAndBack, MaterialParameter.Specular, webSpecular);
            GL.Material(MaterialFace.FrontAndBack, MaterialParameter.Shininess, webShininess);

            // This is drawn after the transforms, so the box geometry stays in local coordinates
            // centred on the beam midpoint.
            DrawISection(length, d, bf, tf, tw);

            GL.PopMatrix();
        }

        /// <summary>
        /// I-section extruded along local X (length): two flanges and a web in the local YZ plane.
        /// </summary>
        private void DrawISection(float length, float d, float bf, float tf, float tw)
        {
            // The section dimensions are divided by 1000 while length is used as it is. For
            // example, d=300 and tf=15 give a depth of 0.3 and a flange thickness of 0.015.
            float depthLocal = (d / 1000.0f);
            float flangeWidthLocal = (bf / 1000.0f);
            float flangeThick = (tf / 1000.0f);

            // Half extents along length (local X)
            float hx = length * 0.5f;

            // The polygon mode set here stays in effect after this method returns.
            if (_MF1._drawWireframe)
            {
                GL.LineWidth(1.0f);
                GL.PolygonMode(MaterialFace.FrontAndBack, PolygonMode.Line);
            }
            else
            {
                GL.PolygonMode(MaterialFace.FrontAndBack, PolygonMode.Fill);
            }

            // Top flange (in local YZ plane)
            GL.PushMatrix();
            // The flange centre sits half a flange thickness inside the top edge: with d=300 and
            // tf=15, y = 0.15 - 0.0075 = 0.1425.
            GL.Translate(0f, (depthLocal) * 0.5f - flangeThick * 0.5f, 0f);
            MDrawBox(hx, flangeThick * 0.5f, flangeWidthLocal * 0.5f);
            GL.PopMatrix();

            // Bottom flange
            GL.PushMatrix();
            GL.Translate(0f, -(depthLocal * 0.5f - flangeThick * 0.5f), 0f);
            MDrawBox(hx, flangeThick * 0.5f, flangeWidthLocal * 0.5f);
            GL.PopMatrix();

            // Web (vertical in local YZ: along Y, thin in Z)
            GL.PushMatrix();
            // The web fills the clear depth between the flanges: with d=300 and tf=15 its
            // half-height is (0.3-0.03)/2 = 0.135, so it meets both flanges exactly. Its
            // half-width is tw/2000, so tw=10 gives 0.005.
            MDrawBox(hx, (depthLocal - 2f * flangeThick) * 0.5f, tw/1000 * 0.5f);
            GL.PopMatrix();
        }

        /// <summary>Box with half-sizes: X along local length axis, YZ cross-section.</summary>
        private void MDrawBox(float hx, float hy, float hz)
        {
            // Each box is one Quads batch of six faces and 24 vertices.
            GL.Begin(PrimitiveType.Quads);
            MDrawVertices(hx, hy, hz);
            GL.End();
        }

        private void MDrawVertices(float hx, float hy, float hz)
        {
            // Each face: normal + 4 vertices
            GL.Normal3(-1, 0, 0);
            GL.Vertex3(-hx, -hy, -hz);
            GL.Vertex3(-hx, hy, -hz);
            GL.Vertex3(-hx, hy, hz);
            GL.Vertex3(-hx, -hy, hz);

            GL.Normal3(1, 0, 0);
            GL.Vertex3(hx, -hy, -hz);
            GL.Vertex3(hx, hy, -hz);
            GL.Vertex3(hx, hy, hz);
            GL.Vertex3(hx, -hy, hz);

            GL.Normal3(0, 1, 0);
            GL.Vertex3(-hx, hy, -hz);
            GL.Vertex3(hx, hy, -hz);
            GL.Vertex3(hx, hy, hz);
            GL.Vertex3(-hx, hy, hz);

            GL.Normal3(0, -1, 0);
            GL.Vertex3(-hx, -hy, -hz);
            GL.Vertex3(hx, -hy, -hz);
            GL.Vertex3(hx, -hy, hz);
            GL.Vertex3(-hx, -hy, hz);

            GL.Normal3(0, 0, -1);
            GL.Vertex3(-hx, -hy, -hz);
            GL.Vertex3(hx, -hy, -hz);
            GL.Vertex3(hx, hy, -hz);
            GL.Vertex3(-hx, hy, -hz);

            GL.Normal3(0, 0, 1);
            GL.Vertex3(-hx, -hy, hz);
            GL.Vertex3(hx, -hy, hz);
            GL.Vertex3(hx, hy, hz);
            GL.Vertex3(-hx, hy, hz);
        }
        #endregion
    }
}
