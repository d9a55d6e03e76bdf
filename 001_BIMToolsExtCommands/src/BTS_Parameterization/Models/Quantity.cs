/*
 * Writes a quantity and a unit text into every non-type element of the document that carries the
 * quantity parameter, all inside one transaction. Length-based elements get their length through
 * SetLength, in millimetres or in metres when the meters option is set, plus the unit text "м".
 * Other elements get 1.0 and "шт.". HasQuantityParameter chooses the elements, and the Id of any
 * element whose writes throw is returned in the error list.
 */
using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;
using System.Linq;
using Miratia.Common;

namespace BIMTools.ExtCommands.BTS_Parameterization.Models;

/// <summary>
/// Класс для создания команды "Количество"
/// </summary>
public class Quantity : IParameterizationCommand
{
    #region Поля экземпляра класса
    /// <summary>
    /// Документ Ревит
    /// </summary>
    private readonly Document _doc;
    /// <summary>
    /// Имена параметров
    /// </summary>
    private readonly FamilyParameterData _familyParameterNames;
    /// <summary>
    /// Наличие метров в длине элемента
    /// </summary>
    private bool _isMeters;
    #endregion
    #region Свойства экземпляра класса
    /// <summary>
    /// Свойство для записи и получения имени команды
    /// </summary>
    public string Name { get; set;}
    #endregion
    #region Конструкторы
    /// <summary>
    /// Конструктор экземпляра класса
    /// </summary>
    /// <param name="doc">Документ Ревит</param>
    /// <param name="familyParameterNames">Имена параметров</param>
    /// <param name="isMeters">Наличие метров в длине элемента</param>
    public Quantity(Document doc, FamilyParameterData familyParameterNames, bool isMeters)
    {
        _doc = doc;
        _familyParameterNames = familyParameterNames;
        _isMeters = isMeters;
        Name = "Количество";
    }
    #endregion
    #region Методы класса
    /// <summary>
    /// Метод выполнения команды
    /// </summary>
    /// <returns>Возвращает индексы элементов с ошибками параметризации</returns>
    public ParameterizationError Execute()
    {
        var parametrizationError = new ParameterizationError
        {
            CommandName = Name,
            Ids = new List<int>()
        };
        using (var t = new Transaction(_doc, Name))
        {
            t.Start();
            // The whole document is scanned, whatever the view or selection.
            var selectedElements = new FilteredElementCollector(_doc).WhereElementIsNotElementType().ToElements().Where(HasQuantityParameter).ToList();

            foreach (var element in selectedElements)
            {
                try
                {
                    if (element != null)
                    {
                        // Length sources are tried in order: the built-in curve length, then a
                        // parameter named Длина, then one named Lenght. The first one present
                        // wins.
                        if (element.get_Parameter(BuiltInParameter.CURVE_ELEM_LENGTH) != null)
                        {
                            var lenght = element.get_Parameter(BuiltInParameter.CURVE_ELEM_LENGTH).AsDouble();
                            // The internal length is converted to millimetres before SetLength,
                            // which divides by 1000 when metres are requested.
                            lenght = UnitUtils.ConvertFromInternalUnits(lenght, UnitTypeId.Millimeters);
                            SetLength(element, lenght);
                            // Unlike the later branches, a failure setting the unit text here is
                            // not caught locally, so the element is reported as an error.
                            element?.LookupParameter(_familyParameterNames.Units)?.Set("м");
                        }
                        else if (element.LookupParameter("Длина") != null)
                        {
                            var lenght = element.LookupParameter("Длина").AsDouble();
                            lenght = UnitUtils.ConvertFromInternalUnits(lenght, UnitTypeId.Millimeters);
                            SetLength(element, lenght);
                            // If the unit text cannot be set, an existing text containing шт or
                            // ком switches the element to a count of 1.0, overwriting the length
                            // just written. A missing or empty unit parameter makes this catch
                            // throw, and the element is then reported.
                            try
                            {
                                element?.LookupParameter(_familyParameterNames.Units)?.Set("м");
                            }
                            catch (Exception)
                            {
                                var unitText = element?.LookupParameter(_familyParameterNames.Units).AsString();
                                if (unitText.Contains("шт") || unitText.Contains("ком"))
                                {
                                    // The fallback writes 1.0 with no unit conversion, whatever
                                    // the meters option.
                                    element?.LookupParameter(_familyParameterNames.Quantity)?.Set(1.0);
                                }
                            }

                        }
                        else if (element.LookupParameter("Lenght") != null)
                        {
                            var lenght = element.LookupParameter("Lenght").AsDouble();
                            lenght = UnitUtils.ConvertFromInternalUnits(lenght, UnitTypeId.Millimeters);
                            // This branch follows the metre option like the other length branches.
                            SetLength(element, lenght);
                            try
                            {
                                element?.LookupParameter(_familyParameterNames.Units)?.Set("м");
                            }
                            catch (Exception)
                            {
                                // Same fallback as in the Длина branch.
                                var unitText = element?.LookupParameter(_familyParameterNames.Units).AsString();
                                if (unitText.Contains("шт") || unitText.Contains("ком"))
                                {
                                    element?.LookupParameter(_familyParameterNames.Quantity)?.Set(1.0);
                                }
                            }
                        }
                        else
                        {
                            // Elements with no length source are counted as one piece.
                            element?.LookupParameter(_familyParameterNames.Quantity)?.Set(1.0);
                            try
                            {
                                element?.LookupParameter(_familyParameterNames.Units)?.Set("шт.");
                            }
                            catch (Exception)
                            {
                                var unitText = element?.LookupParameter(_familyParameterNames.Units).AsString();
                                if (unitText.Contains("шт") || unitText.Contains("ком"))
                                {
                                    element?.LookupParameter(_familyParameterNames.Quantity)?.Set(1.0);
                                }
                            }
                        }
                    }
                }
                catch (Exception)
                {
                    // The error is recorded per element and the loop continues, so values written
                    // to other elements are still committed.
                    parametrizationError.Ids.Add(element.Id.IntegerValue);
                }
            }
            t.Commit();
        }

        return parametrizationError;
    }

    /// <summary>
    /// Метод для записи длины элемента
    /// </summary>
    /// <param name="element">Обрабатываемый элемент</param>
    /// <param name="lenght">Длина элемента</param>
    private void SetLength(Element element, double lenght)
    {
        // Example: a length of 2500 mm is stored as 2.5 when _isMeters is set and as 2500
        // otherwise.
        if (_isMeters)
        {
            var meterLenght = lenght / 1000;
            element?.LookupParameter(_familyParameterNames.Quantity)?.Set(meterLenght);
        }
        else
        {
            element?.LookupParameter(_familyParameterNames.Quantity)?.Set(lenght);
        }
    }
    /// <summary>
    /// Returns true only for elements that have a category, are not view-specific, are not cable
    /// tray or conduit runs, and carry the parameter named by _familyParameterNames.Quantity.
    /// </summary>
    private bool HasQuantityParameter(Element e)
    {
        return e.Category != null && e.get_BoundingBox != null && e.ViewSpecific == false &&
               e.Category.Id.IntegerValue != (int)BuiltInCategory.OST_CableTrayRun &&
               e.Category.Id.IntegerValue != (int)BuiltInCategory.OST_ConduitRun &&
               e.LookupParameter(_familyParameterNames.Quantity) != null;
    }
    #endregion
}
