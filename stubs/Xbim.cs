// Stand-in for the Xbim IFC toolkit, which no registry serves here: only the types and members that
// CIFCExporter calls. IfcStore keeps the entities in memory, numbers them #1, #2, ... in creation
// order and SaveAs writes them as an ISO 10303-21 (STEP) file, attributes in IFC4 schema order.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Xbim.Common;
using Xbim.Common.Step21;
using Xbim.Ifc4.GeometricConstraintResource;
using Xbim.Ifc4.GeometryResource;
using Xbim.Ifc4.Interfaces;
using Xbim.Ifc4.ProductExtension;
using Xbim.Ifc4.ProfileResource;
using Xbim.Ifc4.RepresentationResource;

namespace Xbim.Common.Step21
{
    /// <summary>
    /// Only Ifc4x1 exists here; Xbim's XbimSchemaVersion also has Ifc2X3, Ifc4 and other members.
    /// </summary>
    public enum XbimSchemaVersion { Ifc4x1 }
}

namespace Xbim.IO
{
    public enum XbimStoreType { EsentDatabase }
}

namespace Xbim.Common
{
    public enum ProjectUnits { SIUnitsUK }

    /// <summary>An entity of the model; Attributes lists its values in schema order.</summary>
    public abstract class PersistEntity
    {
        /// <summary>Written as * for an attribute that the schema derives.</summary>
        internal static readonly object Derived = new object();
        public int EntityLabel { get; internal set; }
        public Ifc.IfcStore Model { get; internal set; }
        internal abstract IEnumerable<object> Attributes { get; }
    }

    public class EntityCollection
    {
        private readonly Ifc.IfcStore _model;
        internal readonly List<PersistEntity> _entities = new List<PersistEntity>();
        internal EntityCollection(Ifc.IfcStore model) { _model = model; }

        public T New<T>() where T : PersistEntity, new() => New<T>(null);

        /// <summary>
        /// Entities are created whether or not a transaction is open, unlike Xbim, which throws
        /// when no transaction is running.
        /// </summary>
        public T New<T>(Action<T> init) where T : PersistEntity, new()
        {
            var entity = new T { Model = _model, EntityLabel = _entities.Count + 1 };
            _entities.Add(entity);
            init?.Invoke(entity);
            return entity;
        }
    }

    /// <summary>Entities made inside a transaction that is disposed without Commit are dropped.</summary>
    public class Transaction : IDisposable
    {
        private readonly EntityCollection _instances;
        private readonly int _countAtStart;
        private bool _committed;
        internal Transaction(EntityCollection instances)
        {
            _instances = instances;
            _countAtStart = instances._entities.Count;
        }
        public void Commit() { _committed = true; }
        public void Dispose()
        {
            if (!_committed)
                _instances._entities.RemoveRange(_countAtStart, _instances._entities.Count - _countAtStart);
        }
    }
}

namespace Xbim.Common.Geometry
{
    public struct XbimVector3D
    {
        public double X, Y, Z;
        public XbimVector3D(double x, double y, double z) { X = x; Y = y; Z = z; }
        public XbimVector3D CrossProduct(XbimVector3D v) =>
            new XbimVector3D(Y * v.Z - Z * v.Y, Z * v.X - X * v.Z, X * v.Y - Y * v.X);
    }
}

namespace Xbim.Ifc
{
    public class XbimEditorCredentials
    {
        public string ApplicationDevelopersName { get; set; }
        public string ApplicationFullName { get; set; }
        public string ApplicationIdentifier { get; set; }
        public string ApplicationVersion { get; set; }
        public string EditorsFamilyName { get; set; }
        public string EditorsGivenName { get; set; }
        public string EditorsOrganisationName { get; set; }
    }

    public class IfcStore : IDisposable
    {
        private readonly XbimEditorCredentials _credentials;
        private readonly XbimSchemaVersion _schema;
        public EntityCollection Instances { get; }

        private IfcStore(XbimEditorCredentials credentials, XbimSchemaVersion schema)
        {
            _credentials = credentials;
            _schema = schema;
            Instances = new EntityCollection(this);
        }

        /// <summary>The model is always held in memory, whatever store type is asked for.</summary>
        public static IfcStore Create(XbimEditorCredentials credentials, XbimSchemaVersion schema, IO.XbimStoreType storeType)
            => new IfcStore(credentials, schema);

        public Transaction BeginTransaction(string name) => new Transaction(Instances);

        /// <summary>
        /// Always writes STEP text whatever the extension, unlike Xbim's SaveAs, which chooses IFC,
        /// ifcXML or zipped output from the file extension.
        /// </summary>
        public void SaveAs(string path)
        {
            var c = _credentials;
            using (var w = new StreamWriter(path))
            {
                w.WriteLine("ISO-10303-21;");
                w.WriteLine("HEADER;");
                w.WriteLine("FILE_DESCRIPTION(('ViewDefinition [DesignTransferView]'),'2;1');");
                w.WriteLine("FILE_NAME({0},{1},({2}),({3}),{4},{5},$);", Format(Path.GetFileName(path)),
                    Format(DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss")), Format(c.EditorsGivenName + " " + c.EditorsFamilyName),
                    Format(c.EditorsOrganisationName), Format(c.ApplicationDevelopersName),
                    Format(c.ApplicationFullName + " " + c.ApplicationVersion));
                w.WriteLine("FILE_SCHEMA(({0}));", Format(_schema.ToString().ToUpperInvariant()));
                w.WriteLine("ENDSEC;");
                w.WriteLine("DATA;");
                foreach (var e in Instances._entities)
                    w.WriteLine("#{0}={1}({2});", e.EntityLabel, e.GetType().Name.ToUpperInvariant(),
                        string.Join(",", e.Attributes.Select(Format)));
                w.WriteLine("ENDSEC;");
                w.WriteLine("END-ISO-10303-21;");
            }
        }

        private static string Format(object value)
        {
            switch (value)
            {
                case null: return "$";
                case PersistEntity e: return "#" + e.EntityLabel;
                case string s: return "'" + s.Replace("'", "''") + "'";
                case Enum en: return "." + en.ToString().ToUpperInvariant() + ".";
                case double d:
                    string r = d.ToString("R", CultureInfo.InvariantCulture);
                    if (r.Contains(".")) return r;
                    int exp = r.IndexOf('E');
                    return exp < 0 ? r + "." : r.Insert(exp, ".");
                case IList list: return list.Count == 0 ? "$" : "(" + string.Join(",", list.Cast<object>().Select(Format)) + ")";
                default:
                    return value == PersistEntity.Derived ? "*" : Convert.ToString(value, CultureInfo.InvariantCulture);
            }
        }

        public void Dispose() { }
    }
}

namespace Xbim.Ifc4.Interfaces
{
    public enum IfcProfileTypeEnum { AREA }
    public enum IfcUnitEnum { LENGTHUNIT }
    public enum IfcSIPrefix { MILLI }
    public enum IfcSIUnitName { METRE }
}

namespace Xbim.Ifc4.Kernel
{
    public abstract class IfcRoot : PersistEntity
    {
        private const string Base64 = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz_$";

        /// <summary>A new GUID in the 22-character IFC form: 2 bits, then 21 groups of 6 bits.</summary>
        public string GlobalId { get; set; } = NewGlobalId();
        public string Name { get; set; }
        public string Description { get; set; }

        private static string NewGlobalId()
        {
            var value = new System.Numerics.BigInteger(Guid.NewGuid().ToByteArray().Concat(new byte[] { 0 }).ToArray());
            var chars = new char[22];
            for (int i = 21; i >= 0; i--)
            {
                chars[i] = Base64[(int)(value % 64)];
                value /= 64;
            }
            return new string(chars);
        }

        /// <summary>
        /// OwnerHistory is always written as $ here. Xbim's IfcStore, given editor credentials,
        /// attaches an IfcOwnerHistory to each new IfcRoot entity, whereas here the credentials
        /// reach only the FILE_NAME header.
        /// </summary>
        internal override IEnumerable<object> Attributes => new object[] { GlobalId, null, Name, Description };
    }

    public abstract class IfcObject : IfcRoot
    {
        internal override IEnumerable<object> Attributes => base.Attributes.Concat(new object[] { null });
    }

    public class IfcProject : IfcObject
    {
        public List<IfcGeometricRepresentationContext> RepresentationContexts { get; } = new List<IfcGeometricRepresentationContext>();
        public IfcUnitAssignment UnitsInContext { get; set; }

        /// <summary>SIUnitsUK: lengths in millimetres.</summary>
        public void Initialize(ProjectUnits units)
        {
            // Adds only a millimetre length unit, whereas Xbim's Initialize also assigns area,
            // volume, angle and further SI units.
            UnitsInContext = Model.Instances.New<IfcUnitAssignment>(a =>
                a.Units.Add(Model.Instances.New<IfcSIUnit>(u =>
                {
                    u.UnitType = IfcUnitEnum.LENGTHUNIT;
                    u.Prefix = IfcSIPrefix.MILLI;
                    u.Name = IfcSIUnitName.METRE;
                })));
        }

        internal override IEnumerable<object> Attributes =>
            base.Attributes.Concat(new object[] { null, null, RepresentationContexts, UnitsInContext });
    }

    public class IfcRelAggregates : IfcRoot
    {
        public IfcObject RelatingObject { get; set; }
        public List<IfcObject> RelatedObjects { get; } = new List<IfcObject>();
        internal override IEnumerable<object> Attributes => base.Attributes.Concat(new object[] { RelatingObject, RelatedObjects });
    }

    public abstract class IfcProduct : IfcObject
    {
        public IfcLocalPlacement ObjectPlacement { get; set; }
        public IfcProductDefinitionShape Representation { get; set; }
        internal override IEnumerable<object> Attributes => base.Attributes.Concat(new object[] { ObjectPlacement, Representation });
    }

    public class IfcUnitAssignment : PersistEntity
    {
        public List<IfcSIUnit> Units { get; } = new List<IfcSIUnit>();
        internal override IEnumerable<object> Attributes => new object[] { Units };
    }

    public class IfcSIUnit : PersistEntity
    {
        public IfcUnitEnum UnitType { get; set; }
        public IfcSIPrefix Prefix { get; set; }
        public IfcSIUnitName Name { get; set; }
        internal override IEnumerable<object> Attributes => new object[] { Derived, UnitType, Prefix, Name };
    }
}

namespace Xbim.Ifc4.ProductExtension
{
    using Xbim.Ifc4.Kernel;

    /// <summary>Site, building and storey: LongName, CompositionType, then Extra unset attributes.</summary>
    public abstract class IfcSpatialStructureElement : IfcProduct
    {
        internal abstract int Extra { get; }
        internal override IEnumerable<object> Attributes => base.Attributes.Concat(new object[2 + Extra]);
    }

    public class IfcSite : IfcSpatialStructureElement { internal override int Extra => 5; }
    public class IfcBuilding : IfcSpatialStructureElement { internal override int Extra => 3; }
    public class IfcBuildingStorey : IfcSpatialStructureElement { internal override int Extra => 1; }

    public class IfcRelContainedInSpatialStructure : IfcRoot
    {
        public List<IfcProduct> RelatedElements { get; } = new List<IfcProduct>();
        public IfcSpatialStructureElement RelatingStructure { get; set; }
        internal override IEnumerable<object> Attributes => base.Attributes.Concat(new object[] { RelatedElements, RelatingStructure });
    }
}

namespace Xbim.Ifc4.SharedBldgElements
{
    public class IfcBeam : Kernel.IfcProduct
    {
        internal override IEnumerable<object> Attributes => base.Attributes.Concat(new object[] { null, null });
    }
}

namespace Xbim.Ifc4.GeometryResource
{
    public class IfcCartesianPoint : PersistEntity
    {
        public List<double> Coordinates { get; } = new List<double>();
        public void SetXYZ(double x, double y, double z) { Coordinates.Clear(); Coordinates.AddRange(new[] { x, y, z }); }
        internal override IEnumerable<object> Attributes => new object[] { Coordinates };
    }

    public class IfcDirection : PersistEntity
    {
        public List<double> DirectionRatios { get; } = new List<double>();
        public void SetXYZ(double x, double y, double z) { DirectionRatios.Clear(); DirectionRatios.AddRange(new[] { x, y, z }); }
        internal override IEnumerable<object> Attributes => new object[] { DirectionRatios };
    }

    public class IfcAxis2Placement3D : PersistEntity
    {
        public IfcCartesianPoint Location { get; set; }
        public IfcDirection Axis { get; set; }
        public IfcDirection RefDirection { get; set; }
        internal override IEnumerable<object> Attributes => new object[] { Location, Axis, RefDirection };
    }
}

namespace Xbim.Ifc4.GeometricConstraintResource
{
    public class IfcLocalPlacement : PersistEntity
    {
        public IfcAxis2Placement3D RelativePlacement { get; set; }
        internal override IEnumerable<object> Attributes => new object[] { null, RelativePlacement };
    }
}

namespace Xbim.Ifc4.RepresentationResource
{
    public class IfcGeometricRepresentationContext : PersistEntity
    {
        public string ContextType { get; set; }
        public int CoordinateSpaceDimension { get; set; }
        public double Precision { get; set; }
        public IfcAxis2Placement3D WorldCoordinateSystem { get; set; }
        internal override IEnumerable<object> Attributes =>
            new object[] { null, ContextType, CoordinateSpaceDimension, Precision, WorldCoordinateSystem, null };
    }

    public class IfcShapeRepresentation : PersistEntity
    {
        public IfcGeometricRepresentationContext ContextOfItems { get; set; }
        public string RepresentationIdentifier { get; set; }
        public string RepresentationType { get; set; }
        public List<PersistEntity> Items { get; } = new List<PersistEntity>();
        internal override IEnumerable<object> Attributes =>
            new object[] { ContextOfItems, RepresentationIdentifier, RepresentationType, Items };
    }

    public class IfcProductDefinitionShape : PersistEntity
    {
        public List<IfcShapeRepresentation> Representations { get; } = new List<IfcShapeRepresentation>();
        internal override IEnumerable<object> Attributes => new object[] { null, null, Representations };
    }
}

namespace Xbim.Ifc4.ProfileResource
{
    /// <summary>ProfileType, ProfileName, Position, then each profile's own dimensions.</summary>
    public abstract class IfcProfileDef : PersistEntity
    {
        public IfcProfileTypeEnum ProfileType { get; set; }
        internal abstract object[] Dimensions { get; }
        internal override IEnumerable<object> Attributes => new object[] { ProfileType, null, null }.Concat(Dimensions);
    }

    public class IfcRectangleProfileDef : IfcProfileDef
    {
        public double XDim { get; set; }
        public double YDim { get; set; }
        internal override object[] Dimensions => new object[] { XDim, YDim };
    }

    public class IfcCircleProfileDef : IfcProfileDef
    {
        public double Radius { get; set; }
        internal override object[] Dimensions => new object[] { Radius };
    }

    public class IfcLShapeProfileDef : IfcProfileDef
    {
        public double Depth { get; set; }
        public double Width { get; set; }
        public double Thickness { get; set; }
        internal override object[] Dimensions => new object[] { Depth, Width, Thickness, null, null, null };
    }

    public class IfcCShapeProfileDef : IfcProfileDef
    {
        public double Depth { get; set; }
        public double Width { get; set; }
        public double WallThickness { get; set; }
        public double Girth { get; set; }
        internal override object[] Dimensions => new object[] { Depth, Width, WallThickness, Girth, null };
    }

    public class IfcIShapeProfileDef : IfcProfileDef
    {
        public double OverallWidth { get; set; }
        public double OverallDepth { get; set; }
        public double WebThickness { get; set; }
        public double FlangeThickness { get; set; }
        internal override object[] Dimensions =>
            new object[] { OverallWidth, OverallDepth, WebThickness, FlangeThickness, null, null, null };
    }
}

namespace Xbim.Ifc4.GeometricModelResource
{
    public class IfcExtrudedAreaSolid : PersistEntity
    {
        public IfcProfileDef SweptArea { get; set; }
        public IfcAxis2Placement3D Position { get; set; }
        public IfcDirection ExtrudedDirection { get; set; }
        public double Depth { get; set; }
        internal override IEnumerable<object> Attributes => new object[] { SweptArea, Position, ExtrudedDirection, Depth };
    }
}
