/*
 * Stores section properties as CProfile records in _ProfileList, giving each one a reference
 * number in the order it is added.
 */
using System.Collections.Generic;
using System.Windows;


namespace COMPUTERGRAPHICS3D1
{
    public class CProfile
    {
        /// <summary>
        /// The counter belongs to each instance and is raised before use, so the first profile
        /// added gets RefNo 1 and the next gets 2.
        /// </summary>
        public int _nextRefNo = 0; // Last assigned RefNo
        public int RefNo { get; set; }              // Reference number
        public string ProfileType { get; set; }     // e.g. S1, S2
        public string SectionName { get; set; }     // e.g. "16NB", "L50x50x5"
        public float D { get; set; }                // Depth
        public float Bf { get; set; }               // Flange width
        public float Tf { get; set; }               // Flange thickness
        public float Tw { get; set; }               // Web thickness
        public float A { get; set; }                // Area
        public float T { get; set; }                // Tube thickness (if applicable)
        public List<CProfile> _ProfileList { get; set; }
        public CProfile()
        {
            _ProfileList = new List<CProfile>();   
        }
        public void MAddpropertyinlist(string AProfileType, string ASectionName, float AD, float ABf,
            float ATf, float ATw, float AA, float AT)
        {
            _nextRefNo++;
            // Each record is itself a CProfile with its own empty list and counter; only the
            // instance that holds the list numbers the entries.
            CProfile PR1 = new CProfile
            {
                RefNo = _nextRefNo,
                ProfileType = AProfileType,
                SectionName = ASectionName,
                D = AD,
                Bf = ABf,
                Tf = ATf,
                Tw = ATw,
                A = AA,
                T = AT
            };
            _ProfileList.Add(PR1);
        }
    }
}
