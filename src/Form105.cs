/*
 * Gives two buttons that each show a child window, Form118 for section profiles and Form124 for
 * plates. Both child forms are created once, together with this form, and each click shows the
 * same instance again.
 */
using System.Drawing;
using System.Windows.Forms;
using COMPUTERGRAPHICS3D;

namespace COMPUTERGRAPHICS3D1
{
    /// <summary>
    /// Model > Properties: opens the section profile table (Form118) and the plate form (Form124).
    /// </summary>
    public class Form105 : Form
    {
        public Form118 _F118 = new Form118();
        public Form124 _F124 = new Form124();
        public Button buttonProfiles = new Button { Text = "Section profiles", AutoSize = true };
        public Button buttonPlates = new Button { Text = "Plates", AutoSize = true };

        public Form105()
        {
            Text = "Properties";
            ClientSize = new Size(260, 60);
            CFormTools.MLayout(this, buttonProfiles, buttonPlates);
            buttonProfiles.Click += (s, e) => _F118.Show();
            buttonPlates.Click += (s, e) => _F124.Show();
        }

        /// <summary>
        /// Must run before either button is clicked, because the handlers in Form118 and Form124
        /// reach the model only through the CMainframe passed on here.
        /// </summary>
        public void MInitialize(CMainframe AMF1)
        {
            _F118.MInitialize(AMF1);
            _F124.MInitialize(AMF1);
        }
    }
}
