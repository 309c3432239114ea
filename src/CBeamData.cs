using System.Collections.Generic;
using OpenTK;
using COMPUTERGRAPHICS3D1;

namespace COMPUTERGRAPHICS3D
{
    /// <summary>
    /// A beam between two node coordinates, and (on the program's one instance) the list of all
    /// beams. Section sizes are in mm.
    /// </summary>
    public class CBeamData
    {
        public int _nextBeamno = 0;                 // Last assigned beam number
        public string Beamname { get; set; }        // e.g. "B1"
        public Vector3 Startcord { get; set; }
        public Vector3 Endcord { get; set; }
        public Vector3 StartOffset { get; set; }
        public Vector3 EndOffset { get; set; }
        public string ProfileType { get; set; }     // "S1" .. "S5"
        public string SectionName { get; set; }
        public float D { get; set; }
        public float Bf { get; set; }
        public float Tf { get; set; }
        public float Tw { get; set; }
        public string BetaV { get; set; } = "0";    // Roll about the beam axis, degrees
        public bool InViewB { get; set; } = true;
        public List<CBeamData> _Beams { get; set; } = new List<CBeamData>();
        public CBeamSelection CBS1 { get; set; } = new CBeamSelection();

        public void MAddbeam(Vector3 AStart, Vector3 AEnd)
        {
            _nextBeamno++;
            _Beams.Add(new CBeamData { Beamname = "B" + _nextBeamno, Startcord = AStart, Endcord = AEnd });
        }
    }
}
