/*
 * Moves Revit links into the first user workset whose name contains "Внешние связи". It also moves
 * grids, levels and multi-segment grids into the one whose name contains "Общие уровни и сетки",
 * pinning them. Execute checks the dialog choice, gathers worksets and elements, then makes every
 * change in one transaction.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System.Collections.Generic;
using System.Linq;

namespace ZENVOBEX.ExtCommands.ZENVOBEX_SetParameter;

/// <summary>
/// класс, содержащий команды записи рабочих наборов
/// </summary>
[Transaction(TransactionMode.Manual)]
internal class SetWorksetsUpdate
{
    public Result Execute(ExternalCommandData commandData, Command form)
    {
        // Nothing is changed unless the dialog was confirmed with the workset option ticked.
        if (form.DialogResult == System.Windows.Forms.DialogResult.OK && form.chekworkset == true)
        {
            Document doc = commandData.Application.ActiveUIDocument.Document;
            // Only user worksets are searched, so the target names must belong to user-created
            // worksets.
            var
            worksets = new FilteredWorksetCollector(doc)
                 .OfKind(WorksetKind.UserWorkset).ToList();

            // Both link types and link instances are gathered, so each one gets its own workset
            // assignment.
            var links = new FilteredElementCollector(doc).OfClass(typeof(RevitLinkType)).UnionWith(
                new FilteredElementCollector(doc).OfClass(typeof(RevitLinkInstance))).
                OfCategory(BuiltInCategory.OST_RvtLinks).Cast<Element>().ToList();
            // First throws if no user workset name contains "Общие уровни и сетки". The command
            // therefore stops here before any transaction starts.
            int IdWS = worksets.Where(ws => ws.Name.Contains("Общие уровни и сетки")).First().Id.IntegerValue;

            List<Element> grids = new FilteredElementCollector(doc).WhereElementIsNotElementType().OfClass(typeof(Grid)).ToList();
            List<Element> levels = new FilteredElementCollector(doc).WhereElementIsNotElementType().OfClass(typeof(Level)).ToList();
            List<Element> logicalgrids = new FilteredElementCollector(doc).WhereElementIsNotElementType().OfClass(typeof(MultiSegmentGrid)).ToList();
            grids.AddRange(levels);
            grids.AddRange(logicalgrids);

            using (Transaction t = new Transaction(doc))
            {
                t.Start("Запись рабочих наборов");

                foreach (Element l in links)
                {
                    // The lookup runs again for every link, and it throws inside the open
                    // transaction if no workset contains "Внешние связи".
                    l.get_Parameter(BuiltInParameter.ELEM_PARTITION_PARAM).Set(worksets.Where(ws => ws.Name.Contains("Внешние связи")).
                        First().Id.IntegerValue);
                }

                foreach (Element g in grids)
                {
                    Parameter par = g.get_Parameter(BuiltInParameter.ELEM_PARTITION_PARAM);
                    // Elements whose workset parameter is read-only are skipped, and they are also
                    // left unpinned.
                    if (par.IsReadOnly) continue;
                    par.Set(worksets.Where(ws => ws.Name.Contains("Общие уровни и сетки")).First().Id.IntegerValue);
                    // Pinning follows the workset change, so every moved datum element ends up
                    // pinned.
                    if (!g.Pinned) g.Pinned = true;
                }
                TaskDialog taskDialog = new TaskDialog("Lumen");
                taskDialog.MainInstruction = "Обновление рабочих наборов";
                taskDialog.MainContent = "Параметризация выполнена";
                taskDialog.MainIcon = TaskDialogIcon.TaskDialogIconInformation;
                // The dialog is modal and is shown before Commit. The changes are committed only
                // after the user closes it.
                taskDialog.Show();
                t.Commit();

                return Result.Succeeded;
            }
        }           

        else return Result.Cancelled;
    }
}
