using System.Collections.Generic;
using OpenTK;
using COMPUTERGRAPHICS3D1;

namespace COMPUTERGRAPHICS3D
{
    /// <summary>
    /// A node of the frame, and (on the program's one instance) the list of all nodes.
    /// </summary>
    public class CNodeData
    {
        public int _nextNodeno = 0;                 // Last assigned node number
        public string Nodename { get; set; }        // e.g. "N1"
        public int Nodeno { get; set; }
        public Vector3 Coordinates { get; set; }
        public Vector3 Scoords { get; set; }        // Screen pixels, origin top-left
        public bool Selectionsts { get; set; }
        public bool InViewN { get; set; } = true;
        public string Site { get; set; }
        public string Zone { get; set; }
        public string Deptname { get; set; }
        public string StructureName { get; set; }
        public List<CNodeData> _Nodes { get; set; } = new List<CNodeData>();
        public CNodeSelection CNS1 { get; set; } = new CNodeSelection();

        /// <summary>
        /// The node joins the list with the next number and the name "N" + number, in view.
        /// </summary>
        public void MAddnode(CNodeData ANode)
        {
            _nextNodeno++;
            ANode.Nodeno = _nextNodeno;
            ANode.Nodename = "N" + _nextNodeno;
            ANode.InViewN = true;
            _Nodes.Add(ANode);
        }
    }
}
