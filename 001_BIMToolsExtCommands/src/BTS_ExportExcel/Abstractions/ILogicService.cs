/*
 * Contract for a service that runs its work against a given Revit document.
 */
namespace BIMTools.ExtCommands.BTS_ExportExcel.Abstractions
{
    using Autodesk.Revit.DB;
    public interface ILogicService
    {
        void Start(Document doc);
    }
}
