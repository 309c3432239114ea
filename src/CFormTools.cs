using System.Windows.Forms;

namespace COMPUTERGRAPHICS3D
{
    /// <summary>
    /// Layout and number input shared by the model forms.
    /// </summary>
    public static class CFormTools
    {
        /// <summary>
        /// Lays the items out left to right in a panel filling AForm: a string becomes a label and
        /// null starts a new line.
        /// </summary>
        public static void MLayout(Form AForm, params object[] items)
        {
            var panel = new FlowLayoutPanel { Dock = DockStyle.Fill, AutoScroll = true };
            foreach (object item in items)
            {
                if (item == null)
                    panel.SetFlowBreak(panel.Controls[panel.Controls.Count - 1], true);
                else
                    panel.Controls.Add(item as Control ?? new Label { Text = (string)item, AutoSize = true, Padding = new Padding(0, 6, 0, 0) });
            }
            AForm.Controls.Add(panel);
        }

        /// <summary>
        /// Reads a number from each box; when one is not a number it says so and gives false.
        /// </summary>
        public static bool MReadNumbers(out float[] values, params TextBox[] boxes)
        {
            values = new float[boxes.Length];
            for (int i = 0; i < boxes.Length; i++)
            {
                if (!float.TryParse(boxes[i].Text, out values[i]))
                {
                    MessageBox.Show("\"" + boxes[i].Text + "\" is not a number.");
                    return false;
                }
            }
            return true;
        }
    }
}
