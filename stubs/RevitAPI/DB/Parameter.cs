// Stand-in of Revit's API (Autodesk.Revit.DB): parameters held in memory, looked up by name,
// BuiltInParameter or shared-parameter Guid.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Autodesk.Revit.DB
{
    public class ForgeTypeId : IEquatable<ForgeTypeId>
    {
        public ForgeTypeId(string typeId) { TypeId = typeId ?? ""; }
        public string TypeId { get; }
        public bool Equals(ForgeTypeId other) => other != null && other.TypeId == TypeId;
        public override bool Equals(object obj) => Equals(obj as ForgeTypeId);
        public override int GetHashCode() => TypeId.GetHashCode();
        public override string ToString() => TypeId;
        public static bool operator ==(ForgeTypeId a, ForgeTypeId b) => a is null ? b is null : a.Equals(b);
        public static bool operator !=(ForgeTypeId a, ForgeTypeId b) => !(a == b);
    }

    public abstract class Definition
    {
        public string Name { get; set; }
        public BuiltInParameterGroup ParameterGroup { get; set; } = BuiltInParameterGroup.INVALID;
        public ForgeTypeId DataType { get; set; } = SpecTypeId.String.Text;
        public ForgeTypeId GetDataType() => DataType;
        public ForgeTypeId GetGroupTypeId() => GroupTypeId.FromGroup(ParameterGroup);
    }

    public class InternalDefinition : Definition
    {
        public BuiltInParameter BuiltInParameter { get; set; } = BuiltInParameter.INVALID;
        public bool VariesAcrossGroups { get; private set; }
        public ElementId Id { get; set; } = ElementId.InvalidElementId;

        public ElementId SetAllowVaryBetweenGroups(Document document, bool allowVaryBetweenGroups)
        {
            VariesAcrossGroups = allowVaryBetweenGroups;
            return Id;
        }
    }

    public class Parameter
    {
        private object _value;

        public Parameter(Element element, Definition definition, StorageType storageType, object value = null)
        {
            Element = element;
            Definition = definition;
            StorageType = storageType;
            _value = value;
            HasValue = value != null;
        }

        public Element Element { get; }
        public Definition Definition { get; }
        public StorageType StorageType { get; }
        public bool IsReadOnly { get; set; }
        public bool HasValue { get; private set; }
        public Guid? SharedGuid { get; set; }

        public string AsString() => StorageType == StorageType.String ? _value as string : null;
        public int AsInteger() => StorageType == StorageType.Integer && _value != null ? Convert.ToInt32(_value) : 0;
        public double AsDouble() => StorageType == StorageType.Double && _value != null ? Convert.ToDouble(_value) : 0;
        public ElementId AsElementId() => StorageType == StorageType.ElementId ? _value as ElementId ?? ElementId.InvalidElementId : null;

        /// <summary>
        /// Apart from voltage, this stub writes the raw internal number with the invariant culture.
        /// Revit formats the value in the document's display units, with the unit symbol.
        /// </summary>
        public string AsValueString()
        {
            switch (StorageType)
            {
                case StorageType.String: return AsString();
                case StorageType.Integer: return HasValue ? AsInteger().ToString(CultureInfo.InvariantCulture) : null;
                // A voltage is shown in volts with its unit, as in a Russian Revit ("400 В").
                case StorageType.Double when (Definition as InternalDefinition)?.BuiltInParameter == BuiltInParameter.RBS_ELEC_VOLTAGE:
                    return HasValue ? Math.Round(UnitUtils.ConvertFromInternalUnits(AsDouble(), UnitTypeId.Volts)).ToString(CultureInfo.InvariantCulture) + " В" : null;
                case StorageType.Double: return HasValue ? AsDouble().ToString(CultureInfo.InvariantCulture) : null;
                case StorageType.ElementId:
                    var id = AsElementId();
                    return id == null || id == ElementId.InvalidElementId ? null : Element?.Document?.GetElement(id)?.Name ?? id.ToString();
                default: return null;
            }
        }

        private bool SetValue(object value, StorageType type)
        {
            if (IsReadOnly)
                throw new Exceptions.InvalidOperationException($"The parameter '{Definition.Name}' is read-only.");
            // A value of another storage type is not written, and Set says so by returning false.
            if (type != StorageType)
                return false;
            var doc = Element?.Document;
            doc?.CheckModifiable();
            var old = _value;
            var had = HasValue;
            doc?.Undo.Add(() => { _value = old; HasValue = had; });
            _value = value;
            HasValue = true;
            return true;
        }

        public bool Set(string value) => SetValue(value, StorageType.String);
        public bool Set(int value) => SetValue(value, StorageType.Integer);
        public bool Set(double value) => SetValue(value, StorageType.Double);
        public bool Set(ElementId value) => SetValue(value, StorageType.ElementId);

        /// <summary>Value as stored, for the host's model file.</summary>
        public object RawValue => _value;
    }

    public class ParameterSet : List<Parameter>
    {
        public ParameterSet(IEnumerable<Parameter> items) : base(items) { }
    }

    public static class UnitTypeId
    {
        public static ForgeTypeId Meters { get; } = new ForgeTypeId("autodesk.unit.unit:meters-1.0.1");
        public static ForgeTypeId Millimeters { get; } = new ForgeTypeId("autodesk.unit.unit:millimeters-1.0.1");
        public static ForgeTypeId Watts { get; } = new ForgeTypeId("autodesk.unit.unit:watts-1.0.1");
        public static ForgeTypeId Volts { get; } = new ForgeTypeId("autodesk.unit.unit:volts-1.0.0");
    }

    public static class SpecTypeId
    {
        public static ForgeTypeId Currency { get; } = new ForgeTypeId("autodesk.spec.aec:currency-2.0.0");

        public static class String
        {
            public static ForgeTypeId Text { get; } = new ForgeTypeId("autodesk.spec.aec:text-2.0.0");
        }
    }

    public static class GroupTypeId
    {
        public static ForgeTypeId Constraints { get; } = new ForgeTypeId("autodesk.parameter.group:constraints-1.0.0");
        public static ForgeTypeId Data { get; } = new ForgeTypeId("autodesk.parameter.group:data-1.0.0");
        public static ForgeTypeId EnergyAnalysis { get; } = new ForgeTypeId("autodesk.parameter.group:energyAnalysis-1.0.0");
        public static ForgeTypeId General { get; } = new ForgeTypeId("autodesk.parameter.group:general-1.0.0");
        public static ForgeTypeId Geometry { get; } = new ForgeTypeId("autodesk.parameter.group:geometry-1.0.0");
        public static ForgeTypeId IdentityData { get; } = new ForgeTypeId("autodesk.parameter.group:identityData-1.0.0");
        public static ForgeTypeId Materials { get; } = new ForgeTypeId("autodesk.parameter.group:materials-1.0.0");
        public static ForgeTypeId Phasing { get; } = new ForgeTypeId("autodesk.parameter.group:phasing-1.0.0");
        public static ForgeTypeId Structural { get; } = new ForgeTypeId("autodesk.parameter.group:structural-1.0.0");
        public static ForgeTypeId Text { get; } = new ForgeTypeId("autodesk.parameter.group:text-1.0.0");
        public static ForgeTypeId ElectricalCircuiting { get; } = new ForgeTypeId("autodesk.parameter.group:electricalCircuiting-1.0.0");

        /// <summary>
        /// Only these four groups map to an id here, and every other group gives an empty id. Revit
        /// has a group id for each built-in group.
        /// </summary>
        internal static ForgeTypeId FromGroup(BuiltInParameterGroup group)
        {
            switch (group)
            {
                case BuiltInParameterGroup.PG_DATA: return Data;
                case BuiltInParameterGroup.PG_GEOMETRY: return Geometry;
                case BuiltInParameterGroup.PG_ELECTRICAL_CIRCUITING: return ElectricalCircuiting;
                case BuiltInParameterGroup.PG_GENERAL: return General;
                default: return new ForgeTypeId("");
            }
        }
    }

    public static class LabelUtils
    {
        /// <summary>The user-visible name of a data type, as the Russian Revit shows it.</summary>
        public static string GetLabelForSpec(ForgeTypeId specTypeId)
        {
            // This stub gives a label only for text and throws for any other spec. Revit returns a
            // label for every spec.
            if (specTypeId == SpecTypeId.String.Text) return "Текст";
            throw new Exceptions.ArgumentException("The data type has no label.");
        }
    }

    public static class UnitUtils
    {
        private static double Factor(ForgeTypeId unit)
        {
            if (unit == UnitTypeId.Millimeters) return 304.8;
            if (unit == UnitTypeId.Meters) return 0.3048;
            // Revit keeps power in kg·ft²/s³; currency is kept as given.
            if (unit == UnitTypeId.Watts) return 0.09290304;
            // Volts likewise (kg·ft²/(s³·A)).
            if (unit == UnitTypeId.Volts) return 0.09290304;
            // Any unit other than the four above is returned with factor 1, so the value passes
            // through unchanged. Revit applies each unit's own scale.
            return 1.0;
        }

        public static double ConvertFromInternalUnits(double value, ForgeTypeId unit) => value * Factor(unit);
        public static double ConvertToInternalUnits(double value, ForgeTypeId unit) => value / Factor(unit);
    }
}
