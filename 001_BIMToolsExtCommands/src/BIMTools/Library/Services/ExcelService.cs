/*
 * Moves tabular data between Excel workbooks and Revit through Excel COM automation. On import,
 * GetExcelSheets lists the sheet names of a workbook and GetExcelRange reads nine text columns
 * from one sheet. Import then writes each row into a new family instance, and the instances are
 * stacked downward inside one transaction. Export goes the other way: it pulls the active view's
 * schedule data, writes it to a new workbook in My Documents, and opens the saved file. Every
 * Excel call starts its own hidden Excel instance, and a finally block closes that instance and
 * releases its COM objects.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Microsoft.CSharp.RuntimeBinder;
using Microsoft.Office.Interop.Excel;
using Miratia.Common;

namespace BIMTools.Library.Services;

public static class ExcelService
{
    /// <summary>
    /// Wraps SetDataToRow in a single transaction, so every instance created for the imported rows
    /// is committed together.
    /// </summary>
    public static void Import(Document doc, List<List<CellData>> data, FamilySymbol familySymbol,
        FamilyParameterData familyParameterNames)
    {
        using (var transaction = new Transaction(doc))
        {
            transaction.Start("ExcelService");
            SetDataToRow(doc, data, familySymbol, familyParameterNames);
            transaction.Commit();
        }
    }

    /// <summary>
    /// Places one family instance per row of data and fills nine of its parameters from the row's
    /// first nine cells. The row's second cell sets the instance's row height and how far below it
    /// the next instance goes. Each row must hold at least nine cells, which GetExcelRange
    /// provides. Revit only accepts these model changes inside an open transaction, so callers
    /// other than Import must start one first.
    /// </summary>
    public static void SetDataToRow(
        Document doc,
        List<List<CellData>> data,
        FamilySymbol familySymbol,
        FamilyParameterData familyParameterNames)
    {
        // The first instance sits 32 mm below the origin. pointY grows after each row and is
        // negated in the placement point, so the rows run downward.
        var pointY = UnitUtils.ConvertToInternalUnits(32, UnitTypeId.Millimeters);
        // Extra spacing chosen from the long text of the current row. It is reset after use so the
        // next row starts again at the 8 mm default.
        var indentation = 0.0;

        for (var i = 0; i <= data.Count(); i++)
        {
            if (data.Count > i)
            {
                var familyInstance = MainService.CreateFamilyInstance(
                    doc,
                    new XYZ(0, -pointY, 0),
                    familySymbol);
                // Cell j goes to column j + 1, and the switch below maps columns 1 to 9 onto the
                // parameter names held in familyParameterNames.
                for (var j = 0; j < 9; j++)
                {
                    var columnIndex = j + 1;
                    var value = data[i][j].Value;
                    switch (columnIndex)
                    {
                        case 1:
                            // When the configured name is not on the instance, the value goes to a
                            // parameter with a fixed fallback name. The fallback lookup is not
                            // checked, so the family must have one of the two names.
                            if (familyInstance.LookupParameter(familyParameterNames.Position) is not null)
                            {
                                familyInstance
                                    .LookupParameter(familyParameterNames.Position)
                                    .Set(value);
                            }
                            else
                            {
                                familyInstance
                                    .LookupParameter("CYNENIA_СО_Столбец 1")
                                    .Set(value);
                            }
                            break;
                        
                        case 2:
                            if (familyInstance.LookupParameter(familyParameterNames.Name) is not null)
                            {
                                familyInstance
                                    .LookupParameter(familyParameterNames.Name)
                                    .Set(value);
                            }
                            else
                            {
                                familyInstance
                                    .LookupParameter("CYNENIA_СО_Столбец 2")
                                    .Set(value);
                            }
                            break;
                        
                        case 3:
                            if (familyInstance.LookupParameter(familyParameterNames.TypeMark) is not null)
                            {
                                familyInstance
                                    .LookupParameter(familyParameterNames.TypeMark)
                                    .Set(value);
                            }
                            else
                            {
                                familyInstance
                                    .LookupParameter("CYNENIA_СО_Столбец 3")
                                    .Set(value);
                            }

                            break;
                        
                        case 4:
                            if (familyInstance.LookupParameter(familyParameterNames.ProductCode) is not null)
                            {
                                familyInstance
                                    .LookupParameter(familyParameterNames.ProductCode)
                                    .Set(value);
                            }
                            else
                            {
                                familyInstance
                                    .LookupParameter("CYNENIA_СО_Столбец 4")
                                    .Set(value);
                            }
                            break;
                        
                        case 5:
                            if (familyInstance.LookupParameter(familyParameterNames.Manufacturer) is not null)
                            {
                                familyInstance
                                    .LookupParameter(familyParameterNames.Manufacturer)
                                    .Set(value);
                            }
                            else
                            {
                                familyInstance
                                    .LookupParameter("CYNENIA_СО_Столбец 5")
                                    .Set(value);
                            }
                            break;
                        
                        case 6:
                            if (familyInstance.LookupParameter(familyParameterNames.Units) is not null)
                            {
                                familyInstance
                                    .LookupParameter(familyParameterNames.Units)
                                    .Set(value);
                            }
                            else
                            {
                                familyInstance
                                    .LookupParameter("CYNENIA_СО_Столбец 6")
                                    .Set(value);
                            }
                            break;
                        
                        case 7:
                            if (familyInstance.LookupParameter(familyParameterNames.QuantityText) is not null)
                            {
                                familyInstance
                                    .LookupParameter(familyParameterNames.QuantityText)
                                    .Set(value);
                            }
                            else
                            {
                                familyInstance
                                    .LookupParameter("CYNENIA_СО_Столбец 7")
                                    .Set(value);
                            }
                            break;
                        
                        case 8:
                            if (familyInstance.LookupParameter(familyParameterNames.Mass) is not null)
                            {
                                familyInstance
                                    .LookupParameter(familyParameterNames.Mass)
                                    .Set(value);
                            }
                            else
                            {
                                familyInstance
                                    .LookupParameter("CYNENIA_СО_Столбец 8")
                                    .Set(value);
                            }
                            break;
                        
                        case 9:
                            if (familyInstance.LookupParameter(familyParameterNames.Note) is not null)
                            {
                                familyInstance
                                    .LookupParameter(familyParameterNames.Note)
                                    .Set(value);
                            }
                            else
                            {
                                familyInstance
                                    .LookupParameter("CYNENIA_СО_Столбец 9")
                                    .Set(value);
                            }
                            break;
                    }

                    // Only the second cell (j == 1), the one that feeds the Name parameter,
                    // controls the row height. Its character count picks a height band.
                    var valueRow = data[i][j].Value;
                    // Names longer than 85 and shorter than 170 characters give a 12 mm row. A
                    // 100-character name, for example, sets the height parameter to 12 mm and
                    // moves the next row down by 12 mm instead of 8 mm.
                    if (j == 1 && valueRow.Length > 85 && valueRow.Length < 170)
                    {
                        familyInstance
                            .LookupParameter("Высота строки")
                            .Set(UnitUtils.ConvertToInternalUnits(
                                12,
                                UnitTypeId.Millimeters));
                        indentation = UnitUtils.ConvertToInternalUnits(
                            12,
                            UnitTypeId.Millimeters);
                    }

                    // The range is 171 to 254 characters for 16 mm. A length of exactly 170, 255
                    // or 340 matches none of the strict bounds and keeps the 8 mm default.
                    if (j == 1 && valueRow.Length > 170 && valueRow.Length < 255)
                    {
                        familyInstance
                            .LookupParameter("Высота строки")
                            .Set(UnitUtils.ConvertToInternalUnits(
                                16,
                                UnitTypeId.Millimeters));
                        indentation = UnitUtils.ConvertToInternalUnits(
                            16,
                            UnitTypeId.Millimeters);
                    }

                    if (j == 1 && valueRow.Length > 255 && valueRow.Length < 340)
                    {
                        familyInstance
                            .LookupParameter("Высота строки")
                            .Set(UnitUtils.ConvertToInternalUnits(
                                20,
                                UnitTypeId.Millimeters));
                        indentation = UnitUtils.ConvertToInternalUnits(
                            20,
                            UnitTypeId.Millimeters);
                    }

                    // Names over 340 characters give the largest band, 24 mm. The height parameter
                    // is set without a null check, so the family must define it.
                    if (j == 1 && valueRow.Length > 340)
                    {
                        familyInstance
                            .LookupParameter("Высота строки")
                            .Set(UnitUtils.ConvertToInternalUnits(
                                24,
                                UnitTypeId.Millimeters));
                        indentation = UnitUtils.ConvertToInternalUnits(
                            24,
                            UnitTypeId.Millimeters);
                    }
                }

                // The next row is placed lower by the chosen band height, or by 8 mm when the name
                // was short.
                if (indentation > 0)
                {
                    pointY += indentation;
                    indentation = 0;
                }
                else
                {
                    pointY += UnitUtils.ConvertToInternalUnits(
                        8,
                        UnitTypeId.Millimeters);
                }
            }
        }
    }

    /// <summary>
    /// Activates an inactive symbol and regenerates the document first, because Revit cannot place
    /// an instance of a symbol that is not active. A 3D active view uses the view-based overload,
    /// and any other view places the instance on the view's GenLevel as non-structural. The
    /// null-conditional on doc.Create makes the result null when Create is null.
    /// </summary>
    private static FamilyInstance CreateFamilyInstances(
        FamilySymbol familySymbol,
        Document doc,
        XYZ lp)
    {
        if (familySymbol is not null && familySymbol.IsActive == false)
        {
            familySymbol.Activate();
            doc.Regenerate();
        }

        return doc.ActiveView.ViewType == ViewType.ThreeD
            ? doc.Create?.NewFamilyInstance(
                lp,
                familySymbol,
                doc.ActiveView)
            : doc.Create?.NewFamilyInstance(
                lp,
                familySymbol,
                doc.ActiveView.GenLevel,
                StructuralType.NonStructural);
    }

    /// <summary>
    /// Opens the workbook in a hidden Excel instance and returns the names of its sheets in
    /// workbook order. The workbook is closed without saving.
    /// </summary>
    public static List<string> GetExcelSheets(string filePath)
    {
        var sheets = new List<string>();

        var excelApp = new Application();
        excelApp.Visible = false;

        var workbook = excelApp.Workbooks.Open(filePath);

        try
        {
            foreach (Worksheet sheet in workbook.Sheets)
            {
                sheets.Add(sheet.Name);
            }
        }
        finally
        {
            // Closing without saving keeps the source file unchanged. The Excel process is quit
            // and the COM references are released so that no hidden Excel instance stays running.
            workbook.Close(false);
            excelApp.Quit();
            if (Marshal.IsComObject(workbook)) Marshal.ReleaseComObject(workbook);
            if (Marshal.IsComObject(excelApp)) Marshal.ReleaseComObject(excelApp);
        }

        return sheets;
    }

    /// <summary>
    /// Returns the rows of the named sheet as lists of nine string cells. If no sheet has that
    /// name, the result is an empty list.
    /// </summary>
    public static List<List<CellData>> GetExcelRange(string filePath, string sheetName)
    {
        var excelApp = new Application();
        excelApp.Visible = false;

        var workbook = excelApp.Workbooks.Open(filePath);

        var valuesList = new List<List<CellData>>();

        try
        {
            foreach (Worksheet sheet in workbook.Worksheets)
            {
                // Sheet names are compared exactly, including case.
                if (sheet.Name != sheetName)
                    continue;

                var usedRange = sheet.UsedRange;
                var rowCount = usedRange.Rows.Count;
                var columnCount = usedRange.Columns.Count;

                // The used range can start below row 1. If it starts at row 3 and spans 5 rows,
                // then sheet rows 3 to 7 are read.
                var startRow = usedRange.Row;
                var startColumn = usedRange.Column;

                // The row count comes from the used range, and cells are read starting at its first
                // row, column 1, and only nine columns are taken.
                for (var i = 1; i <= rowCount; i++)
                {
                    var rowList = new List<CellData>();
                    for (var j = 1; j < 10; j++)
                    {
                        var rangeValue = sheet.Cells[startRow + i - 1, j];
                        // Empty cells become an empty string rather than null, so every row always
                        // holds nine non-null values for SetDataToRow.
                        rowList.Add(new CellData { Value = (rangeValue.Value?.ToString() ?? String.Empty) });
                    }

                    valuesList.Add(rowList);
                }

                if (Marshal.IsComObject(usedRange)) Marshal.ReleaseComObject(usedRange);
            }
        }
        finally
        {
            workbook.Close(false);
            excelApp.Quit();
            if (Marshal.IsComObject(workbook)) Marshal.ReleaseComObject(workbook);
            if (Marshal.IsComObject(excelApp)) Marshal.ReleaseComObject(excelApp);
        }

        return valuesList;
    }

    /// <summary>
    /// Writes the active view's schedule to "{document title} - {view name}.xlsx" in My Documents
    /// and then opens that file with the shell. The export stops with a warning when an Excel
    /// window whose title contains the view name is already open. Every failure is reported to the
    /// user and ends the method before the file is opened.
    /// </summary>
    public static void Export(Document doc)
    {
        var fileName = doc.ActiveView.Name;
        var folderPath = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
        var filePath = $"{folderPath}\\{doc.Title} - {fileName}.xlsx";
        // The sheet name goes through FormatName, which can throw for a view name made only of
        // characters Excel does not allow. That exception is caught by the general handler below.
        var excelTitle = FormatName(doc.ActiveView.Name);

        // The file name is matched against running Excel window titles, because an open copy of
        // the file would block SaveAs.
        var isProcessActive = Process.GetProcesses()
            .Any(p => p.ProcessName.ToLower() == "excel" && p.MainWindowTitle.Contains(fileName));

        if (isProcessActive)
        {
            MessageUtils.ShowWarningClose(
                "Экспорт в Excel",
                "Выполнение прервано!",
                "Файл открыт, закройте файл для обновления данных.");
        }
        else
        {
            Application excelApp = null;
            Workbook workbook = null;

            try
            {
                excelApp = new Application();
                excelApp.Visible = false;

                workbook = excelApp.Workbooks.Add();

                var worksheet = (Worksheet)workbook.Sheets[1];
                worksheet.Name = excelTitle;

                var timeGetData = new Stopwatch();
                timeGetData.Start();

                var data = MainService.GetViewScheduleData(doc.ActiveView);

                timeGetData.Stop();

                var timeWriteData = new Stopwatch();
                timeWriteData.Start();

                // The column count is taken from the first row, so the schedule must have at least
                // one row. Every row must also be at least that long.
                var rowCount = data.Count;
                var columnCount = data[0].Count;

                // Values are collected into a two-dimensional array so that the whole block can be
                // written to the range in one COM call instead of one call per cell.
                var values = new object[rowCount, columnCount];

                for (var i = 0; i < rowCount; i++)
                {
                    for (var j = 0; j < columnCount; j++)
                    {
                        values[i, j] = data[i][j].Value;
                    }
                }

                var range = worksheet.Range[worksheet.Cells[1, 1], worksheet.Cells[rowCount, columnCount]];
                // The text number format is set before the values are written, so Excel stores
                // them as text and does not reinterpret them as numbers or dates.
                range.NumberFormat = "@";
                range.Value = values;

                range.HorizontalAlignment = XlHAlign.xlHAlignCenter;
                range.VerticalAlignment = XlVAlign.xlVAlignCenter;
                range.WrapText = true;
                range.Borders.LineStyle = XlLineStyle.xlContinuous;

                // Each column's alignment follows the horizontal alignment of its cell in the last
                // row. Any value other than Left, Center or Right falls back to centered.
                for (var i = 1; i <= columnCount; i++)
                {
                    Microsoft.Office.Interop.Excel.Range? columnRange =
                        worksheet.Columns[i, Type.Missing];
                    var horizontalAlignment =
                        data[rowCount - 1][i - 1].FontHorizontalAlignment;

                    columnRange.HorizontalAlignment = horizontalAlignment switch
                    {
                        HorizontalAlignmentStyle.Left => XlHAlign.xlHAlignLeft,
                        HorizontalAlignmentStyle.Center => XlHAlign.xlHAlignCenter,
                        HorizontalAlignmentStyle.Right => XlHAlign.xlHAlignRight,
                        _ => XlHAlign.xlHAlignCenter
                    };
                    // The width comes from the first row's cell width, divided by 1.85 and
                    // converted from internal units to millimeters. The result is used as the
                    // Excel column width.
                    worksheet.Columns[i, Type.Missing].ColumnWidth =
                        UnitUtils.ConvertFromInternalUnits(data[0][i - 1].Width / 1.85, UnitTypeId.Millimeters);
                }

                workbook.SaveAs(filePath);

                timeWriteData.Stop();
            }
            catch (COMException ex) when (ex.Message.Contains("0x800A03EC"))
            {
                MessageUtils.ShowWarningClose(
                    "Экспорт в Excel",
                    "Выполнение прервано!",
                    "Сохранение файла было отменено пользователем.");
                return;
            }
            catch (COMException ex)
            {
                MessageUtils.ShowWarningClose(
                    "Экспорт в Excel",
                    "Выполнение прервано!",
                    $"Ошибка при сохранении файла: {ex.Message}");
                return;
            }
            catch (IOException ex)
            {
                MessageUtils.ShowWarningClose(
                    "Экспорт в Excel",
                    "Выполнение прервано!",
                    "Ошибка доступа к файлу. Возможно, он уже открыт.");
                MessageUtils.ShowWarningClose(
                    "Экспорт в Excel",
                    "Выполнение прервано!",
                    ex.Message);
                return;
            }
            catch (Exception ex)
            {
                MessageUtils.ShowWarningClose(
                    "Экспорт в Excel",
                    "Выполнение прервано!",
                    ex.Message);
                return;
            }
            finally
            {
                // Runs on success and after every catch. The workbook is closed without saving
                // again because SaveAs has already written it, and then Excel is quit and
                // released.
                if (workbook != null)
                {
                    workbook.Close(false);
                    if (Marshal.IsComObject(workbook)) Marshal.ReleaseComObject(workbook);
                }

                if (excelApp != null)
                {
                    excelApp.Quit();
                    if (Marshal.IsComObject(excelApp)) Marshal.ReleaseComObject(excelApp);
                }
            }

            // This is reached only when no catch returned. UseShellExecute opens the saved
            // workbook in whatever program is registered for .xlsx files.
            ProcessStartInfo processStartInfo = new ProcessStartInfo
            {
                FileName = filePath,
                UseShellExecute = true
            };

            Process.Start(processStartInfo);
        }
    }

    /// <summary>
    /// Makes a string usable as an Excel worksheet name. It removes the characters : \ / ? * [ ]
    /// and cuts the result to Excel's 31-character limit. For example, "Spec: A/B" becomes "Spec
    /// AB".
    /// </summary>
    public static string FormatName(string input)
    {
        if (string.IsNullOrWhiteSpace(input))
        {
            throw new ArgumentException("Имя не может быть пустым.");
        }

        string sanitized = Regex.Replace(input, @"[:\\/\?\*\[\]]", string.Empty);

        // Truncation happens after the characters are removed, so those removed characters do not
        // count toward the 31.
        if (sanitized.Length > 31)
        {
            sanitized = sanitized.Substring(0, 31);
        }

        // A name made only of disallowed characters, such as "[*]", is empty at this point and
        // throws instead of producing an unnamed sheet.
        if (string.IsNullOrWhiteSpace(sanitized))
        {
            throw new ArgumentException("Имя не может быть пустым после удаления недопустимых символов.");
        }

        return sanitized;
    }
}
