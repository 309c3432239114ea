/*
 * Records node-selection requests and picks nodes that fall inside a screen rectangle. The name
 * methods only store names and set Isnodeselect to "Yes" for other code to act on.
 * MSelectNodeinRect changes the node flags directly. It needs MInitialize to run first because it
 * reads _MF1.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using ClosedXML;
using System.Data;
using System.Windows.Controls;
using ClosedXML.Excel;
using OpenTK;
using System.Windows.Media.Media3D;
using COMPUTERGRAPHICS3D;


namespace COMPUTERGRAPHICS3D1
{
    public class CNodeSelection
    {
        public string Isnodeselect{ get; set; }
        public List<string> _Selectednodes { get; set; }
        public List<string> _Unselectednodes { get; set; }

        public string _Methodselected { get; set; }
        public CMainframe _MF1 { get; set; }
        public void MInitialize(CMainframe AMF1)
        {
            _MF1 = AMF1;
        }
        public CNodeSelection()
        {
            _Selectednodes = new List<string>();
            _Unselectednodes = new List<string>();
        }
        public void MSelectnodes(string inputname)
        {
            // The comma list is trimmed and appended, so repeated calls accumulate names and a
            // name given twice is kept twice.
            List<string> inputNames = inputname
            .Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
            .Select(n => n.Trim())
                .ToList();
            _Selectednodes.AddRange(inputNames);
            Isnodeselect = "Yes";
        }
        public void MUnselectnodes(string inputname)
        {
            List<string> inputNames = inputname
            .Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
            .Select(n => n.Trim())
                .ToList();
            // Unlike selection, the parsed list replaces the previous unselect names instead of
            // adding to them.
            _Unselectednodes = inputNames;
            Isnodeselect = "Yes";
        }
        public void MSelectallnodes()
        {
            Isnodeselect = "Yes";
        }
        public void MUnselectallnodes()
        {
            Isnodeselect = "Yes";
        }
        public void MSelectNodeinRect(CView ACV, CNodeData ACND, float rectStartX,  float rectStartY, float rectEndX,float rectEndY)
        {
            // Corners are ordered with Min and Max so a drag in any direction works: a drag from
            // (10,20) to (4,8) gives X 4..10 and Y 8..20. Screen coordinates are then recomputed
            // so that Scoords matches the current view.
            float minX = Math.Min(rectStartX, rectEndX);
            float maxX = Math.Max(rectStartX, rectEndX);
            float minY = Math.Min(rectStartY, rectEndY);
            float maxY = Math.Max(rectStartY, rectEndY);
            ACV.MCalculateScreenCo();

            foreach (var node in ACND._Nodes)
            {

                // Every node is cleared and the name list on ACND.CNS1 is emptied, so a rectangle
                // replaces the selection rather than adding to it.
                node.Selectionsts = false;
            }
            ACND.CNS1._Selectednodes.Clear();

            foreach (var node in ACND._Nodes)
            {
                if (_MF1._viewselecteddata)
                {
                    if (!node.InViewN)
                        continue;
                }
                float sx = node.Scoords.X;
                float sy = node.Scoords.Y;
                // A half-unit margin widens the box on each side, so with maxX 10 a node at 10.4
                // is still picked.
                if (sx >= minX-0.5f && sx <= maxX+0.5f && sy >= minY - 0.5f && sy <= maxY + 0.5f)
                {
                    if (node.Selectionsts == false)
                    {
                        node.Selectionsts = true;
                        if (!ACND.CNS1._Selectednodes.Contains(node.Nodename))
                            ACND.CNS1._Selectednodes.Add(node.Nodename);
                    }
                }
            }

        }

    }
}
