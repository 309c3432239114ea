namespace COMPUTERGRAPHICS3D1.Models
{
    /// <summary>
    /// A beam in a run: the run's CID and the beam's name, e.g. "B12".
    /// </summary>
    public class CArrangedBeam
    {
        public int C2CID { get; set; }
        public string C2BeamNumber { get; set; }
    }

    /// <summary>
    /// A run of beams: its CID, the sum of its beam lengths and the node numbers at its two ends.
    /// </summary>
    public class CFinalBeam
    {
        public int C3CID { get; set; }
        public float C3BeamLength { get; set; }
        public int C3FirstNode { get; set; }
        public int C3LastNode { get; set; }
    }

    /// <summary>
    /// A member row of the Excel sheet: one per beam.
    /// </summary>
    public class CMember
    {
        public int MemBeamNumber { get; set; }
        public int MemFirstNode { get; set; }
        public int MemLastNode { get; set; }
        public string MemProperty { get; set; }
        public string MemMaterial { get; set; }
        public string MemBeta { get; set; }
        public float MemBeamLength { get; set; }
    }
}
