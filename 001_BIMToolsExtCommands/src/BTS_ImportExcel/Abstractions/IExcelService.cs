/*
 * Contract for listing the sheets of a workbook at a path, reading a sheet's cells as rows of
 * strings, and importing those rows for a family symbol.
 */
namespace BIMTools.ExtCommands.BTS_ImportExcel.Abstractions
{
    using Autodesk.Revit.DB;
    using System.Collections.Generic;

    public interface IExcelService
    {
        void Import(List<List<string>> data, FamilySymbol familySymbol);

        List<string> GetExcelSheets(string path);
        List<List<string>> GetExcelRange(string path, string sheet);
    }
}
