/*
 * Deletes selected nodes or beams from the model held by the main frame and keeps the other list
 * consistent. Beams are tied to nodes only by equal coordinates, not by names. Deleting nodes also
 * drops every beam that ends at one of those coordinates. Deleting beams also drops nodes left
 * with no remaining beam. Both methods then clear the selection and refresh the node, beam and
 * selection forms passed in through MInitialize.
 */
using OpenTK;
using System;
using System.Collections.Generic;
using System.Linq;

namespace COMPUTERGRAPHICS3D1
{
    public class CDeleteItems
    {
        public COMPUTERGRAPHICS3D.Form104 _F104 { get; set; }
        public COMPUTERGRAPHICS3D.Form106 _F106 { get; set; }
        public Form111 _F111 { get; set; }
        public COMPUTERGRAPHICS3D.CMainframe MF1 { get; set; }
        public void MInitialize(COMPUTERGRAPHICS3D.CMainframe AMF1, COMPUTERGRAPHICS3D.Form104 AF104, COMPUTERGRAPHICS3D.Form106 AF106, Form111 AF111)
        {
            MF1 = AMF1;
            _F104 = AF104;
            _F106 = AF106;
            _F111 = AF111;
        }
        public void MDeleteSelectedNode()
        {
            List<string> selectednodelist = MF1.CND1.CNS1._Selectednodes;

            if (selectednodelist == null)
            {
                System.Windows.Forms.MessageBox.Show("No nodes selected to delete.");
                return;
            }

            // The coordinates are captured before the nodes are removed, because the beam filter
            // below matches beam ends by exact Vector3 equality.
            List<Vector3> fetchnode = MF1.CND1._Nodes
                .Where(n => selectednodelist.Contains(n.Nodename))
                .Select(n => n.Coordinates)
                .ToList();

            // An empty selection also ends here, because only a null list is rejected above.
            if(fetchnode.Count == 0)
            {
                System.Windows.Forms.MessageBox.Show(" Selected node not found");
                return;
            }
          
            // ✅ Remove selected nodes
            MF1.CND1._Nodes = MF1.CND1._Nodes
                .Where(n => !selectednodelist.Contains(n.Nodename))
                .ToList();

            // ✅ Remove beams connected to deleted nodes
            MF1.CBD1._Beams = MF1.CBD1._Beams
                .Where(b => !fetchnode.Contains(b.Startcord) && !fetchnode.Contains(b.Endcord))
                .ToList();

           // The selection is cleared before the forms reload, so they show no stale selection.
           MF1.CND1.CNS1._Selectednodes.Clear();
            _F111.MLoadselectednode();
           _F104.MPrintnodelist();
            _F106.MPrintbeamlist();
        }

        /// <summary>
        /// Example: with beams A (P to Q) and B (Q to R), deleting A gives the connected nodes {P,
        /// Q}. Q is kept because B still uses it, P is removed, and R is kept because A never
        /// touched it.
        /// </summary>
        public void MDeleteSelectedBeams()
        {
            List<string> selectedbeamlist = MF1.CBD1.CBS1._Selectedbeams;

            if (selectedbeamlist == null || selectedbeamlist.Count == 0)
            {
                System.Windows.Forms.MessageBox.Show("No beams selected to delete.");
                return;
            }

            // ✅ Fetch the beams based on the selected beam names
            List<COMPUTERGRAPHICS3D.CBeamData> fetchbeam = MF1.CBD1._Beams
                .Where(b => selectedbeamlist.Contains(b.Beamname))
                .ToList();

            // ✅ Get the coordinates of the start and end nodes connected to the selected beams
            List<Vector3> connectednode = fetchbeam
                .SelectMany(b => new[] { b.Startcord, b.Endcord })
                .Distinct()
                .ToList();


            // ✅ Remove selected beams from beam list
            MF1.CBD1._Beams = MF1.CBD1._Beams
                .Where(b => !selectedbeamlist.Contains(b.Beamname))
                .ToList();

            // ✅ Remove nodes that are not connected to any remaining beam
            MF1.CND1._Nodes = MF1.CND1._Nodes
                .Where(n => MF1.CBD1._Beams.Any(b => b.Startcord == n.Coordinates || b.Endcord == n.Coordinates) || !connectednode.Contains(n.Coordinates))
                .ToList();

            MF1.CBD1.CBS1._Selectedbeams.Clear();
            _F106.MPrintbeamlist();
            _F111.MLoadselectedbeam();
            _F104.MPrintnodelist();
        }

    }
}
