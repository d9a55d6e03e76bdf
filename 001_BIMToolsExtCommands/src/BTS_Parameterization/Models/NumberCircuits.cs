/*
 * Fills circuit-number parameters on electrical family instances from the electrical systems they
 * belong to. Execute picks the element set from the WPF combo-box text: the active view, the
 * selection filtered in the constructor, or the whole document. It then opens one transaction
 * named after the command and passes the list to Processing. Processing splits each instance's
 * systems into outgoing ones (assigned to it) and supply ones (the rest), writes both as
 * newline-joined text, and adds the Id of any instance whose writes throw to the returned error
 * list.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using System;
using System.Collections.Generic;
using System.Linq;
using Miratia.Common;

namespace BIMTools.ExtCommands.BTS_Parameterization.Models;

/// <summary>
/// Класс для создания команды параметризации Номер цепи
/// </summary>
public class NumberCircuits : IParameterizationCommand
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
    /// <summary>
    /// Признак необходимости добавления кода к номеру цепи
    /// </summary>
    private readonly bool _isNumberCircuitsWithChar;
    /// <summary>
    /// Добавляемый символ
    /// </summary>
    private readonly string _textChar;
    /// <summary>
    /// Строка комбобокса в WPF
    /// </summary>
    private readonly string _textComboBox;
    /// <summary>
    /// Выбранные элементы модели
    /// </summary>
    private readonly List<FamilyInstance> _selectedElements;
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
    /// <param name="doc">Текущий документ</param>
    /// <param name="elements">Выбранные элементы</param>
    /// <param name="textComboBox">Переключатель обработки элементов WPF</param>
    /// <param name="familyParameterNames">Имена параметров семейства</param>
    /// <param name="isNumberCircuitsWithChar">Необходимо ли кодировать номер цепи</param>
    /// <param name="textChar">Код в номере цепи</param>
    public NumberCircuits(Document doc, List<Element> elements, string textComboBox, FamilyParameterData familyParameterNames, bool isNumberCircuitsWithChar, string textChar)
    {
        _doc = doc;
        _textComboBox = textComboBox;
        _familyParameterNames = familyParameterNames;
        _isNumberCircuitsWithChar = isNumberCircuitsWithChar;
        _textChar = textChar;
        // Only family instances that have an MEP model and at least one of the two circuit
        // parameters are kept, the same test Execute applies to collected elements. An instance
        // with just one of the two passes, and the missing one is skipped later by the
        // null-conditional Set calls.
        _selectedElements = elements.OfType<FamilyInstance>().Where(fi => fi.MEPModel != null && (fi.LookupParameter(_familyParameterNames.NumberOfTheSupplyCircuit) != null || fi.LookupParameter(_familyParameterNames.NumberOfTheOutgoingCircuit) != null)).ToList();
        Name = "Номер цепи";
    }
    #endregion
    #region Методы класса
    /// <summary>
    /// Метод выполнения команды
    /// </summary>
    /// <returns>Возвращает индексы элементов с ошибками параметризации</returns>
    public ParameterizationError Execute()
    {
        // Ids starts empty, so an empty list after Execute means no instance failed.
        var parametrizationError = new ParameterizationError
        {
            CommandName = Name,
            Ids = new List<int>()
        };
        using (var t = new Transaction(_doc, Name))
        {
            t.Start();
            // Any text matching neither library constant, including null, falls through to the
            // default case, which processes every matching instance in the document.
            switch (_textComboBox)
            {
                case BIMTools.Library.Constants.ProcessElementsOnView:
                    var modelElements = new FilteredElementCollector(_doc, _doc.ActiveView.Id).WhereElementIsNotElementType().OfType<FamilyInstance>().Where(fi => fi.MEPModel != null && (fi.LookupParameter(_familyParameterNames.NumberOfTheSupplyCircuit) != null || fi.LookupParameter(_familyParameterNames.NumberOfTheOutgoingCircuit) != null)).ToList();
                    Processing(parametrizationError, modelElements);
                    break;
                case BIMTools.Library.Constants.ProcessSelectedElements:
                    // The list filtered once in the constructor is reused as is.
                    Processing(parametrizationError, _selectedElements);
                    break;
                default:
                    modelElements = new FilteredElementCollector(_doc).WhereElementIsNotElementType().OfType<FamilyInstance>().Where(fi => fi.MEPModel != null && (fi.LookupParameter(_familyParameterNames.NumberOfTheSupplyCircuit) != null || fi.LookupParameter(_familyParameterNames.NumberOfTheOutgoingCircuit) != null)).ToList();
                    Processing(parametrizationError, modelElements);
                    break;
            }
            // Per-instance failures are caught inside Processing, so the transaction is committed
            // even when some instances are reported as errors.
            t.Commit();
        }
        return parametrizationError;
    }

    /// <summary>
    /// Метод обработки семейств
    /// </summary>
    /// <param name="parametrizationError">Ошибки параметризации</param>
    /// <param name="familyInstances">Обрабатываемые элементы</param>
    private void Processing(ParameterizationError parametrizationError, List<FamilyInstance> familyInstances)
    {
        foreach (var familyInstance in familyInstances)
        {
            try
            {
                var mepModel = familyInstance.MEPModel;
                // With no electrical systems, all four circuit parameters are set to empty text,
                // replacing values from an earlier run, and the instance is not counted as an
                // error.
                if (mepModel.GetElectricalSystems() == null)
                {
                    familyInstance.LookupParameter(_familyParameterNames.NumberOfTheSupplyCircuit)?.Set(string.Empty);
                    familyInstance.LookupParameter("CYNENIA_Номер питающей цепи (сгруппированный)")?.Set(string.Empty);
                    familyInstance.LookupParameter("SMNX_Номер питающей цепи (сгруппированный)")?.Set(string.Empty);
                    familyInstance.LookupParameter(_familyParameterNames.NumberOfTheOutgoingCircuit)?.Set(string.Empty);
                    continue;
                }
                // Example: systems named 1, 2 and 3, with 3 assigned to this instance, give supply
                // [1, 2] and outgoing [3].
                var allElectricalSystemNames = familyInstance.MEPModel.GetElectricalSystems().OfType<ElectricalSystem>().Select(es => es.Name).ToList();
                var outgoingElectricalSystemNames = new List<string>();
                if (mepModel.GetAssignedElectricalSystems() != null)
                {
                    outgoingElectricalSystemNames = familyInstance.MEPModel.GetAssignedElectricalSystems().OfType<ElectricalSystem>().Select(es => es.Name).ToList();
                }
                // Except compares names and also drops duplicate names from the supply list.
                var supplyElectricalSystemNames = allElectricalSystemNames.Except(outgoingElectricalSystemNames).ToList();

                // Each parameter gets the list returned by MainService.GetSortUniqList, joined
                // with line breaks so there is one circuit per line.
                familyInstance.LookupParameter(_familyParameterNames.NumberOfTheSupplyCircuit)?.Set(string.Join("\n", MainService.GetSortUniqList(supplyElectricalSystemNames)));
                familyInstance.LookupParameter(_familyParameterNames.NumberOfTheOutgoingCircuit)?.Set(string.Join("\n", MainService.GetSortUniqList(outgoingElectricalSystemNames)));
                // Failures while writing the grouped supply numbers are swallowed here, so they
                // neither stop the instance nor add its Id to the errors.
                try
                {
                    familyInstance.LookupParameter("CYNENIA_Номер питающей цепи (сгруппированный)")?.Set(string.Join("\n", MainService.GetGroupedItems(supplyElectricalSystemNames)));
                    familyInstance.LookupParameter("SMNX_Номер питающей цепи (сгруппированный)")?.Set(string.Join("\n", MainService.GetGroupedItems(supplyElectricalSystemNames)));
                }
                catch (Exception)
                {
                    
                }
            }
            catch
            {
                // Any other exception records the instance's Id, but parameter values already set
                // on it before the throw remain and are committed with the rest.
                parametrizationError.Ids.Add(familyInstance.Id.IntegerValue);
            }
        }
    }
    #endregion
}
