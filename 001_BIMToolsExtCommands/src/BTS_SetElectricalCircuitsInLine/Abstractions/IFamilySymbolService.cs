/*
 * Internal contract that supplies the FamilySymbol used by the circuit command.
 */
namespace BIMTools.ExtCommands.BTS_SetElectricalCircuitsInLine.Abstractions
{
    using Autodesk.Revit.DB;

    internal interface IFamilySymbolService
    {
        FamilySymbol GetFamilySymbol();
    }

}
