/*
 * Counts lighting fixtures in each MEP space, grouped by the fixture type's type mark, and writes
 * that tally into the space's room number parameter. This runs only when the dialog returns OK and
 * the lamp option is set. Fixtures are first gathered into a nested dictionary keyed by space id
 * and then by type mark. One transaction then clears the parameter on every placed space and
 * writes the tallies.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.UI;

namespace ZENVOBEX.ExtCommands.ZENVOBEX_SetParameter;

[Transaction(TransactionMode.Manual)]
class SetLamps
{
    /// <summary>
    /// Returns Cancelled when the dialog is not confirmed with OK or when cheksetlamps is false.
    /// </summary>
    public static Result Setlamps(Document doc, Command form)
    {
        form.ShowDialog();
        if (form.DialogResult == System.Windows.Forms.DialogResult.OK && form.cheksetlamps)
        {
            var allSpace = new FilteredElementCollector(doc)
                   .WhereElementIsNotElementType()
                   .OfCategory(BuiltInCategory.OST_MEPSpaces).Cast<Space>().Where(s => s.Location != null).ToList();
            var alllamps = new FilteredElementCollector(doc).WhereElementIsNotElementType()
                .OfCategory(BuiltInCategory.OST_LightingFixtures).Cast<FamilyInstance>()
                .Where(f => f.Symbol.get_Parameter(BuiltInParameter.ALL_MODEL_TYPE_MARK).AsString() != null && f.Space != null).ToList();
            var dict = new Dictionary<ElementId, Dictionary<string, List<int>>>();
            foreach (FamilyInstance fis in alllamps)
            {
                // The first fixture of a mark creates an empty list, since the 1 is a capacity and
                // not an element. Each later fixture of that mark appends one entry, so the list
                // holds one entry fewer than the fixture count.
                if (!dict.ContainsKey(fis.Space.Id))
                    dict.Add(fis.Space.Id, new Dictionary<string, List<int>>()
                    {
                        {
                            fis.Symbol.get_Parameter(BuiltInParameter.ALL_MODEL_TYPE_MARK).AsString(),
                            new List<int>(1)
                        }
                    });
                else
                {
                    if (!dict[fis.Space.Id].ContainsKey(fis.Symbol.get_Parameter(BuiltInParameter.ALL_MODEL_TYPE_MARK).AsString()))
                        dict[fis.Space.Id].Add(fis.Symbol.get_Parameter(BuiltInParameter.ALL_MODEL_TYPE_MARK).AsString(), new List<int>(1));
                    else
                        dict[fis.Space.Id][fis.Symbol.get_Parameter(BuiltInParameter.ALL_MODEL_TYPE_MARK).AsString()].Add(1);
                }
            }
            int count = 0;
            string joinstr = "";
            using (Transaction t = new Transaction(doc))
            {
                t.Start("Запись кол-ва и марки ламп в пространство");
                foreach (Space sp in allSpace)
                {
                    // Clearing first leaves spaces that no longer contain fixtures blank instead
                    // of keeping an old tally.
                    sp.get_Parameter(BuiltInParameter.ROOM_NUMBER).Set("");
                }

                foreach (var kvp in dict)
                {
                    Element element = doc.GetElement(kvp.Key);
                    foreach (var kvp2 in dict[kvp.Key])
                    {
                        // Count + 1 gives the real number of fixtures: three fixtures of mark A
                        // leave Count at 2 and produce the line "3 - A".
                        joinstr = joinstr + (kvp2.Value.Count + 1) + " - " + kvp2.Key + "\n";
                    }

                    element.get_Parameter(BuiltInParameter.ROOM_NUMBER).Set(joinstr);
                    // Resetting here keeps each space from receiving the previous space's lines.
                    joinstr = "";
                    // Only spaces holding at least one counted fixture are included in this count.
                    count++;
                }

                t.Commit();
            }

            TaskDialog.Show("Выполнено", $"Обработано {count} пространств.");
            return Result.Succeeded;
        }
        else
        {
            return Result.Cancelled;
        }
    }
}
