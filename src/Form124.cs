/*
 * Acts on a plate chosen by name and edits the model's selected plate. Select, Unselect and Delete
 * pass the combo's text to CPLD1. Thickness goes to CPLD1.SelectedPlate rather than to the plate
 * named in the combo. Delete, offset and thickness changes also refresh the plate list in F125
 * before the view is redrawn.
 */
using System.Drawing;
using System.Windows.Forms;
using COMPUTERGRAPHICS3D;

namespace COMPUTERGRAPHICS3D1
{
    /// <summary>
    /// Plates: select, unselect or delete a plate by name, and give the selected plate an offset
    /// or a thickness.
    /// </summary>
    public class Form124 : Form
    {
        public CMainframe _MF1 { get; set; }
        public ComboBox comboPlate = new ComboBox { Width = 80, DropDownStyle = ComboBoxStyle.DropDownList };
        public Button buttonSelect = new Button { Text = "Select" };
        public Button buttonUnselect = new Button { Text = "Unselect" };
        public Button buttonDelete = new Button { Text = "Delete" };
        /// <summary>
        /// This combo keeps the default editable style, so its Text may be any typed string as well
        /// as the three listed ones.
        /// </summary>
        public ComboBox comboOffset = new ComboBox { Width = 80, Items = { "0", "T/2", "-T/2" } };
        public Button buttonAssignOffset = new Button { Text = "Assign offset", AutoSize = true };
        public TextBox textBoxThickness = new TextBox { Width = 80 };
        public Button buttonAssignThickness = new Button { Text = "Assign thickness", AutoSize = true };

        public Form124()
        {
            Text = "Plates";
            ClientSize = new Size(360, 120);
            CFormTools.MLayout(this, "Plate", comboPlate, buttonSelect, buttonUnselect, buttonDelete, null,
                "Offset", comboOffset, buttonAssignOffset, null, "Thickness", textBoxThickness, buttonAssignThickness);
            buttonSelect.Click += (s, e) => { _MF1.CPLD1.MSelectPlate(comboPlate.Text); _MF1.MUpdateView(); };
            buttonUnselect.Click += (s, e) => { _MF1.CPLD1.MUnselectPlate(comboPlate.Text); _MF1.MUpdateView(); };
            buttonDelete.Click += (s, e) =>
            {
                // The name is read once, before anything is removed. Removing the selected item
                // from a DropDownList combo can clear its Text.
                string plateNo = comboPlate.Text;
                _MF1.CPLD1.MDeletePlate(plateNo);
                comboPlate.Items.Remove(plateNo);
                _MF1.F125.MPrintPlateList();
                _MF1.MUpdateView();
            };
            buttonAssignOffset.Click += (s, e) => { _MF1.CPLD1.MAssignPlateOffset(comboOffset.Text); _MF1.F125.MPrintPlateList(); _MF1.MUpdateView(); };
            buttonAssignThickness.Click += (s, e) =>
            {
                CPlateData plate = _MF1.CPLD1.SelectedPlate;
                // Does nothing when no plate is selected or the text does not parse. Otherwise
                // v[0] becomes the thickness, and MUpdatePlateRow is told about the changed plate.
                if (plate == null || !CFormTools.MReadNumbers(out float[] v, textBoxThickness)) return;
                plate.Thickness = v[0];
                _MF1.CPLD1.MUpdatePlateRow(plate);
                _MF1.F125.MPrintPlateList();
                _MF1.MUpdateView();
            };
        }

        public void MInitialize(CMainframe AMF1)
        {
            _MF1 = AMF1;
        }
    }
}
