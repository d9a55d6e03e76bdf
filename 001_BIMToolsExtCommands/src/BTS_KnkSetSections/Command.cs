/*
 * Lists, for each circuit number, the distinct comment values of the cable-carrying elements that
 * carry it. Each element returned by KnkService.GetKnkElements is asked for its circuit numbers,
 * using parameter names read from extensible storage on the project information element. Each
 * circuit number is mapped to the comments of the elements listing it. The map is then shown in
 * one dialog. A transaction with the command caption is opened and committed after the dialog is
 * closed.
 */
#region Usings

using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using System;
using System.Collections.Generic;
using System.Linq;
using Miratia.Common;

#endregion

namespace BIMTools.ExtCommands.BTS_KnkSetSections
{
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class Command : IExternalCommand
    {
        private const string Caption = "Записать участки";

        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            try
            {
                var uiapp = commandData.Application;
                var uiDoc = uiapp.ActiveUIDocument;
                var doc = uiDoc.Document;
                var sel = uiDoc.Selection;
                // First throws when the model has no project information element, and the general
                // catch below turns that into Result.Failed with the exception message.
                var projectInformation =
                    new FilteredElementCollector(doc)
                        .OfCategory(BuiltInCategory.OST_ProjectInformation)
                        .ToElements()
                        .First();
                // These parameter names tell GetCircuitNumbers which parameters hold circuit
                // numbers on each cable-carrying element.
                var paramData = MainService.GetParameterNamesFromExtensibleStorage(projectInformation);
                var knkSystems = KnkService.GetKnkElements(doc);
                var dict = new Dictionary<string, List<string>>();
                foreach (var knkSystem in knkSystems)
                {
                    var cns = KnkService.GetCircuitNumbers(knkSystem, paramData);
                    // The instance Comments value is the label recorded against every circuit
                    // number the element carries.
                    var kn = knkSystem.get_Parameter(BuiltInParameter.ALL_MODEL_INSTANCE_COMMENTS).AsString();
                    // Elements whose circuit numbers could not be read, or whose comment is null
                    // or empty, add nothing to the list.
                    if (cns.result && !string.IsNullOrEmpty(kn))
                    {
                        var cns2 = cns.circuitNumbers;
                        foreach (var s in cns2)
                        {
                            // Each comment is stored once per circuit number, so two elements with
                            // the same comment on one circuit give a single entry.
                            if (dict.ContainsKey(s))
                            {
                                if (!dict[s].Contains(kn))
                                {
                                    dict[s].Add(kn);
                                }
                            }
                            else
                            {
                                dict[s] = new List<string> { kn };
                            }
                        }
                    }
                }

                var res = String.Empty;
                foreach (var keyValuePair in dict)
                {
                    res += $"\n\n{keyValuePair.Key}\n";
                    // Comments are sorted before joining. For example, elements commented "K2" and
                    // "K1" that both carry circuit "1-3" give a block "1-3" followed by "K1, K2".
                    res += string.Join(", ", keyValuePair.Value.OrderBy(s => s));
                }

                TaskDialog.Show("Список", res);
                using (var t = new Transaction(doc))
                {
                    t.Start(Caption);

                    t.Commit();
                }

                return Result.Succeeded;
            }
            catch (Autodesk.Revit.Exceptions.OperationCanceledException)
            {
                return Result.Cancelled;
            }
            catch (Exception ex)
            {
                message = ex.Message;
                return Result.Failed;
            }
        }
    }
}
