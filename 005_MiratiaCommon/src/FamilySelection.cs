using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.UI.Selection;
using System.Collections.Generic;
using System.Linq;

namespace Miratia.Common
{
    /// <summary>
    /// Фильтр для определения семейств электрощита и шинопровода.
    /// </summary>
    public class FamilySelectionByCategoryAndNameFilter : ISelectionFilter
    {
        /// <summary>
        /// Фильтрует элементы по категории и имени.
        /// </summary>
        /// <param name="elem">Элемент для фильтрации.</param>
        /// <returns>True, если элемент проходит фильтр; иначе false.</returns>
        public bool AllowElement(Element elem) =>
            elem.Category.Id.IntegerValue == (int)BuiltInCategory.OST_ElectricalEquipment ||
            elem is FamilyInstance familyInstance && MainConstants.FamilyNamesNKU.Contains(familyInstance.Symbol.FamilyName);

        /// <summary>
        /// Выбор ссылок не допускается.
        /// </summary>
        public bool AllowReference(Reference reference, XYZ position) { return false; }
    }

    /// <summary>
    /// Фильтр для выбора семейств по категории.
    /// </summary>
    public class FamilySelectionByCategoryFilter : ISelectionFilter
    {
        private readonly List<BuiltInCategory> _allowableCategories;

        /// <summary>
        /// Конструктор фильтра по категории.
        /// </summary>
        /// <param name="categories">Список допустимых категорий.</param>
        public FamilySelectionByCategoryFilter(List<BuiltInCategory> categories)
        {
            // The list is kept by reference, so later changes to the caller's list change what
            // this filter accepts.
            _allowableCategories = categories;
        }

        /// <summary>
        /// Фильтрует элементы по заданным категориям.
        /// </summary>
        /// <param name="elem">Элемент для фильтрации.</param>
        /// <returns>True, если элемент проходит фильтр; иначе false.</returns>
        public bool AllowElement(Element elem)
        {
            // Elements without a category, such as some internal elements, are rejected here
            // rather than throwing on Category.Id.
            return elem.Category != null && _allowableCategories.Select(c => (int)c).Contains(elem.Category.Id.IntegerValue);
        }

        /// <summary>
        /// Выбор ссылок не допускается.
        /// </summary>
        public bool AllowReference(Reference reference, XYZ position) { return false; }
    }


    /// <summary>
    /// Фильтр для выбора семейств по электрической системе.
    /// </summary>
    public class FamilySelectionByElectricalSystemFilter : ISelectionFilter
    {
        /// <summary>
        /// Фильтрует элементы по электрическим системам.
        /// </summary>
        /// <param name="element">Элемент для фильтрации.</param>
        /// <returns>True, если элемент проходит фильтр; иначе false.</returns>
        public bool AllowElement(Element element)
        {
            if (element is FamilyInstance familyInstance)
            {
                // Any element with at least one circuit of any type passes; elements that are not
                // family instances go on to the name check.
                List<ElectricalSystem> sistems = MainService.GetElectricalSystemsFromFamilyInstances(familyInstance, ElectricalEquipmentCircuitType.All);

                if (sistems.Any())
                {
                    return true;
                }
            }
            // Circuit breaker families are accepted by name even when no circuit is attached to
            // them yet.
            if (element.Name.Contains("CYNENIA_2D автоматический выключатель_ВРУ") ||
                element.Name.Contains("CYNENIA_2D автоматический выключатель_Щит"))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Выбор ссылок не допускается.
        /// </summary>
        public bool AllowReference(Reference reference, XYZ position) { return false; }
    }

    /// <summary>
    /// Фильтр для выбора семейств по имени.
    /// </summary>
    public class FamilySelectionByNameFilter : ISelectionFilter
    {
        private readonly List<string> _allowableFamilyNames;

        /// <summary>
        /// Конструктор фильтра по имени семейства.
        /// </summary>
        /// <param name="allowableFamilyNames">Список допустимых имен семейств.</param>
        public FamilySelectionByNameFilter(List<string> allowableFamilyNames)
        {
            _allowableFamilyNames = allowableFamilyNames;
        }

        /// <summary>
        /// Фильтрует элементы по заданным именам семейств.
        /// </summary>
        /// <param name="elem">Элемент для фильтрации.</param>
        /// <returns>True, если элемент проходит фильтр; иначе false.</returns>
        public bool AllowElement(Element elem)
        {
            // Matching is on the family name, exact and case-sensitive, so every type of an
            // allowed family passes.
            return elem is FamilyInstance familyInstance &&
                   _allowableFamilyNames.Contains(familyInstance.Symbol.FamilyName);
        }

        /// <summary>
        /// Выбор ссылок не допускается.
        /// </summary>
        public bool AllowReference(Reference reference, XYZ position) { return false; }
    }
}
