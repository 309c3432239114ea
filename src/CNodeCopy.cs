/*
 * Copies nodes as rows of evenly spaced duplicates. The caller sets _CopyMethodSelected and fills
 * _Nodelist, and MCopynode or MCopyselectednodes stores the offsets and count and sets Isnodecopy
 * to "Yes". MCopy then builds the copies into _newnodelist and resets the request. The copies are
 * not added to _Nodelist here.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using OpenTK;
using COMPUTERGRAPHICS3D;

namespace COMPUTERGRAPHICS3D1
{
    public class CNodeCopy
    {
        public string Isnodecopy { get; set; }
        public string _CopyMethodSelected { get; set; }
        public List<string> _Copynodes { get; set; }
        float _offsetX { get; set; }
        float _offsetY { get; set; }
        float _offsetZ { get; set; }
        public int _numcopies { get; set; }
        public List<CNodeData> _newnodelist {  get; set; }
        public List<CNodeData> _Nodelist { get; set; } = new List<CNodeData>();

        public CNodeCopy()
        {
            _Copynodes = new List<string>();
        }
        /// <summary>
        /// Names are split on commas and trimmed, and empty entries are dropped, so "N1, ,N2" gives
        /// N1 and N2. The new list replaces any earlier names.
        /// </summary>
        public void MCopynode(string nodeinputname, float offsetX, float offsetY, float offsetZ, int numcopies)
        {
            // Parse comma-separated node names
            _Copynodes = nodeinputname
                .Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(n => n.Trim())
                .ToList();
                       
            _offsetX = offsetX;
            _offsetY = offsetY;
             _offsetZ = offsetZ;
            _numcopies = numcopies;
            Isnodecopy = "Yes";
        }
        public void MCopyselectednodes(float offsetX, float offsetY, float offsetZ, int nodescopies)
        {
            _offsetX = offsetX;
            _offsetY = offsetY;
            _offsetZ = offsetZ;
            _numcopies = nodescopies;
            Isnodecopy = "Yes";

        }
        public void MCopy()
        {
            _newnodelist = new List<CNodeData>();
            List<CNodeData> nodesToCopy;
            switch(_CopyMethodSelected)
            {
                case ("CopyByName"):
                    // Matching against Nodename is exact and case-sensitive.
                    nodesToCopy = _Nodelist.Where(n => _Copynodes.Contains(n.Nodename)).ToList();
                    break;
                case ("CopySelected"):
                    nodesToCopy = _Nodelist.Where(n => n.Selectionsts).ToList();
                    break;
                // Any other method, null included, returns with Isnodecopy and the method left as
                // they were, but _newnodelist has already been emptied.
                default:
                    return;
            }
            foreach (var node in nodesToCopy)
            {
                // Copy i is shifted by i times the offset, so offset (2,0,0) with three copies
                // gives copies at +2, +4 and +6 in X. A count of zero or less makes no copies.
                for (int i = 1; i <= _numcopies; i++)
                {
                    var offset = new Vector3(_offsetX * i, _offsetY* i, _offsetZ*i);
                    var newCoords = node.Coordinates + offset;
                    // The copy takes the location fields and coordinates of its source, but no
                    // Nodename or node number is set here.
                    CNodeData newNode = new CNodeData
                    {
                        Site = node.Site,
                        Zone = node.Zone,
                        Deptname = node.Deptname,
                        StructureName = node.StructureName,
                        Coordinates = newCoords,
                        Scoords = newCoords,      // For new node, display coords can be same
                        Selectionsts = false  // New node unselected by default
                    };
                    _newnodelist.Add(newNode);
                }
                // Source nodes are deselected even when no copies are made.
                node.Selectionsts = false;
            }
            _CopyMethodSelected = string.Empty;
            Isnodecopy = "No";
        }
    }



}
