using System.Collections.Generic;
using System.Linq;
using OpenTK;
using COMPUTERGRAPHICS3D;
using COMPUTERGRAPHICS3D1.Models;

namespace COMPUTERGRAPHICS3D1.ATOP
{
    /// <summary>
    /// Runs: beams along one axis that join end to end on one line.
    /// </summary>
    public static class CBeamRuns
    {
        /// <summary>
        /// Beams parallel to AAxis are ordered by line and then along it; a beam that starts where
        /// the run before it ends joins that run, any other starts a new run. Runs are numbered
        /// from AFirstCID, and the next free CID is returned.
        /// </summary>
        public static int MArrange(CMainframe AMF1, Vector3 AAxis, int AFirstCID,
            List<CArrangedBeam> AArranged, List<CFinalBeam> AFinal)
        {
            var spans = AMF1.CBD1._Beams
                .Select(b => Vector3.Dot(b.Startcord, AAxis) <= Vector3.Dot(b.Endcord, AAxis)
                    ? new { beam = b, s = b.Startcord, e = b.Endcord }
                    : new { beam = b, s = b.Endcord, e = b.Startcord })
                .Where(x => x.s != x.e && x.e - x.s == AAxis * Vector3.Dot(x.e - x.s, AAxis))
                .Select(x => new { x.beam, x.s, x.e, line = x.s - AAxis * Vector3.Dot(x.s, AAxis) })
                .OrderBy(x => x.line.X).ThenBy(x => x.line.Y).ThenBy(x => x.line.Z).ThenBy(x => Vector3.Dot(x.s, AAxis));

            int cid = AFirstCID - 1;
            CFinalBeam run = null;
            Vector3 runEnd = Vector3.Zero;
            foreach (var x in spans)
            {
                if (run == null || x.s != runEnd)
                {
                    run = new CFinalBeam { C3CID = ++cid, C3FirstNode = MNodeNo(AMF1, x.s) };
                    AFinal.Add(run);
                }
                run.C3BeamLength += (x.e - x.s).Length;
                run.C3LastNode = MNodeNo(AMF1, x.e);
                runEnd = x.e;
                AArranged.Add(new CArrangedBeam { C2CID = cid, C2BeamNumber = x.beam.Beamname });
            }
            return cid + 1;
        }

        /// <summary>
        /// Number of the node at APoint, or 0 when there is none.
        /// </summary>
        public static int MNodeNo(CMainframe AMF1, Vector3 APoint)
        {
            return AMF1.CND1._Nodes.FirstOrDefault(n => n.Coordinates == APoint)?.Nodeno ?? 0;
        }
    }

    public class CBeamXList
    {
        public List<CArrangedBeam> _ArrangedBeamXList { get; set; } = new List<CArrangedBeam>();
        public List<CFinalBeam> _FinalBeamXList { get; set; } = new List<CFinalBeam>();

        /// <summary>
        /// Rebuilds the runs along X, numbered from AFirstCID; returns the next free CID.
        /// </summary>
        public int MArrangeBeamX(CMainframe AMF1, int AFirstCID)
        {
            _ArrangedBeamXList.Clear();
            _FinalBeamXList.Clear();
            return CBeamRuns.MArrange(AMF1, Vector3.UnitX, AFirstCID, _ArrangedBeamXList, _FinalBeamXList);
        }
    }

    public class CBeamZList
    {
        public List<CArrangedBeam> _ArrangedBeamZList { get; set; } = new List<CArrangedBeam>();
        public List<CFinalBeam> _FinalBeamZList { get; set; } = new List<CFinalBeam>();

        /// <summary>
        /// Rebuilds the runs along Z (Y is vertical), numbered from AFirstCID.
        /// </summary>
        public int MArrangeBeamZ(CMainframe AMF1, int AFirstCID)
        {
            _ArrangedBeamZList.Clear();
            _FinalBeamZList.Clear();
            return CBeamRuns.MArrange(AMF1, Vector3.UnitZ, AFirstCID, _ArrangedBeamZList, _FinalBeamZList);
        }
    }

    public class CFinalMemberList
    {
        public List<CMember> _Members { get; set; } = new List<CMember>();

        /// <summary>
        /// One member row per beam: its number ("B12" gives 12), end node numbers, section name,
        /// material, beta and length.
        /// </summary>
        public void MCollectMembers(CMainframe AMF1)
        {
            _Members = AMF1.CBD1._Beams.Select(b => new CMember
            {
                MemBeamNumber = int.Parse(b.Beamname.Substring(1)),
                MemFirstNode = CBeamRuns.MNodeNo(AMF1, b.Startcord),
                MemLastNode = CBeamRuns.MNodeNo(AMF1, b.Endcord),
                MemProperty = b.SectionName,
                MemMaterial = "STEEL",
                MemBeta = b.BetaV,
                MemBeamLength = (b.Endcord - b.Startcord).Length
            }).ToList();
        }
    }
}
