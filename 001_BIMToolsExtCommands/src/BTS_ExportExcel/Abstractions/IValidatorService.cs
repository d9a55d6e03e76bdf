/*
 * Contract for boolean pre-run checks on the active view and on Excel availability.
 */
namespace BIMTools.ExtCommands.BTS_ExportExcel.Abstractions
{
    public interface IValidatorService
    {
        bool CheckActiveView();
        bool CheckInstalExcel();
    }
}
