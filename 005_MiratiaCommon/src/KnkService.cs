using Autodesk.Revit.DB;
using Autodesk.Revit.UI.Selection;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Miratia.Common
{
    /// <summary>
    /// Сервис по работе с кабельным лотком
    /// </summary>
    public static class KnkService
    {
        /// <summary>
        /// Добавляет имена электрических систем к существующим номерам цепей для кабельно-несущего
        /// элемента.Возвращает кортеж с индикатором наличия параметра и списком имен
        /// </summary>
        public static (bool, List<string>) AddCircuitNumbers(Element element, List<string> selectedElectricalSystemNames, FamilyParameterData familyParameterNames)
        {
            // Создаем новый список для избегания модификации исходного списка
            List<string> electricalSystemNames = new List<string>(selectedElectricalSystemNames);

            // Проверяем наличие параметра KnkCircuitNumber и получаем существующие значения
            if (element.LookupParameter(familyParameterNames.KnkCircuitNumber) != null)
            {
                // Names already stored on the element are merged with the new ones, so repeated
                // calls accumulate rather than replace.
                electricalSystemNames.AddRange(GetElectricalSystemNames(element, familyParameterNames.KnkCircuitNumber));
            }

            // Проверка на наличие второго параметра CYNENIA_КНС_Номер группы и получение имен
            if (element.LookupParameter("CYNENIA_КНС_Номер группы") != null)
            {
                electricalSystemNames.AddRange(GetElectricalSystemNames(element, "CYNENIA_КНС_Номер группы"));
            }

            // Удаляем дубликаты и пустые строки
            electricalSystemNames = electricalSystemNames.Distinct().ToList();
            // Removing blanks after Distinct leaves at most one blank, and this removes it too.
            electricalSystemNames.RemoveAll(string.IsNullOrWhiteSpace);

            // Устанавливаем новые значения параметра
            if (element.LookupParameter(familyParameterNames.KnkCircuitNumber) != null)
            {
                // Both parameters receive the same newline-separated sorted list, but only when
                // the main parameter exists.
                element.LookupParameter(familyParameterNames.KnkCircuitNumber)?.Set(string.Join("\n", MainService.GetSortUniqList(electricalSystemNames)));
                element.LookupParameter("CYNENIA_КНС_Номер группы")?.Set(string.Join("\n", MainService.GetSortUniqList(electricalSystemNames)));
                return (true, MainService.GetSortUniqList(electricalSystemNames));
            }

            return (false, new List<string>());
        }

        /// <summary>
        /// Удаляет неиспользуемые типы групп разрезов кабельного лотка в модели
        /// </summary>
        public static void DeleteSection(Document doc)
        {
            var groupIds = new FilteredElementCollector(doc)
                .OfCategory(BuiltInCategory.OST_IOSDetailGroups)
                .OfType<GroupType>()
                .Where(g => g.Name.Contains("CYNENIA_КНК_") && g.Groups.IsEmpty)
                .Select(g => g.Id)
                .ToList();
            // Only group types with no placed groups are deleted, so sections still in use are
            // kept; this call opens no transaction of its own.
            doc.Delete(groupIds);
        }

        /// <summary>
        /// Возвращает кортеж с индикатором наличия параметра и списком имен
        /// </summary>
        public static (bool result, List<string> circuitNumbers) GetCircuitNumbers(Element element, FamilyParameterData familyParameterNames)
        {
            List<string> electricalSystemNames = new List<string>();

            // Проверяем наличие параметра KnkCircuitNumber и получаем существующие значения
            if (element.LookupParameter(familyParameterNames.KnkCircuitNumber) != null)
            {
                electricalSystemNames.AddRange(GetElectricalSystemNames(element, familyParameterNames.KnkCircuitNumber));
            }

            // Удаляем дубликаты и пустые строки
            electricalSystemNames = electricalSystemNames.Distinct().ToList();
            electricalSystemNames.RemoveAll(string.IsNullOrWhiteSpace);

            // Возвращаем результат
            if (element.LookupParameter(familyParameterNames.KnkCircuitNumber) != null)
            {
                return (true, MainService.GetSortUniqList(electricalSystemNames));
            }

            return (false, new List<string>());
        }

        /// <summary>
        /// Возвращает список имен электрических систем для кабельного лотка
        /// </summary>
        public static List<string> GetElectricalSystemNames(Element element, string parameterName)
        {
            List<string> electricalSystemNames = new List<string>();
            // Text containing only a line break still passes this check and yields blank entries
            // that callers remove.
            if (!string.IsNullOrEmpty(element.LookupParameter(parameterName).AsString()))
            {
                List<string> parserParameterWithLineBreaks = element.LookupParameter(parameterName).AsString().Split('\n').ToList();
                List<string> parserParameterWithSpace = element.LookupParameter(parameterName).AsString().Split(' ').ToList();
                // The separator giving more pieces wins; "1 2\n3" splits on space into two pieces
                // instead of two by line break, and on a tie line breaks are used.
                if (parserParameterWithLineBreaks.Count >= parserParameterWithSpace.Count)
                {
                    electricalSystemNames.AddRange(parserParameterWithLineBreaks);
                }
                else
                {
                    electricalSystemNames.AddRange(parserParameterWithSpace);
                }
            }
            return electricalSystemNames;
        }

        /// <summary>
        /// Метод для удаления всех трасс кабелей данной модели
        /// </summary>
        public static void DeleteCableRoute(Document doc)
        {
            List<ElementId> groupIds = new List<ElementId>();
            // Routes are found by a name fragment, so any conduit whose name contains it is
            // deleted.
            List<ElementId> topIds = new FilteredElementCollector(doc)
            .WhereElementIsNotElementType()
            .OfCategory(BuiltInCategory.OST_Conduit)
            .Where(c => c.Name.Contains("_CN_с_Трасса кабельной линии"))
            .Select(c => c.Id)
            .ToList();
            groupIds.AddRange(topIds);
            // Начинаем транзакцию для безопасного изменения модели
            using (var transaction = new Transaction(doc, "Удалить трассу кабеля"))
            {
                // This opens its own transaction, so calling it inside an already open transaction
                // will fail.
                transaction.Start();

                // Удаляем все трассы
                doc.Delete(groupIds);

                // Завершаем транзакцию
                transaction.Commit();
            }
        }

        /// <summary>
        /// Возвращает все элементы, которые являются кабельными лотками в данном документе
        /// </summary>
        public static List<Element> GetKnkElements(Document document)
        {
            // Создаем список категорий кабельных лотков
            var bultInCategories = new List<BuiltInCategory>() { BuiltInCategory.OST_CableTray, BuiltInCategory.OST_CableTrayFitting, BuiltInCategory.OST_Conduit, BuiltInCategory.OST_ConduitFitting };
            // Создаем список для хранения лотков
            var selectedKnk = new List<Element>();
            // Для каждой категории находим все элементы и добавляем их в список
            foreach (var bultInCategory in bultInCategories)
            {
                List<Element> instances = new FilteredElementCollector(document)
               .OfCategory(bultInCategory)
               .WhereElementIsNotElementType()
               .ToElements().ToList();

                // Добавляем найденные элементы в список selectedKnk
                selectedKnk.AddRange(instances);
            }
            return selectedKnk;
        }

        /// <summary>
        /// Возвращает выбранные пользователем элементы кабельных лотков
        /// </summary>
        public static List<Element> GetKnkElements(Document document, Selection selection)
        {
            // Создаем список категорий кабельных лотков
            var bultInCategories = new List<BuiltInCategory>() { BuiltInCategory.OST_CableTray, BuiltInCategory.OST_CableTrayFitting, BuiltInCategory.OST_Conduit, BuiltInCategory.OST_ConduitFitting };
            var selectionFilter = new FamilySelectionByCategoryFilter(bultInCategories);
            // Throws when the user cancels the pick; the filter limits picks to tray, conduit and
            // their fittings.
            var selectedKnk = selection.PickObjects(ObjectType.Element, selectionFilter, "Выберите участок КНК").Select(x => document.GetElement(x.ElementId)).ToList();
            return selectedKnk;
        }

        /// <summary>
        /// Удаляет неиспользуемые типы групп разрезов и возвращает группы разреза для кабельного лотка
        /// </summary>
        public static List<Group> GetSection(Document doc, Element element)
        {
            // Cleanup comes first, so the caller must already have a transaction open.
            DeleteSection(doc);
            // Получаем все группы, относящиеся к разрезам кабельного лотка
            var groups = new FilteredElementCollector(doc)
                .OfCategory(BuiltInCategory.OST_IOSDetailGroups)
                .OfType<Group>()
                .Where(g => g.Name.Contains(element.Id.ToString()))
                .ToList();
            return groups;
        }

        /// <summary>
        /// Сброс значений указанных параметров лотка
        /// </summary>
        public static void ResetParameterValues(Element element, bool isCircuitNumber, FamilyParameterData familyParameterNames)
        {
            try
            {
                // Сброс номеров цепей если это есть
                if (isCircuitNumber)
                {
                    // The circuit numbers are cleared only on request, while the computed values
                    // below are always set to zero.
                    element.LookupParameter(familyParameterNames.KnkCircuitNumber)?.Set(string.Empty);
                    element.LookupParameter("CYNENIA_КНС_Номер группы")?.Set(string.Empty);
                }

                // Сброс других параметров
                element.LookupParameter(familyParameterNames.KnkCableTrayOccupancy)?.Set(0.0);
                element.LookupParameter("CYNENIA_КНС_Заполняемость лотка (%)")?.Set(0.0);

                element.LookupParameter(familyParameterNames.KnkVolumeOfCombustibleMass)?.Set(0.0);
                element.LookupParameter("CYNENIA_КНС_Объём горючей массы (л/км)")?.Set(0.0);

                element.LookupParameter(familyParameterNames.KnkWeightSectionMass)?.Set(0.0);
            }
            catch (Exception ex)
            {
                // Any failure is shown to the user and swallowed, so some parameters may already
                // be reset.
                MessageUtils.ShowErrorClose("Miratia", ex.Message, null);
            }
        }

        /// <summary>
        /// Записывает имена электрических систем в номера цепей кабельно-несущего
        /// элемента.Возвращает кортеж с индикатором наличия параметра и списком имен
        /// </summary>
        public static (bool, List<string>) SetCircuitNumbers(Element element, List<string> electricalSystemNames, FamilyParameterData familyParameterData)
        {
            // Удаляем дубликаты и пустые строки
            electricalSystemNames = electricalSystemNames.Distinct().ToList();
            electricalSystemNames.RemoveAll(string.IsNullOrWhiteSpace);

            // Устанавливаем новые значения параметра
            if (element.LookupParameter(familyParameterData.KnkCircuitNumber) != null)
            {
                element.LookupParameter(familyParameterData.KnkCircuitNumber)?.Set(string.Join("\n", MainService.GetSortUniqList(electricalSystemNames)));
                element.LookupParameter("CYNENIA_КНС_Номер группы")?.Set(string.Join("\n", MainService.GetSortUniqList(electricalSystemNames)));
                return (true, MainService.GetSortUniqList(electricalSystemNames));
            }
            return (false, new List<string>());
        }

        /// <summary>
        /// Основная логика для расчета кабельного лотка
        /// </summary>
        public static string CalculateCableTray(
            Document document,
            Selection selection,
            List<CableData> cableModels,
            Element element,
            bool isSection,
            FamilyParameterData familyParameterNames,
            List<string> electricalSystemNames,
            string bundle)
        {
            var caption = "Рассчитать кабельный лоток";
            try
            {
                // Создание CableTrayData
                var cableModel = new CableTrayData(element, familyParameterNames);
                // Добавление номеров цепей и кабелей выбранного пучка
                foreach (var electricalSystemName in electricalSystemNames)
                {
                    // A cable is added for every name-and-bundle match, so one circuit with two
                    // cables adds two entries.
                    cableModel.CircuitNumbers.Add(electricalSystemName);
                    foreach (var cableData in cableModels)
                    {
                        if (cableData.CircuitNumber == electricalSystemName && cableData.Bundle == bundle)
                        {
                            cableModel.Cables.Add(cableData);
                        }
                    }
                }

                // Если для части номеров цепей кабели не найдены, нужно указать, какие номера цепей нужно будет пересчитать
                if (electricalSystemNames.Any(name => !cableModel.Cables.Any(c => c.CircuitNumber == name)))
                {
                    var electricalSystemNamesNoWork = new List<string>();
                    electricalSystemNamesNoWork.AddRange(electricalSystemNames);
                    foreach (var cable in cableModel.Cables)
                    {
                        for (int i = 0; i < electricalSystemNamesNoWork.Count; i++)
                        {
                            if (electricalSystemNamesNoWork[i] == cable.CircuitNumber)
                            {
                                // The index is not moved back after removal, so an adjacent
                                // duplicate name can remain listed.
                                electricalSystemNamesNoWork.RemoveAt(i);
                            }
                        }
                    }

                    if (electricalSystemNamesNoWork.Any())
                    {
                        // Returns the element id and the circuits without cables, and nothing is
                        // written to the element.
                        return $"id {element.Id}" + "\n" + string.Join("\n", electricalSystemNamesNoWork);
                    }
                }

                // кэширование данных
                var occupancy = cableModel.GetOccupancy();
                var volumeOfCombustibleMass = cableModel.GetVolumeOfCombustibleMass();
                var weightSectionMass = cableModel.GetWeightSectionMass();

                // если требуется разрез, нужно проверить заполняемость
                if (isSection)
                {
                    // Below 40 percent fill the section is created without asking; at 40 or more
                    // the user must confirm.
                    if (occupancy < 40)
                    {
                        cableModel.SortCable(document, selection);
                    }
                    else
                    {
                        var result = Autodesk.Revit.UI.TaskDialog.Show(caption, $"Заполненность лотка превысила 40% и составляет: {occupancy}%" + "\n\nСоздать разрез?", Autodesk.Revit.UI.TaskDialogCommonButtons.Yes | Autodesk.Revit.UI.TaskDialogCommonButtons.No);
                        if (result == Autodesk.Revit.UI.TaskDialogResult.Yes)
                        {
                            cableModel.SortCable(document, selection);
                        }
                    }
                }

                // Выставление расчетов в параметры
                cableModel.ElementCableTray.LookupParameter(familyParameterNames.KnkCableTrayOccupancy)?.Set(occupancy);
                cableModel.ElementCableTray.LookupParameter(familyParameterNames.KnkVolumeOfCombustibleMass)?.Set(volumeOfCombustibleMass);
                cableModel.ElementCableTray.LookupParameter(familyParameterNames.KnkWeightSectionMass)?.Set(weightSectionMass);
                cableModel.ElementCableTray.LookupParameter(familyParameterNames.Bundle)?.Set(bundle);

                // The fill and mass values are written again to the fixed CYNENIA parameters, and the
                // bundle is stored on the main parameter set only.
                cableModel.ElementCableTray.LookupParameter("CYNENIA_КНС_Заполняемость лотка (%)")?.Set(occupancy);
                cableModel.ElementCableTray.LookupParameter("CYNENIA_КНС_Объём горючей массы (л/км)")?.Set(volumeOfCombustibleMass);
                return string.Empty;
            }
            catch (Exception)
            {
                // Any failure returns only the element id, and parameters set before the failure
                // are not rolled back.
                return element.Id.ToString();
            }
        }
    }
}
