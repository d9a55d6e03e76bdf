/*
 * Wraps document queries and user selection for assigning circuits to target families. It lists
 * every electrical system, collects circuit names from given instances, lets the user pick
 * target-family instances or reads the current selection, and finds instances carrying given
 * circuits so they can be highlighted. Target families are matched by substring against the first
 * two entries of TargetFamilies. Each query method that catches an exception shows a warning under
 * the plugin name and rethrows it, so the caller still sees the failure. LogicService resolves
 * this service from the container and matches its GetElectricalSystems result to circuits by name.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using Miratia.Common;
using BIMTools.ExtCommands.BTS_SetElectricalCircuitsInLine.Abstractions;
using BIMTools.ExtCommands.BTS_SetElectricalCircuitsInLine.Models;

namespace BIMTools.ExtCommands.BTS_SetElectricalCircuitsInLine.Services
{
    // Класс SelectedElementsService реализует интерфейс ISelectedElementsService 
    // и предоставляет функциональность для выбора элементов в Revit.
    internal class SelectedElementsService : ISelectedElementsService
    {
        // Поля для хранения ссылки на документ Revit, настройки плагина и сервиса выбора элементов Revit
        private readonly Document _doc;
        private readonly PluginSettings _pluginSettings;
        private readonly Selection _selection;

        // Конструктор класса, принимающий документ Revit, сервис выбора элементов Revit 
        // и настройки плагина.
        public SelectedElementsService(Document doc, Selection selection, PluginSettings pluginSettings)
        {
            _doc = doc;
            _pluginSettings = pluginSettings;
            _selection = selection;
        }

        // Метод возвращает список всех электрических систем в документе.
        public List<ElectricalSystem> GetElectricalSystems()
        {
            // The category filter narrows the collector, and LINQ OfType then keeps only elements
            // whose class is ElectricalSystem. A document with no circuits yields an empty list,
            // not null.
            var electricalSystemsInDocument = new FilteredElementCollector(_doc)
                .OfCategory(BuiltInCategory.OST_ElectricalCircuit)
                .OfType<ElectricalSystem>()
                .ToList();
            return electricalSystemsInDocument;
        }

        // Метод получения списка электросистем из выбранных элементов
        public List<string> GetSelectedElementElectricalSystems(List<FamilyInstance> familyInstances)
        {
            var electricalSystems = new List<string>();
            // Stays null only if the loop throws, and in that case the method rethrows before the
            // return is reached.
            List<string> uniqElectricalSystems = null;
            try
            {
                // Получаем электрические системы выбранных элементов
                foreach (var familyInstance in familyInstances)
                {
                    var mepModel = familyInstance.MEPModel;
                    // Skips instances without an MEP model (the null-conditional yields null) as
                    // well as those reporting no systems.
                    if (mepModel?.GetElectricalSystems() == null)
                        continue;

                    // Проверяем, что выбранный элемент относится к электрооборудованию,
                    // для него нужно обратиться к GetAssignedElectricalSystems
                    if (familyInstance.Category.Id.IntegerValue == -2001040)
                    {
                        // For the category tested above, names come from the assigned systems
                        // instead of the connected ones. The continue keeps such an instance from
                        // also adding its GetElectricalSystems names.
                        electricalSystems.AddRange(mepModel.GetAssignedElectricalSystems()
                            .Select(es => es.Name).ToList());
                        continue;
                    }

                    electricalSystems.AddRange(mepModel.GetElectricalSystems().Select(es => es.Name).ToList());
                }
            }
            catch (Exception e)
            {
                MessageUtils.ShowWarningClose(_pluginSettings.PluginName, e.Message);
                // Rethrows after the warning, so callers never receive a partial list.
                throw;
            }

            // Получаем уникальные электросистемы и сортируем их по алфавиту
            uniqElectricalSystems = electricalSystems
                .Distinct()
                .OrderBy(s => s)
                .ToList();

            // Duplicates from several instances are collapsed and sorted with the default string
            // comparer, so ["L2","L1","L2","L10"] becomes ["L1","L10","L2"].
            return uniqElectricalSystems;
        }

        // Метод выбора элементов в Revit.
        public List<FamilyInstance> GetSelectedElements()
        {
            // Only OperationCanceledException from PickObjects is caught. Other exceptions pass
            // through without a message, and in that case null is never returned.
            List<FamilyInstance> elements = null;
            try
            {
                // Получите все FamilyInstances, которые соответствуют выбранным категорий и фильтру по имени семейства.
                var selectedFamilyList = new FilteredElementCollector(_doc)
                    .OfCategory(BuiltInCategory.OST_GenericModel)
                    .OfType<FamilyInstance>()
                    .Where(fi => fi.Symbol.FamilyName.Contains(_pluginSettings.TargetFamilies[0])
                                 || fi.Symbol.FamilyName.Contains(_pluginSettings.TargetFamilies[1]))
                    .Select(fi => fi.Symbol.Family.Name)
                    .ToList();
                // Создай фильтр, который разрешает выбор FamilyInstance.
                var filter = new FamilySelectionByNameFilter(selectedFamilyList);

                // Выполни выбор.
                elements = _selection
                    .PickObjects(ObjectType.Element, filter, "Выберите участки для подключения в электрическую цепь")
                    .Select(_doc.GetElement)
                    .OfType<FamilyInstance>()
                    .ToList();
            }
            catch (Autodesk.Revit.Exceptions.OperationCanceledException)
            {
                // The warning is shown and the cancellation rethrown, so the caller must stop the
                // command instead of working on an empty pick.
                MessageUtils.ShowWarningClose(_pluginSettings.PluginName, "Выполнение прервано!");
                throw;
            }

            // возвращаем выбранные элементы Revit.
            return elements;
        }
        // Метод выбора элементов в Revit на плане.
        public SelectedElements GetSelectedElementsInPlan()
        {
            var elements = new List<FamilyInstance>();
            var nestedElements = new List<FamilyInstance>();
            try
            {
                // Reads the existing selection without prompting. With nothing selected, both
                // lists stay empty and an empty SelectedElements is returned.
                var selectedElementIds = _selection.GetElementIds();
                if (selectedElementIds.Count> 0)
                {
                    // Собираем элементы целевых семейств, а также прочие элементы, у которых есть MEP-модель
                    foreach (var ieId in selectedElementIds)
                    {
                        var selectedElement = _doc.GetElement(ieId);
                        if (selectedElement is IndependentTag independentTag)
                        {
                            // Only the first tagged element counts. A tag with no local tagged
                            // elements makes First throw, which the catch below reports and
                            // rethrows.
                            var myElement = independentTag.GetTaggedLocalElements().First();
                             if (myElement is FamilyInstance fInst && fInst.MEPModel != null)
                             {
                                 nestedElements.Add(fInst);
                             }
                        }
                        // This check is independent of the tag branch. A tag is not a
                        // FamilyInstance, so each selected element lands in at most one list.
                        if (selectedElement is FamilyInstance familyInst)
                        {
                            if (familyInst.Symbol.FamilyName.Contains(_pluginSettings.TargetFamilies[0])
                                || familyInst.Symbol.FamilyName.Contains(_pluginSettings.TargetFamilies[1]))
                            {
                                // Instances of the target families go to the main list, and any
                                // other instance with an MEP model goes to the nested list.
                                elements.Add(familyInst);
                            }
                            else
                            {
                                if (familyInst.MEPModel != null)
                                {
                                    nestedElements.Add(familyInst);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                MessageUtils.ShowWarningClose(_pluginSettings.PluginName, exc.Message);
                throw;
            }

            // The first argument is the target-family list and the second is the nested list,
            // matching the two collections built above.
            var selectedElements = new SelectedElements(elements, nestedElements);
            return selectedElements;
        }

        // Метод для получения идентификаторов элементов, для выделения и отображения их пользователю.
        public List<ElementId> GetElementIdsForShow(ObservableCollection<ElectricalCircuit> electricalCircuits)
        {
            List<ElementId> identifiers = new List<ElementId>();
            List<FamilyInstance> allFamilyInstances;
            try
            {
                // With exactly one circuit, every family instance in the document is searched.
                // With any other count, including zero, only generic-model instances of the target
                // families are searched, and zero circuits find nothing.
                allFamilyInstances = new List<FamilyInstance>();
                // Если передана одна цепь, то собираем все экземпляры семейств документа
                if (electricalCircuits.Count == 1)
                {
                    allFamilyInstances = new FilteredElementCollector(_doc)
                        .OfClass(typeof(FamilyInstance))
                        .OfType<FamilyInstance>()
                        .ToList();
                }
                else
                {
                    allFamilyInstances = new FilteredElementCollector(_doc)
                        .OfCategory(BuiltInCategory.OST_GenericModel)
                        .OfType<FamilyInstance>()
                        .Where(fi => fi.Symbol.FamilyName.Contains(_pluginSettings.TargetFamilies[0])
                                     || fi.Symbol.FamilyName.Contains(_pluginSettings.TargetFamilies[1]))
                        .ToList();
                }

                foreach (var fi in allFamilyInstances)
                {
                    var mepModel = fi.MEPModel;
                    if (mepModel?.GetElectricalSystems() == null)
                        continue;

                    foreach (var es in mepModel.GetElectricalSystems())
                    {
                        foreach (var ec in electricalCircuits)
                        {
                            // An instance connected to two of the listed circuits is added once
                            // per match, for example twice. The Distinct below reduces it to one
                            // id.
                            if (ec.Name == es.Name)
                                identifiers.Add(fi.Id);
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                MessageUtils.ShowWarningClose(_pluginSettings.PluginName, exc.Message);
                throw;
            }

            // Distinct keeps the order of first appearance, so ids follow the order of the
            // instances from the collector.
            var notReapetIdentifiers = identifiers.Distinct().ToList();
            return notReapetIdentifiers;
        }
        // Метод установки полутонов в видах.
        public void SetHalftoneSettings(UIDocument uIDocument, List<ElementId> selectedIds, int mode)
        {
            // The mode value is passed through unchanged, and its meaning is defined by
            // MainService.
            MainService.SetHalftoneSettings(uIDocument, selectedIds, mode);
        }
        // Метод сброса полутонов в видах.
        public void ResetHalftoneSettings(UIDocument uIDocument)
        {
            // Delegates directly to MainService and needs only the UI document, not the ids that
            // were highlighted earlier.
            MainService.ResetHalftoneSettings(uIDocument);
        }
    }
}
