/*
 * Contract for boolean checks on the active view, the electrical systems and the family symbol.
 */
namespace BIMTools.ExtCommands.BTS_SetElectricalCircuitsInLine.Abstractions
{
    using Autodesk.Revit.DB;

    public interface IValidatorService
    {
        bool CheckActiveView();
        bool CheckElectricalSystems();
        bool CheckFamilySymbol();
    }
}
