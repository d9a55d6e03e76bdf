/*
 * Internal contract that returns the FamilySymbol an import works with.
 */
namespace BIMTools.ExtCommands.BTS_ImportExcel.Abstractions
{
    using Autodesk.Revit.DB;

    internal interface IFamilySimbolService
    {
        FamilySymbol GetFamilySimbol();
    }
}
