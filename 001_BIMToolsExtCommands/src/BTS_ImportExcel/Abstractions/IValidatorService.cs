/*
 * Contract for boolean checks on the active view, Excel availability and the family symbol.
 */
namespace BIMTools.ExtCommands.BTS_ImportExcel.Abstractions
{
    using Autodesk.Revit.DB;

    public interface IValidatorService
    {
        bool CheckActiveView();
        bool CheckInstalExcel();
        bool CheckFamilySymbol();
    }
}
