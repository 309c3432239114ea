/*
 * Edits the node and beam selections held by the model, and deletes the selected items. Every
 * button handler calls one model method and then MApply, which redraws the view and reloads both
 * list boxes from CNS1._Selectednodes and CBS1._Selectedbeams. After a click, the lists therefore
 * show what the model holds. Only the four node buttons first record their action name in
 * CNS1._Methodselected.
 */
using System.Drawing;
using System.Windows.Forms;
using COMPUTERGRAPHICS3D;

namespace COMPUTERGRAPHICS3D1
{
    /// <summary>
    /// Model > Selection: selects nodes and beams by name, lists the selections, and deletes the
    /// selected nodes or beams.
    /// </summary>
    public class Form111 : Form
    {
        public CMainframe _MF1 { get; set; }
        public TextBox textBoxNodes = new TextBox { Width = 300 };
        public Button buttonSelect = new Button { Text = "Select" };
        public Button buttonUnselect = new Button { Text = "Unselect" };
        public Button buttonSelectAll = new Button { Text = "Select all" };
        public Button buttonUnselectAll = new Button { Text = "Unselect all", AutoSize = true };
        public ListBox listBoxSelectedNodes = new ListBox { Width = 180, Height = 160 };
        public TextBox textBoxBeams = new TextBox { Width = 300 };
        public Button buttonSelectBeams = new Button { Text = "Select" };
        public Button buttonClearBeams = new Button { Text = "Clear" };
        public ListBox listBoxSelectedBeams = new ListBox { Width = 180, Height = 160 };
        public Button buttonDeleteNodes = new Button { Text = "Delete selected nodes", AutoSize = true };
        public Button buttonDeleteBeams = new Button { Text = "Delete selected beams", AutoSize = true };

        public Form111()
        {
            Text = "Selection";
            ClientSize = new Size(420, 480);
            CFormTools.MLayout(this, "Nodes", textBoxNodes, null,
                buttonSelect, buttonUnselect, buttonSelectAll, buttonUnselectAll, null,
                listBoxSelectedNodes, buttonDeleteNodes, null,
                "Beams", textBoxBeams, null, buttonSelectBeams, buttonClearBeams, null,
                listBoxSelectedBeams, buttonDeleteBeams);
            // The text box content goes unparsed to MSelectnodes and MUnselectnodes, so how the
            // names in it are separated is decided by those methods.
            buttonSelect.Click += (s, e) => { MSetMethod("Select"); _MF1.CND1.CNS1.MSelectnodes(textBoxNodes.Text); MApply(); };
            buttonUnselect.Click += (s, e) => { MSetMethod("Unselect"); _MF1.CND1.CNS1.MUnselectnodes(textBoxNodes.Text); MApply(); };
            buttonSelectAll.Click += (s, e) => { MSetMethod("SelectAll"); _MF1.CND1.CNS1.MSelectallnodes(); MApply(); };
            buttonUnselectAll.Click += (s, e) => { MSetMethod("UnselectAll"); _MF1.CND1.CNS1.MUnselectallnodes(); MApply(); };
            // MSelectbeams also receives CBD1 itself. The Clear button instead empties
            // _Selectedbeams directly, with no model method involved.
            buttonSelectBeams.Click += (s, e) => { _MF1.CBD1.CBS1.MSelectbeams(textBoxBeams.Text, _MF1.CBD1); MApply(); };
            buttonClearBeams.Click += (s, e) => { _MF1.CBD1.CBS1._Selectedbeams.Clear(); MApply(); };
            // Deletion is left to CDI1. MApply then reloads both lists from the selection
            // collections, whatever CDI1 left in them.
            buttonDeleteNodes.Click += (s, e) => { _MF1.CDI1.MDeleteSelectedNode(); MApply(); };
            buttonDeleteBeams.Click += (s, e) => { _MF1.CDI1.MDeleteSelectedBeams(); MApply(); };
        }

        public void MInitialize(CMainframe AMF1)
        {
            _MF1 = AMF1;
        }

        /// <summary>
        /// Each node handler calls this before its CNS1 call, so _Methodselected already names the
        /// action when that call runs.
        /// </summary>
        private void MSetMethod(string AMethod)
        {
            _MF1.CND1.CNS1._Methodselected = AMethod;
        }

        private void MApply()
        {
            _MF1.MUpdateView();
            MLoadselectednode();
            MLoadselectedbeam();
        }

        public void MLoadselectednode()
        {
            listBoxSelectedNodes.Items.Clear();
            // ToArray takes a snapshot of the current items. The list box does not follow later
            // changes to _Selectednodes until it is reloaded.
            listBoxSelectedNodes.Items.AddRange(_MF1.CND1.CNS1._Selectednodes.ToArray());
        }

        public void MLoadselectedbeam()
        {
            listBoxSelectedBeams.Items.Clear();
            listBoxSelectedBeams.Items.AddRange(_MF1.CBD1.CBS1._Selectedbeams.ToArray());
        }
    }
}
