/*
 * Copies the name and number of the MEP space each family instance stands in into two of its
 * parameters. This is done for every non-type family instance in the document that carries the
 * space-name parameter. HasSpaceNameParameter picks the candidates, Execute writes them in one
 * transaction, and instances whose writes throw are returned by Id.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using System;
using System.Collections.Generic;
using System.Linq;
using Miratia.Common;

namespace BIMTools.ExtCommands.BTS_Parameterization.Models;

/// <summary>
/// Класс для создания команды параметризации Имя пространства
/// </summary>
public class SpaceName : IParameterizationCommand
{
    #region Поля экземпляра класса
    /// <summary>
    /// Документ Ревит
    /// </summary>
    private readonly Document _doc;
    /// <summary>
    /// Имена параметров семейства
    /// </summary>
    private readonly FamilyParameterData _familyParameterNames;
    #endregion
    #region Конструкторы
    /// <summary>
    /// Конструктор экземпляра класса
    /// </summary>
    /// <param name="doc">Документ Ревит</param>
    /// <param name="familyParameterNames">Имена параметров семейства</param>
    public SpaceName(Document doc, FamilyParameterData familyParameterNames)
    {
        _doc = doc;
        _familyParameterNames = familyParameterNames;
        Name = "Имя пространства";
    }
    #endregion
    #region Свойства экземпляра класса
    /// <summary>
    /// Свойство для записи и получения имени команды
    /// </summary>
    public string Name { get; set; }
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
            // Filtering follows the same rules as the quantity command, except that the space-name
            // parameter is required; OfType then keeps only family instances.
            var selectedElements = new FilteredElementCollector(_doc).WhereElementIsNotElementType().ToElements().Where(HasSpaceNameParameter).OfType<FamilyInstance>().ToList();
            
            if (selectedElements.Any())
            {
                foreach (var element in selectedElements)
                {
                    if (element == null) continue;
                    try
                    {
                        // Instances outside any space get both parameters cleared, so values from
                        // an earlier run are replaced.
                        if (element.Space != null)
                        {
                            // The filter checks only the space-name parameter. An instance without
                            // the space-number parameter therefore throws on the second Set after
                            // its name was written, and is reported.
                            element.LookupParameter(_familyParameterNames.SpaceName).Set(element.Space.get_Parameter(BuiltInParameter.ROOM_NAME)?.AsString());
                            element.LookupParameter(_familyParameterNames.SpaceNumber).Set(element.Space.get_Parameter(BuiltInParameter.ROOM_NUMBER)?.AsString());
                        }
                        else
                        {
                            element.LookupParameter(_familyParameterNames.SpaceName).Set(string.Empty);
                            element.LookupParameter(_familyParameterNames.SpaceNumber).Set(string.Empty);
                        }
                    }
                    catch (Exception)
                    {
                        // Reporting moves on to the next instance, and the writes that succeeded
                        // are committed.
                        parametrizationError.Ids.Add(element.Id.IntegerValue);
                    }
                }
            }

            t.Commit();
        }

        return parametrizationError;
    }
    /// <summary>
    /// Returns true for elements that have a category, are not view-specific, are not cable tray or
    /// conduit runs, and carry the parameter named by _familyParameterNames.SpaceName.
    /// </summary>
    private bool HasSpaceNameParameter(Element e)
    {
        return e.Category != null && e.get_BoundingBox != null && e.ViewSpecific == false &&
               e.Category.Id.IntegerValue != (int)BuiltInCategory.OST_CableTrayRun &&
               e.Category.Id.IntegerValue != (int)BuiltInCategory.OST_ConduitRun &&
               e.LookupParameter(_familyParameterNames.SpaceName) != null;
    }
    #endregion
}
