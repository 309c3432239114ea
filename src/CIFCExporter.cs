/*
 * Writes each beam in the main frame's beam list into a new IFC file as an extruded solid.
 * MBeamInfo builds one store holding a project, site, building and storey, chained by aggregation
 * relations, plus one 3D model context. It then loops over the beams, storing each one's offset
 * end points and unit direction in StartC, EndC and Dirvec before calling CreateIfcBeam.
 * CreateIfcBeam reads those three properties rather than parameters, so it places a beam correctly
 * only right after they were set for that beam. All entities are created in one transaction, which
 * is committed before the store is saved to filepath.
 */
using COMPUTERGRAPHICS3D;
using OpenTK;
using System;
using Xbim.Ifc;
using Xbim.Ifc4.Kernel;
using Xbim.Ifc4.RepresentationResource;
using Xbim.Ifc4.ProductExtension;
using Xbim.Ifc4.Interfaces;
using Xbim.Ifc4.ProfileResource;
using Xbim.Ifc4.GeometricModelResource;
using Xbim.Ifc4.GeometricConstraintResource;
using Xbim.Common;
using Xbim.Common.Geometry;
using Xbim.Ifc4.GeometryResource;

namespace COMPUTERGRAPHICS3D1
{
    /// <summary>
    /// Callers must set _MF1 through MInitialize and set filepath before MBeamInfo runs, because
    /// both are read there without checks.
    /// </summary>
    public class CIFCExporter
    {
        /// <summary>
        /// StartC and EndC are the beam ends in model units, each already shifted by its offset.
        /// CreateIfcBeam reads StartC as the placement origin.
        /// </summary>
        public Vector3 StartC { get; set; }
        public Vector3 EndC { get; set; }
        /// <summary>
        /// Unit vector from StartC to EndC, used by CreateIfcBeam as the extrusion axis.
        /// </summary>
        public Vector3 Dirvec { get; set; }
        public string filepath { get; set; }
        public CMainframe _MF1 { get; set; }

        public void MInitialize(CMainframe AMF1) { _MF1 = AMF1; }

        public void MBeamInfo()
        {
            var credentials = new XbimEditorCredentials
            {
                ApplicationDevelopersName = "ExampleCompany",
                ApplicationFullName = "WinForms IFC Beam Generator",
                ApplicationIdentifier = "WFBEAM",
                ApplicationVersion = "1.0",
                EditorsFamilyName = "Doe",
                EditorsGivenName = "John",
                EditorsOrganisationName = "ExampleCompany"
            };

            // The store and its transaction are both disposed at the end of these using blocks, so
            // SaveAs must run inside the outer block.
            using (var model = IfcStore.Create(credentials, Xbim.Common.Step21.XbimSchemaVersion.Ifc4x1, Xbim.IO.XbimStoreType.EsentDatabase))
            {
                using (var txn = model.BeginTransaction("Create Beam"))
                {
                    var project = model.Instances.New<IfcProject>(p =>
                    {
                        p.Name = "Beam Project";
                        p.Initialize(Xbim.Common.ProjectUnits.SIUnitsUK);
                    });

                    var site = model.Instances.New<IfcSite>();
                    var building = model.Instances.New<IfcBuilding>();
                    var storey = model.Instances.New<IfcBuildingStorey>();

                    // Three aggregation links build the chain project > site > building > storey.
                    // Each beam is later contained in the storey at the bottom of this chain.
                    model.Instances.New<IfcRelAggregates>(r =>
                    {
                        r.RelatingObject = project;
                        r.RelatedObjects.Add(site);
                    });
                    model.Instances.New<IfcRelAggregates>(r =>
                    {
                        r.RelatingObject = site;
                        r.RelatedObjects.Add(building);
                    });
                    model.Instances.New<IfcRelAggregates>(r =>
                    {
                        r.RelatingObject = building;
                        r.RelatedObjects.Add(storey);
                    });

                    // One shared 3D context, whose world coordinate system defaults to the origin.
                    // Every beam's body representation points to it.
                    var context = model.Instances.New<IfcGeometricRepresentationContext>(c =>
                    {
                        c.ContextType = "Model";
                        c.CoordinateSpaceDimension = 3;
                        c.Precision = 1e-5;
                        c.WorldCoordinateSystem = model.Instances.New<IfcAxis2Placement3D>();
                    });
                    project.RepresentationContexts.Add(context);

                    foreach (var Beam in _MF1.CBD1._Beams)
                    {
                        // Example: Startcord (0,0,0) and Endcord (3,0,4) with zero offsets give a
                        // span of 5 and Dirvec (0.6, 0, 0.8).
                        StartC = Beam.Startcord + Beam.StartOffset;
                        EndC = Beam.Endcord + Beam.EndOffset;

                        float length = (EndC - StartC).Length;
                        Dirvec = (EndC - StartC) / length;

                        // The direction is taken from the unscaled span, and only the extrusion
                        // depth is multiplied by 1000. The 5-unit example above becomes 5000.
                        // CreateIfcBeam scales the start point by the same factor.
                        length = length * 1000;

                        CreateIfcBeam(model, context, storey, length,
                                      Beam.D, Beam.Bf, Beam.Tw, Beam.Tf,
                                      Beam.BetaV, Beam.ProfileType);
                    }

                    // Commit runs before SaveAs so that the created entities are kept in the store
                    // that gets written.
                    txn.Commit();
                }

                model.SaveAs(filepath);
            }
        }

        /// <summary>
        /// Builds one IfcBeam: a profile chosen by profiletype, extruded along local Z by
        /// beamLength, then placed at StartC with its local Z turned onto Dirvec. beta rotates the
        /// profile about that axis. The method adds entities to the open transaction of model and
        /// returns nothing.
        /// </summary>
        public void CreateIfcBeam(IfcStore model, IfcGeometricRepresentationContext context, IfcBuildingStorey storey, float beamLength, float beamDepth, float flangeWidth, float webThickness, float flangeThickness, String beta, String profiletype)
        {
            IfcProfileDef profile = null;
            if (profiletype == "S1")
            {
                profile = model.Instances.New<IfcRectangleProfileDef>(p =>
                {
                    p.ProfileType = Xbim.Ifc4.Interfaces.IfcProfileTypeEnum.AREA;
                    p.XDim = flangeWidth;
                    p.YDim = beamDepth;
                });
            }
            else if (profiletype == "S2")
            {
                profile = model.Instances.New<IfcCircleProfileDef>(p =>
                {
                    p.ProfileType = Xbim.Ifc4.Interfaces.IfcProfileTypeEnum.AREA;
                    // D is the diameter, so the radius is half of it.
                    p.Radius = beamDepth / 2;
                });
            }
            else if (profiletype == "S3")
            {
                profile = model.Instances.New<IfcLShapeProfileDef>(p =>
                {
                    p.ProfileType = Xbim.Ifc4.Interfaces.IfcProfileTypeEnum.AREA;
                    p.Depth = beamDepth;
                    p.Width = flangeWidth;
                    p.Thickness = flangeThickness;
                });
            }
            else if (profiletype == "S4")
            {
                profile = model.Instances.New<IfcCShapeProfileDef>(p =>
                {
                    p.ProfileType = Xbim.Ifc4.Interfaces.IfcProfileTypeEnum.AREA;
                    p.Width = flangeWidth;
                    p.Depth = beamDepth;
                    p.WallThickness = webThickness;
                    p.Girth = flangeThickness;
                });
            }
            else if (profiletype == "S5")
            {
                profile = model.Instances.New<IfcIShapeProfileDef>(p =>
                {
                    p.ProfileType = Xbim.Ifc4.Interfaces.IfcProfileTypeEnum.AREA;
                    p.OverallWidth = flangeWidth;
                    p.OverallDepth = beamDepth;
                    p.WebThickness = webThickness;
                    p.FlangeThickness = flangeThickness;
                });
            }
            else
            {
                profile = model.Instances.New<IfcIShapeProfileDef>(p =>
                {
                    p.ProfileType = Xbim.Ifc4.Interfaces.IfcProfileTypeEnum.AREA;
                    p.OverallWidth = flangeWidth;
                    p.OverallDepth = beamDepth;
                    p.WebThickness = webThickness;
                    p.FlangeThickness = flangeThickness;
                });
            }

            // The solid is extruded along its own local +Z from the local origin. The placement
            // below then turns local Z onto the beam direction, so the extrusion runs from start
            // to end.
            var direction = model.Instances.New<IfcDirection>();
            direction.SetXYZ(0, 0, 1);

            var solid = model.Instances.New<IfcExtrudedAreaSolid>(s =>
            {
                s.SweptArea = profile;
                s.Depth = beamLength;
                s.ExtrudedDirection = direction;
                s.Position = model.Instances.New<IfcAxis2Placement3D>(p =>
                {
                    p.Location = model.Instances.New<IfcCartesianPoint>(pt =>
                    {
                        pt.SetXYZ(0.0, 0.0, 0.0);
                    });
                });
            });

            // The body is tagged as a swept solid in the shared context and holds only this solid.
            var shapeRep = model.Instances.New<IfcShapeRepresentation>(r =>
            {
                r.ContextOfItems = context;
                r.RepresentationIdentifier = "Body";
                r.RepresentationType = "SweptSolid";
                r.Items.Add(solid);
            });

            // Rotates y about axis by angle radians using Rodrigues' formula: y·cos + (axis ×
            // y)·sin + axis·(axis·y)·(1 − cos). axis must be a unit vector for the result to keep
            // y's length.
            XbimVector3D RotateAroundAxis(XbimVector3D y, XbimVector3D axis, double angle)
            {
                double cosA = Math.Cos(angle);
                double sinA = Math.Sin(angle);
                double dot = y.X * axis.X + y.Y * axis.Y + y.Z * axis.Z;

                return new XbimVector3D(
                    y.X * cosA + (axis.Y * y.Z - axis.Z * y.Y) * sinA + axis.X * dot * (1 - cosA),
                    y.Y * cosA + (axis.Z * y.X - axis.X * y.Z) * sinA + axis.Y * dot * (1 - cosA),
                    y.Z * cosA + (axis.X * y.Y - axis.Y * y.X) * sinA + axis.Z * dot * (1 - cosA)
                );
            }

            var shape = model.Instances.New<IfcProductDefinitionShape>();
            shape.Representations.Add(shapeRep);

            // Y and Z are swapped here and for the axis below, so the model's Y component is
            // written as the IFC Z component. Example: Dirvec (0.6, 0, 0.8) becomes axis (0.6,
            // 0.8, 0).
            double startX = StartC.X;
            double startY = StartC.Z;
            double startZ = StartC.Y;


            double axisX = Dirvec.X;
            double axisY = Dirvec.Z;
            double axisZ = Dirvec.Y;


            var axisVec = new XbimVector3D(axisX, axisY, axisZ);

            // Normalises the axis again. A zero vector is left unchanged rather than divided by
            // zero.
            double effMag = Math.Sqrt(axisVec.X * axisVec.X + axisVec.Y * axisVec.Y + axisVec.Z * axisVec.Z);
            if (effMag > 0)
            {
                axisVec = new XbimVector3D(axisVec.X / effMag, axisVec.Y / effMag, axisVec.Z / effMag);
            }

            XbimVector3D refDirVec;
            // For a near-vertical axis, the cross product with world Z would be near zero, so
            // world Y is used as the reference direction instead.
            if (Math.Abs(axisVec.Z) > 0.99)
            {
                refDirVec = new XbimVector3D(0, 1, 0);
            }
            else
            {
                XbimVector3D worldZ = new XbimVector3D(0, 0, 1);
                // axis × worldZ is horizontal and perpendicular to the axis. For axis (0.6, 0.8,
                // 0) it gives (0.8, −0.6, 0), which is already unit length.
                refDirVec = axisVec.CrossProduct(worldZ);
                double mag = Math.Sqrt(refDirVec.X * refDirVec.X + refDirVec.Y * refDirVec.Y + refDirVec.Z * refDirVec.Z);
                if (mag > 0)
                {
                    refDirVec = new XbimVector3D(refDirVec.X / mag, refDirVec.Y / mag, refDirVec.Z / mag);
                }
            }

            double angleD = 0;
            // If beta is not a number, TryParse leaves angleD at 0, so the section is not rotated.
            double.TryParse(beta, out angleD);
            double angleRad = angleD * Math.PI / 180.0;

            // Turns the reference direction about the beam axis by beta. Continuing the example
            // with beta "90": (0.8, −0.6, 0) becomes (0, 0, −1), because axis·ref is 0 and axis ×
            // ref is (0, 0, −1).
            refDirVec = RotateAroundAxis(refDirVec, axisVec, angleRad);

            // Renormalises to remove rounding drift, so the placement gets unit directions.
            double refMag = Math.Sqrt(refDirVec.X * refDirVec.X + refDirVec.Y * refDirVec.Y + refDirVec.Z * refDirVec.Z);
            if (refMag > 0)
            {
                refDirVec = new XbimVector3D(refDirVec.X / refMag, refDirVec.Y / refMag, refDirVec.Z / refMag);
            }

            var placement = model.Instances.New<IfcLocalPlacement>(lp =>
            {
                lp.RelativePlacement = model.Instances.New<IfcAxis2Placement3D>(a =>
                {
                    a.Location = model.Instances.New<IfcCartesianPoint>(p =>
                    {
                        // The start point is scaled by 1000, matching the scaling of the extrusion
                        // length in MBeamInfo.
                        p.SetXYZ(startX * 1000, startY * 1000, startZ * 1000);
                    });

                    a.Axis = model.Instances.New<IfcDirection>(d =>
                    {
                        d.SetXYZ(axisVec.X, axisVec.Y, axisVec.Z);
                    });

                    // RefDirection sets the local X axis, so beta turns the profile's width
                    // direction about the beam.
                    a.RefDirection = model.Instances.New<IfcDirection>(d =>
                    {
                        d.SetXYZ(refDirVec.X, refDirVec.Y, refDirVec.Z);
                    });
                });
            });

            var beam = model.Instances.New<Xbim.Ifc4.SharedBldgElements.IfcBeam>(b =>
            {
                b.Name = profiletype + " Beam";
                b.ObjectPlacement = placement;
                b.Representation = shape;
            });

            // Each beam gets its own containment relation to the storey.
            model.Instances.New<IfcRelContainedInSpatialStructure>(r =>
            {
                r.RelatingStructure = storey;
                r.RelatedElements.Add(beam);
            });
        }
    }
}
