/*
 * Holds one plate: its ordered boundary nodes, triangle indices, thickness and selection state.
 */
using System.Collections.Generic;
using OpenTK;
using COMPUTERGRAPHICS3D;
namespace COMPUTERGRAPHICS3D1
{
    public class CPlateData
    {
        public int RefId { get; set; }
        public string PlateNo { get; set; }
        public string Material { get; set; }
        public float Thickness { get; set; }
        public List<CNodeData> Nodes { get; set; }
        public bool IsSelected { get; set; } = false;
        public List<int> Triangles { get; set; } = new List<int>();

        /// <summary>
        /// Shifts the slab by this fraction of Thickness; at -0.5 the top face lies on the nodes.
        /// </summary>
        public float OffsetFactor { get; set; } = -0.5f;
    }
    
    


}
