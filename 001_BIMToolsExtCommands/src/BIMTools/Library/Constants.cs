/*
 * Holds shared string constants: three Russian labels for the scope of elements to process, and
 * two parameter names that are identical except for their CYNENIA_ or SMNX_ prefix.
 */
namespace BIMTools.Library
{
    public static class Constants
    {
        public const string ProcessElementsInDocument = "Все элементы в модели";
        public const string ProcessElementsOnView = "Все элементы на виде";
        public const string ProcessSelectedElements = "Выбранные элементы";
        public const string ParNameCyneniaNumberOfTheSupplyCircuitGrouped = "CYNENIA_Номер питающей цепи (сгруппированный)";
        public const string ParNameSmnxNumberOfTheSupplyCircuitGrouped = "SMNX_Номер питающей цепи (сгруппированный)";
    }
}
