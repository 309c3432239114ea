/*
 * Adds a beam between two existing nodes looked up by name, and keeps a text list of all beams
 * matching the model. The Add handler resolves both names against CND1._Nodes and passes their
 * coordinates to CBD1.MAddbeam. It then rebuilds the list and asks the mainframe to redraw.
 * MInitialize must be called before Add is clicked, because the handler reads _MF1.
 */
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace COMPUTERGRAPHICS3D
{
    /// <summary>
    /// Model > Beams: adds a beam between two named nodes and lists the beams.
    /// </summary>
    public class Form106 : Form
    {
        public CMainframe _MF1 { get; set; }
        public TextBox textBoxStart = new TextBox { Width = 60 };
        public TextBox textBoxEnd = new TextBox { Width = 60 };
        public Button buttonAdd = new Button { Text = "Add" };
        public ListBox listBoxBeams = new ListBox { Width = 480, Height = 240 };

        public Form106()
        {
            Text = "Beams";
            ClientSize = new Size(500, 300);
            CFormTools.MLayout(this, "Start node", textBoxStart, "End node", textBoxEnd, buttonAdd, null, listBoxBeams);
            buttonAdd.Click += (s, e) =>
            {
                // The typed text is trimmed but the stored names are not, and the comparison is
                // case-sensitive. If two nodes share a name, the first one in _Nodes wins.
                var start = _MF1.CND1._Nodes.FirstOrDefault(n => n.Nodename == textBoxStart.Text.Trim());
                var end = _MF1.CND1._Nodes.FirstOrDefault(n => n.Nodename == textBoxEnd.Text.Trim());
                // Either unknown name stops the handler before anything is added, so no beam is
                // ever half-made.
                if (start == null || end == null)
                {
                    MessageBox.Show("Unknown node name.");
                    return;
                }
                _MF1.CBD1.MAddbeam(start.Coordinates, end.Coordinates);
                MPrintbeamlist();
                _MF1.MUpdateView();
            };
        }

        public void MInitialize(CMainframe AMF1)
        {
            _MF1 = AMF1;
        }

        /// <summary>
        /// Clears and refills the whole list from CBD1._Beams on each call. This is why Form118
        /// calls it after assigning profiles: the new section data then shows up here.
        /// </summary>
        public void MPrintbeamlist()
        {
            listBoxBeams.Items.Clear();
            foreach (var beam in _MF1.CBD1._Beams)
                listBoxBeams.Items.Add($"{beam.Beamname}  {beam.Startcord} - {beam.Endcord}  {beam.ProfileType} {beam.SectionName} beta {beam.BetaV}");
        }
    }
}
