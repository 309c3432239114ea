/*
 * Shows two named points with their coordinates, plus a length, in three labels. The OK button
 * carries DialogResult.OK, which closes the form and returns that result when it is shown with
 * ShowDialog.
 */
using System.Drawing;
using System.Windows.Forms;
using COMPUTERGRAPHICS3D;

namespace COMPUTERGRAPHICS3D1
{
    /// <summary>
    /// Dimension: the two nodes, their coordinates and the distance between them.
    /// </summary>
    public class Form120 : Form
    {
        public Label labelFirst = new Label { AutoSize = true };
        public Label labelLast = new Label { AutoSize = true };
        public Label labelLength = new Label { AutoSize = true };
        public Button buttonOK = new Button { Text = "OK", DialogResult = DialogResult.OK };

        public Form120()
        {
            Text = "Dimension";
            ClientSize = new Size(300, 120);
            AcceptButton = buttonOK;
            CFormTools.MLayout(this, labelFirst, null, labelLast, null, labelLength, null, buttonOK);
        }

        /// <summary>
        /// The length is shown exactly as passed in and is not checked against the two coordinate
        /// sets. All numbers are formatted by string interpolation in the current culture.
        /// </summary>
        public void MSetDimensionData(string AFirstName, string ALastName, double x1, double y1, double z1,
            double x2, double y2, double z2, double length)
        {
            labelFirst.Text = $"{AFirstName}  ({x1}, {y1}, {z1})";
            labelLast.Text = $"{ALastName}  ({x2}, {y2}, {z2})";
            labelLength.Text = $"Length  {length}";
        }
    }
}
