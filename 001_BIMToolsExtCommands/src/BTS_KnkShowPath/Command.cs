/*
 * Lets the user pick circuit elements repeatedly and highlights each picked element's circuit
 * together with the cable-carrying elements routed for it. A pick resolves to a circuit name,
 * taken from an annotation's circuit-number parameter or from the first circuit of a connected
 * family instance. The circuit's panel and members are collected, and so is every element from
 * KnkService.GetKnkElements whose circuit numbers contain that name. These are shown through
 * MainService.SetHalftoneSettings. The loop runs inside one transaction group. Pressing Esc ends
 * it, resets the halftone display, selects the last highlighted elements and assimilates the
 * group.
 */
#region Usings

using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using System;
using System.Collections.Generic;
using System.Linq;
using Miratia.Common;

#endregion

namespace BIMTools.ExtCommands.BTS_KnkShowPath
{
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class Command : IExternalCommand
    {
        private const string Caption = "Показать кабельную трассу";
        private UIDocument _uIDoc;
        private Document _doc;
        private Selection _sel;
        /// <summary>
        /// The last set passed to SetHalftoneSettings, selected on exit. It stays null if Esc is
        /// pressed before any circuit is shown.
        /// </summary>
        private List<ElementId> _selectedIds;
        /// <summary>
        /// Set only in the Esc handler, which is the normal way out of the pick loop.
        /// </summary>
        private bool _exit;

        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            try
            {
                var uiapp = commandData.Application;
                _uIDoc = uiapp.ActiveUIDocument;
                _doc = _uIDoc.Document;
                _sel = _uIDoc.Selection;
                var projectInformation =
                    new FilteredElementCollector(_doc)
                        .OfCategory(BuiltInCategory.OST_ProjectInformation)
                        .ToElements()
                        .First();
                // Read once per run and reused for every pick to resolve circuit numbers on
                // cable-carrying elements.
                var paramData = MainService.GetParameterNamesFromExtensibleStorage(projectInformation);
                // Every pick's display changes happen inside this group, which is merged into a
                // single undo entry by Assimilate after Esc.
                using (var tg = new TransactionGroup(_doc, Caption))
                {
                    tg.Start();
                    try
                    {
                        // Sent once per command run, before the first pick.
                        MetricService.SendMetrics(Caption, "BTS_KnkShowPath",
                            uiapp.Application.VersionNumber);

                        var categoriesForSelection = new List<BuiltInCategory>
                        {
                            BuiltInCategory.OST_ElectricalFixtures,
                            BuiltInCategory.OST_LightingDevices,
                            BuiltInCategory.OST_LightingFixtures,
                            BuiltInCategory.OST_DataDevices,
                            BuiltInCategory.OST_GenericAnnotation
                        };

                        // Restricts picking to these categories, so only devices, fixtures and
                        // generic annotations can be chosen.
                        var selectionFilter = new FamilySelectionByCategoryFilter(categoriesForSelection);
                        // The loop is left only by the cancellation exception PickObject throws on
                        // Esc, by the early return when settings are missing, or by another
                        // exception.
                        while (true)
                        {
                            var pickedReference = _sel.PickObject(ObjectType.Element, selectionFilter,
                                $"Выберите элемент электрической цепи. Для выхода нажмите Esc.");
                            var elem = _doc.GetElement(pickedReference.ElementId);
                            var listOfElements = new List<ElementId>();
                            var electricalSystemName = String.Empty;
                            switch (elem)
                            {
                                // A view-specific annotation counts only when its "Номер цепи"
                                // parameter is non-empty. Its value is matched against electrical
                                // system names.
                                case AnnotationSymbol symbol when
                                    symbol.ViewSpecific &&
                                    !string.IsNullOrEmpty(symbol.LookupParameter("Номер цепи")?.AsString()):
                                    electricalSystemName = symbol.LookupParameter("Номер цепи")?.AsString();
                                    var elSystem = new FilteredElementCollector(_doc)
                                        .OfClass(typeof(ElectricalSystem))
                                        .OfType<ElectricalSystem>()
                                        .Where(es => es.Name == electricalSystemName)
                                        .ToList();
                                    // The circuit's panel and members are added only when exactly
                                    // one system has that name. With none or several, the name is
                                    // still kept, so matching cable-carrying elements below can
                                    // still be found.
                                    if (elSystem.Count == 1)
                                    {
                                        var circuitElements = elSystem.First().Elements;
                                        listOfElements.Add(elSystem.First().BaseEquipment.Id);
                                        foreach (Element element in circuitElements)
                                        {
                                            listOfElements.Add(element.Id);
                                        }
                                    }

                                    break;
                                // Annotations that fail the test above are ignored and the user
                                // picks again without a message.
                                case AnnotationSymbol _:
                                    continue;
                                // For a connected instance, the circuit used is the first one
                                // MainService returns for the Circuit type. The name is taken from
                                // that system, and its panel comes first in the list.
                                case FamilyInstance famInst when
                                    famInst != null && famInst.MEPModel.GetElectricalSystems()?.Count > 0:
                                    var electricalSystem = MainService
                                        .GetElectricalSystemsFromFamilyInstances(famInst,
                                            ElectricalEquipmentCircuitType.Circuit).First();
                                    electricalSystemName = electricalSystem.Name;
                                    var circuitElems = electricalSystem.Elements;
                                    listOfElements.Add(electricalSystem.BaseEquipment.Id);
                                    foreach (Element element in circuitElems)
                                    {
                                        listOfElements.Add(element.Id);
                                    }

                                    break;
                                // An instance with no electrical systems gets a warning, and
                                // nothing is highlighted for that pick.
                                case FamilyInstance _:
                                    TaskDialog td6 = new TaskDialog(Caption);
                                    td6.MainIcon = TaskDialogIcon.TaskDialogIconWarning;
                                    td6.MainInstruction = "Элемент не подключен к электрической цепи!";
                                    td6.Show();
                                    continue;
                                // Any other element leaves the circuit name empty and the list
                                // empty, so only the cable-carrying elements listing an empty
                                // circuit number could still be added.
                                default:
                                    break;
                            }

                            // Every cable-carrying element is checked against the circuit name
                            // again on each pick.
                            var knkSys = KnkService.GetKnkElements(_doc);
                            foreach (var knkSystem in knkSys)
                            {
                                if (knkSystem != null)
                                {
                                    var cns = KnkService.GetCircuitNumbers(knkSystem, paramData);
                                    // Missing parameter settings on any element end the whole
                                    // command with Cancelled, without assimilating the group or
                                    // resetting the halftone display.
                                    if (!cns.result)
                                    {
                                        MessageUtils.ShowWarningClose(Caption, "Выполнение прервано!",
                                            "Не удалось найти настройки параметров, откройте команду \"Настройки\" Miratia и нажмите Сохранить и закрыть.");
                                        return Result.Cancelled;
                                    }

                                    var circuitNumbers = cns.circuitNumbers;
                                    // Each circuit number equal to the picked name adds the
                                    // element's id.
                                    foreach (var t in circuitNumbers)
                                    {
                                        if (electricalSystemName == t)
                                        {
                                            listOfElements.Add(knkSystem.Id);
                                        }
                                    }
                                }
                            }

                            // An empty list means neither a circuit nor a matching cable-carrying
                            // element was found. The user is warned and picks again, and the
                            // previous highlighting stays.
                            if (listOfElements.Count == 0)
                            {
                                TaskDialog td5 = new TaskDialog(Caption);
                                td5.MainIcon = TaskDialogIcon.TaskDialogIconWarning;
                                td5.MainInstruction = "Номер цепи \"" + electricalSystemName +
                                                      "\" не принадлежит кабеленесущей конструкции!";
                                td5.Show();
                                continue;
                            }

                            MainService.SetHalftoneSettings(_uIDoc, listOfElements, 2);
                            // Remembered so the last shown set, and not the current pick, becomes
                            // the selection when Esc is pressed.
                            _selectedIds = listOfElements;
                        }
                    }
                    catch (Autodesk.Revit.Exceptions.OperationCanceledException)
                    {
                        // Pressing Esc clears the highlighting before the selection is restored.
                        MainService.ResetHalftoneSettings(_uIDoc);
                        _sel.SetElementIds(_selectedIds ?? new List<ElementId>());
                        _exit = true;
                    }

                    // This point is reached only through the Esc handler, so _exit is true here.
                    tg.Assimilate();
                }

                return _exit ? Result.Succeeded : Result.Cancelled;
            }

            catch (Exception ex)
            {
                // Failures from any step, including exceptions thrown out of the transaction
                // group, are reported through message and Result.Failed.
                message = ex.Message;
                return Result.Failed;
            }
        }
    }
}
