/*
 * Sums the lengths of selected drafting elements per line type and shows the totals in metres in a
 * form. The command uses the current selection. When nothing is selected, it asks the user to pick
 * elements through SumSelFilter. From those ids, three collectors gather named detail component
 * instances, curve elements in the detail component category, and elements in the Lines category.
 * Each adds lengths in feet to a list keyed by a name, and all lists end up in one sorted
 * dictionary. The per-key sums and a grand total are then converted to metres, rounded and passed
 * to Form_LengthSum.
 */
#region Namespaces

using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using Miratia.Common;

#endregion

namespace ZENVOBEX.ExtCommands.ZENVOBEX_LengthSum
{
    [Transaction(TransactionMode.Manual)]
    public class Command :IExternalCommand
    {
        public Result Execute(
            ExternalCommandData commandData,
            ref string message,
            ElementSet elements)
        {
            Document document = commandData.Application.ActiveUIDocument.Document;
            Form_LengthSum form = new Form_LengthSum();
            // находим выделенные элементы
            Selection uidoc_select = commandData.Application.ActiveUIDocument.Selection;
            // Running sum in feet over every list, converted to metres only when the total text is
            // built.
            double totalLength = 0;
            // Starts from the current selection; picked elements are appended only when that
            // selection is empty.
            List<ElementId> ids = uidoc_select.GetElementIds().ToList();
            // Если объекта нет - выбираем 
            if (uidoc_select.GetElementIds().Count == 0)
            {
                SumSelFilter selFilter = new SumSelFilter();
                try
                {
                    // PickObjects throws when the user aborts picking, and the catch below turns
                    // that into a cancelled command without showing the form.
                    var r = uidoc_select.PickObjects(ObjectType.Element, selFilter,
                        "Выберите линии, для подсчета сумм длин");
                    foreach (var reference in r)
                    {
                        ids.Add(reference.ElementId);
                    }
                }
                catch (Exception ex)
                {
                    return Result.Cancelled;
                }
            }

            // Only detail items whose name contains "CYNENIA_DC" are counted; their length is read
            // from the name, not from the geometry.
            var cvs_sel = new FilteredElementCollector(document, ids).WhereElementIsNotElementType()
                .OfClass(typeof(FamilyInstance)).OfCategory(BuiltInCategory.OST_DetailComponents).Where(f => f.Name.Contains("CYNENIA_DC")).Cast<FamilyInstance>().ToList();
            var cv_l = new FilteredElementCollector(document, ids).WhereElementIsNotElementType()
                .OfClass(typeof(CurveElement)).OfCategory(BuiltInCategory.OST_DetailComponents).Cast<DetailLine>().ToList();
            // Lines are grouped by their line style name rather than by element name.
            var lin = new FilteredElementCollector(document, ids).WhereElementIsNotElementType().OfClass(typeof(CurveElement))
                .OfCategory(BuiltInCategory.OST_Lines).Cast<CurveElement>().ToList();

            // Each distinct instance name gets one list holding one converted length per instance.
            Dictionary<string, List<double>> lengthsByName = new Dictionary<string, List<double>>();
            foreach (var i in cvs_sel)
            {
                double lenCV;
                // The part after the last underscore is taken as millimetres, e.g. "CYNENIA_DC_1500"
                // gives 1500 / 304.8 ≈ 4.92 ft. If parsing fails, 0 is added.
                double.TryParse(i.Name.Split('_').Last(), out lenCV);
                if (!lengthsByName.ContainsKey(i.Name))
                {
                    lengthsByName.Add(i.Name, new List<double>() { lenCV / MainConstants.MillimeterMultiplier });
                }
                else 
                {
                    lengthsByName[i.Name].Add(lenCV / MainConstants.MillimeterMultiplier);
                }
            }
            // Copying into a SortedDictionary makes the report list keys in sorted order. The
            // later loops add to this copy, and a name equal to an existing key merges into that
            // key's list.
            SortedDictionary<string, List<double>> sortedLengthsByType = new SortedDictionary<string, List<double>>(lengthsByName);

            foreach (var i in cv_l)
            {
                // Curves shorter than 1.5 / 0.3048 ft (1.5 m) are counted at that minimum. For
                // example, a 0.5 m curve adds 4.9213 ft, while a 2 m curve adds its own 6.5617 ft.
                if (i.get_Parameter(BuiltInParameter.CURVE_ELEM_LENGTH).AsDouble() < 1.5 / 0.3048)
                {
                    if (!sortedLengthsByType.ContainsKey(i.Name))
                    {
                        // This constant equals 1.5 / 0.3048, the same threshold as in the check
                        // above.
                        sortedLengthsByType.Add(i.Name, new List<double>() { 4.921259842519685 });
                    }
                    else 
                    {
                        sortedLengthsByType[i.Name].Add(4.921259842519685);
                    }
                }
                else
                {
                    if (!sortedLengthsByType.ContainsKey(i.Name))
                    {
                        sortedLengthsByType.Add(i.Name, new List<double>() {i.get_Parameter(BuiltInParameter.CURVE_ELEM_LENGTH)
                            .AsDouble()});
                    }
                    else
                    {
                        sortedLengthsByType[i.Name].Add(i.get_Parameter(BuiltInParameter.CURVE_ELEM_LENGTH).AsDouble());
                    }
                }
            }

            foreach (var i in lin)
            {
                if (!sortedLengthsByType.ContainsKey(i.LineStyle.Name))
                {
                    sortedLengthsByType.Add(i.LineStyle.Name, new List<double>() { i.get_Parameter(BuiltInParameter.CURVE_ELEM_LENGTH).AsDouble()

                    });
                }
                else
                {
                    sortedLengthsByType[i.LineStyle.Name].Add(i.get_Parameter(BuiltInParameter.CURVE_ELEM_LENGTH).AsDouble());
                }
            }
            // Each key becomes one line showing its sum in metres rounded to two decimals. For
            // example, lengths of 3 ft and 2 ft give 5 × 0.3048 = 1.524, shown as 1.52 м.
            string txt = "Тип линий / Длина, м.\n";
            foreach (var i in sortedLengthsByType)
            {
                txt += $"{i.Key} : {Math.Round(i.Value.Sum()*0.3048,2)} м.\n";
                // The total adds unrounded feet, so it can differ in the last digit from the sum
                // of the rounded per-key lines.
                totalLength += i.Value.Sum();
            }
            // Both strings are handed to the form before Show, which opens it without blocking the
            // command's return.
            form.form_curr_length = $"Итого: {Math.Round(totalLength*0.3048,2)} м.";
            form.form_text_linetypes = txt;
            form.Show();

            return Result.Cancelled;
        }
    }
}
