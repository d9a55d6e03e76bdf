/*
 * Sort orders with explicit values 0 to 3: alphabetical in both directions and two orders by id.
 */
namespace BIMTools.ExtCommands.BTS_SetElectricalCircuitsInLine.ViewModels
{
    internal enum SortingMethod
    {
        SortAz = 0,
        SortZa = 1,
        SortId21 = 2,
        SortId12 = 3
    }
}
