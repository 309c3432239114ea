using System;
using System.Collections.Generic;
using System.Linq;
using COMPUTERGRAPHICS3D;

namespace COMPUTERGRAPHICS3D1
{
    /// <summary>
    /// Keeps the names of the selected beams.
    /// </summary>
    public class CBeamSelection
    {
        public List<string> _Selectedbeams { get; set; } = new List<string>();

        /// <summary>
        /// Adds the comma separated names that belong to a beam of ACBD and are not selected yet.
        /// </summary>
        public void MSelectbeams(string inputname, CBeamData ACBD)
        {
            foreach (string name in inputname.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(n => n.Trim()))
            {
                if (ACBD._Beams.Any(b => b.Beamname == name) && !_Selectedbeams.Contains(name))
                    _Selectedbeams.Add(name);
            }
        }
    }
}
