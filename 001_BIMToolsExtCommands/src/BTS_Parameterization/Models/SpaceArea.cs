using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using System;
using System.Collections.Generic;
using System.Linq;
using Miratia.Common;

namespace BIMTools.ExtCommands.BTS_Parameterization.Models;

/// <summary>
/// Класс для создания команды параметризации Площадь пространства
/// </summary>
public class SpaceArea : IParameterizationCommand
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
    #region Свойства экземпляра класса
    /// <summary>
    /// Свойство для записи и получения имени команды
    /// </summary>
    public string Name { get; set; }
    #endregion
    #region Конструкторы
    /// <summary>
    /// Конструктор экземпляра класса
    /// </summary>
    /// <param name="doc">Документ Ревит</param>
    /// <param name="familyParameterNames">Имена параметров семейства</param>
    public SpaceArea(Document doc, FamilyParameterData familyParameterNames)
    {
        _doc = doc;
        _familyParameterNames = familyParameterNames;
        Name = "Площадь пространства";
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
            // Only spaces that have the target area parameter are collected, so the loop needs no
            // further checks.
            var spaces = new FilteredElementCollector(_doc).OfCategory(BuiltInCategory.OST_MEPSpaces).Cast<Space>().Where(s => s.LookupParameter(_familyParameterNames.SpaceArea) != null).ToList();

            // An empty project still opens and commits an empty transaction.
            if (spaces.Any())
            {
                foreach (var space in spaces)
                {
                    try
                    {
                        // Area is copied in internal units, without conversion, so the target
                        // parameter must use an area type to show the right value.
                        space.LookupParameter(_familyParameterNames.SpaceArea).Set(space.get_Parameter(BuiltInParameter.ROOM_AREA).AsDouble());
                    }
                    catch (Exception)
                    {
                        // A failed write records the space id and leaves the rest of the spaces to
                        // be processed.
                        parametrizationError.Ids.Add(space.Id.IntegerValue);
                    }
                }
            }

            t.Commit();
        }

        return parametrizationError;
    }
    #endregion
}
