/*
 * Writes one НКУ name into the "Принадлежность щиту" parameter of the chosen devices, and runs
 * only on a drafting view. Execute takes the current selection, or asks the user to pick elements,
 * and sorts them into two groups: НКУ elements, whose Name is listed in
 * MainConstants.FamilyNamesNKU, and devices that already hold a value in that parameter. String
 * parameters of the НКУ elements whose names appear in MainConstants.ParamNKUName give the
 * candidate names. More than one distinct non-empty name stops the run. The chosen name goes into
 * NameGNku, is written to each device in one transaction, and the ids are then selected again.
 */
namespace BIMTools.ExtCommands.BTS_AccessoryWrite
{
    using Autodesk.Revit.Attributes;
    using Autodesk.Revit.DB;
    using Autodesk.Revit.UI;
    using Autodesk.Revit.UI.Selection;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Miratia.Common;

    /// <summary>
    /// Manual transaction mode lets Execute open and commit its own Transaction; regeneration is
    /// also left manual.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class Command : IExternalCommand
    {
        private const string Caption = "Записать принадлежность";
        /// <summary>
        /// Static, so the last name written can still be read after Execute returns; it is assigned
        /// just before the transaction starts.
        /// </summary>
        public static string NameGNku { get; set; }
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            List<Element> familyInstances = [];
            try
            {
                UIApplication uiapp = commandData.Application;
                UIDocument uidoc = uiapp.ActiveUIDocument;
                Document doc = uidoc.Document;
                Selection sel = uidoc.Selection;

                MetricService.SendMetrics(Caption, nameof(BTS_AccessoryWrite), uiapp.Application.VersionNumber);

                // Only drafting views are accepted; with any other active view type the command
                // cancels before anything is selected.
                if (doc.ActiveView.ViewType != ViewType.DraftingView)
                {
                    MessageUtils.ShowWarningClose(Caption, "Выполнение прервано!", "Необходимо перейти на чертёжный вид.");
                    return Result.Cancelled;
                }

                ICollection<ElementId> ids = sel.GetElementIds();

                // With nothing pre-selected, the user picks elements; pressing Esc during
                // PickObjects raises OperationCanceledException, which the catch below turns into
                // Cancelled.
                if (ids.Count == 0)
                {
                    var pickRefs = sel.PickObjects(ObjectType.Element, "Выберите НКУ с аппаратами");
                    ids = pickRefs.Select(x => x.ElementId).ToList();
                }

                if (ids.Count == 0)
                {
                    MessageUtils.ShowWarningClose(Caption, "Выполнение прервано!", " Необходимо выбрать НКУ с аппаратами.");
                    return Result.Cancelled;
                }

                var elems = ids.Select(id => doc.GetElement(id)).ToList();
                var devices = new List<Element>();
                var parsNN = new List<string>();
                foreach (var elem in elems)
                {
                    // An element counts as НКУ when its Name is in FamilyNamesNKU; each of its
                    // string parameters whose name is in ParamNKUName adds one candidate value.
                    if (MainConstants.FamilyNamesNKU.Contains(elem.Name))
                    {
                        familyInstances.Add(elem);
                        var parameters = elem.Parameters.OfType<Parameter>().Where(p => p.StorageType == StorageType.String).ToList();
                        var parNames = parameters.Select(e => e.Definition.Name).ToList();

                        foreach (var prName in MainConstants.ParamNKUName)
                        {
                            if (parNames.Contains(prName))
                            {
                                parsNN.Add(elem.LookupParameter(prName).AsString());
                            }
                        }
                    }
                    else
                    {
                        // Any other element is a device only if the parameter exists and holds a
                        // non-null string; an empty string still qualifies.
                        if (elem.LookupParameter("Принадлежность щиту")?.AsString() != null)
                        {
                            devices.Add(elem);
                        }
                    }
                }

                // Both groups are required, so a selection of devices alone, or of НКУ alone,
                // cancels here.
                if (!familyInstances.Any() || !devices.Any())
                {
                    MessageUtils.ShowWarningClose(Caption, "Выполнение прервано!", "Необходимо выбрать НКУ с аппаратами.");
                    return Result.Cancelled;
                }
                // Empty values are dropped and duplicates merged, so two НКУ that both read "A"
                // give a single entry; the sorted list is also joined to form the warning text.
                var nameNNList = parsNN
                    .Where(i => !string.IsNullOrEmpty(i))
                    .OrderBy(x => x)
                    .Distinct()
                    .ToList();
                var nameNN = string.Join("; ", nameNNList);
                if (nameNNList.Count() > 1)
                {
                    MessageUtils.ShowWarningClose(Caption, "Выполнение прервано!", $"Вы выбрали {nameNNList.Count} разных НКУ: {nameNN}.");
                    return Result.Cancelled;
                }
                // When every candidate was null or empty, this falls back to the first raw value,
                // or to an empty string when that value is null.
                NameGNku = nameNNList.Count > 0 ? nameNNList[0] : parsNN[0] ?? string.Empty;
                using (Transaction t = new(doc))
                {
                    t.Start(Caption);

                    if (devices.Count > 0)
                    {
                        foreach (var e in devices)
                        {
                            if (e.LookupParameter("Принадлежность щиту")?.AsString() != null)
                            {
                                e.LookupParameter("Принадлежность щиту").Set(NameGNku);
                            }
                        }
                    }
                    t.Commit();
                }
                MessageUtils.ShowInformationClose(Caption, "Выполнение завершено!", $"Для выбранных аппаратов в параметр <{"Принадлежность щиту"}> записано значение «{NameGNku}».");
                // Selects the same ids again, so after the dialogs the selection stays on the
                // elements just processed.
                sel.SetElementIds(ids);
                return Result.Succeeded;
            }
            catch (Autodesk.Revit.Exceptions.OperationCanceledException)
            {
                return Result.Cancelled;
            }
            catch (Exception ex)
            {
                // Any other exception is passed back to Revit through message, together with
                // Result.Failed.
                message = ex.Message;
                return Result.Failed;
            }
        }
    }
}
