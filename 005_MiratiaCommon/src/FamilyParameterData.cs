/*
 * Carries a set of configurable names, one string property each with no default, so every one is
 * null until assigned. CableTrayData passes Bundle to LookupParameter, so there it must be the
 * exact name of a parameter on the tray or fitting.
 */
namespace Miratia.Common
{
    public class FamilyParameterData
    {
        /// <summary>
        /// A name that matches no parameter makes CableTrayData store Bundle as an empty string.
        /// </summary>
        public string Bundle { get; set; }
        public string CableLength { get; set; }
        public string CableMark { get; set; }
        public string CableNumberAndCrossSectionOfConductors { get; set; }
        public string CleanFloorElevation { get; set; }
        public string CoefficientPower { get; set; }
        public string ElectricalPower { get; set; }
        public string Elevation { get; set; }
        public string Grouping { get; set; }
        public string GroupName { get; set; }
        public string IdRevitLink { get; set; }
        public string IdSource { get; set; }
        public string InfoAboutLamps { get; set; }
        public string Journal { get; set; }
        public string KnkCableTrayOccupancy { get; set; }
        public string KnkCircuitNumber { get; set; }
        public string KnkVolumeOfCombustibleMass { get; set; }
        public string KnkWeightSectionMass { get; set; }
        public string LayoutMethod { get; set; }
        public string LevelName { get; set; }
        public string LoadName { get; set; }
        public string Manufacturer { get; set; }
        public string Mass { get; set; }
        public string Name { get; set; }
        public string NameRevitLink { get; set; }
        public string Note { get; set; }
        public string NumberOfTheOutgoingCircuit { get; set; }
        public string NumberOfTheSupplyCircuit { get; set; }
        public string NumOfPoles { get; set; }
        public string Position { get; set; }
        public string ProductCode { get; set; }
        public string Quantity { get; set; }
        public string QuantityText { get; set; }
        public string RelativeElevation { get; set; }
        public string Sorting { get; set; }
        public string SpaceArea { get; set; }
        public string SpaceName { get; set; }
        public string SpaceNumber { get; set; }
        public string TaskTransfer { get; set; }
        public string TypeMark { get; set; }
        public string Units { get; set; }
        public string Voltage { get; set; }
    }
}
