/*
 * Keeps a grid of section profiles matching the model's CPR1._ProfileList, and copies a chosen
 * profile onto the selected beams. Add reads six numbers and passes them, with the type and
 * section name, to MAddpropertyinlist. It then takes the last list entry as the new profile and
 * adds a grid row tagged with it. Assign reads that tag from the current row, so a row and its
 * CProfile stay linked without any lookup by name.
 */
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using COMPUTERGRAPHICS3D;

namespace COMPUTERGRAPHICS3D1
{
    /// <summary>
    /// Section profiles: adds profiles to the program's CProfile list and its table, and assigns
    /// the chosen row to the selected beams. Plate thickness rows (S6) share the table.
    /// </summary>
    public class Form118 : Form
    {
        public CMainframe _MF1 { get; set; }
        public DataGridView dataGridView1 = new DataGridView
        {
            Width = 640, Height = 200, AllowUserToAddRows = false, ReadOnly = true,
            SelectionMode = DataGridViewSelectionMode.FullRowSelect, MultiSelect = false
        };
        public ComboBox comboType = new ComboBox { Width = 60, DropDownStyle = ComboBoxStyle.DropDownList };
        public TextBox textBoxSection = new TextBox { Width = 100 };
        public TextBox textBoxD = new TextBox { Width = 50, Text = "0" };
        public TextBox textBoxBf = new TextBox { Width = 50, Text = "0" };
        public TextBox textBoxTf = new TextBox { Width = 50, Text = "0" };
        public TextBox textBoxTw = new TextBox { Width = 50, Text = "0" };
        public TextBox textBoxA = new TextBox { Width = 50, Text = "0" };
        public TextBox textBoxT = new TextBox { Width = 50, Text = "0" };
        public Button buttonAdd = new Button { Text = "Add" };
        public TextBox textBoxBeta = new TextBox { Width = 50, Text = "0" };
        public Button buttonAssign = new Button { Text = "Assign to selected beams", AutoSize = true };

        public Form118()
        {
            Text = "Section profiles";
            ClientSize = new Size(660, 330);
            foreach (string column in new[] { "REFID", "PROFILETYPE", "SECTION", "D", "BF", "TF", "TW", "A", "T" })
                dataGridView1.Columns.Add(column, column);
            // Only S1 to S5 are offered here. With DropDownList the combo's Text is always one of
            // them, and index 0 makes S1 the default.
            comboType.Items.AddRange(new object[] { "S1", "S2", "S3", "S4", "S5" });
            comboType.SelectedIndex = 0;
            CFormTools.MLayout(this, dataGridView1, null, "Type", comboType, "Section", textBoxSection, null,
                "D", textBoxD, "Bf", textBoxBf, "Tf", textBoxTf, "Tw", textBoxTw, "A", textBoxA, "T", textBoxT,
                buttonAdd, null, "Beta", textBoxBeta, buttonAssign);
            buttonAdd.Click += (s, e) =>
            {
                // Returns without adding anything when MReadNumbers reports failure. On success, v
                // holds the six values in the order D, Bf, Tf, Tw, A, T.
                if (!CFormTools.MReadNumbers(out float[] v, textBoxD, textBoxBf, textBoxTf, textBoxTw, textBoxA, textBoxT)) return;
                _MF1.CPR1.MAddpropertyinlist(comboType.Text, textBoxSection.Text, v[0], v[1], v[2], v[3], v[4], v[5]);
                // Relies on MAddpropertyinlist appending the new profile at the end of
                // _ProfileList. Otherwise the row would be tagged with a different profile.
                CProfile PR1 = _MF1.CPR1._ProfileList.Last();
                int index = dataGridView1.Rows.Add(PR1.RefNo, PR1.ProfileType, PR1.SectionName, PR1.D, PR1.Bf, PR1.Tf, PR1.Tw, PR1.A, PR1.T);
                dataGridView1.Rows[index].Tag = PR1;
            };
            buttonAssign.Click += (s, e) => MAssignProfile();
        }

        public void MInitialize(CMainframe AMF1)
        {
            _MF1 = AMF1;
        }

        /// <summary>
        /// The profile of the current row, with the typed beta, goes to every selected beam.
        /// </summary>
        private void MAssignProfile()
        {
            // The pattern match fails both when no row is current and when the row's Tag is not a
            // CProfile; both cases show the same message.
            if (!(dataGridView1.CurrentRow?.Tag is CProfile PR1))
            {
                MessageBox.Show("Choose a profile row first.");
                return;
            }
            // Beams are matched by Beamname against _Selectedbeams. Only the type, section name,
            // D, Bf, Tf and Tw are copied, not A or T. BetaV takes the raw text with no parsing,
            // so an empty box gives an empty beta.
            foreach (var beam in _MF1.CBD1._Beams.Where(b => _MF1.CBD1.CBS1._Selectedbeams.Contains(b.Beamname)))
            {
                beam.ProfileType = PR1.ProfileType;
                beam.SectionName = PR1.SectionName;
                beam.D = PR1.D;
                beam.Bf = PR1.Bf;
                beam.Tf = PR1.Tf;
                beam.Tw = PR1.Tw;
                beam.BetaV = textBoxBeta.Text;
            }
            // Refreshes the beam list in F106 so the new section data shows there, then redraws.
            _MF1.F106.MPrintbeamlist();
            _MF1.MUpdateView();
        }
    }
}
