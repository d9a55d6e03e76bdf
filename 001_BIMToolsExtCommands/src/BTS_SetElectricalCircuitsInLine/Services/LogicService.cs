using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Miratia.Common;
using LibraryMethods = BIMTools.Library.Methods.Methods;
using BIMTools.ExtCommands.BTS_SetElectricalCircuitsInLine.Abstractions;
using BIMTools.ExtCommands.BTS_SetElectricalCircuitsInLine.Models;

namespace BIMTools.ExtCommands.BTS_SetElectricalCircuitsInLine.Services
{
    // Класс LogicService реализует интерфейс ILogicService и предоставляет функциональность
    // для логики выбора и задания электрических систем в Revit.
    internal class LogicService : ILogicService
    {
        // Поля для хранения ссылки на документ Revit, настройки плагина и сервиса выбора элементов
        private readonly Document _doc;
        /// <summary>
        /// Settings supply the plugin name used as transaction name and message caption, and the
        /// target family names.
        /// </summary>
        private readonly PluginSettings _pluginSettings;
        private ISelectedElementsService _selectedElementsService;
        private List<ElectricalSystem> _electricalSystemsInDocument;

        // Конструктор класса, принимающий документ Revit и настройки плагина
        public LogicService(Document doc, PluginSettings pluginSettings)
        {
            _doc = doc;
            _pluginSettings = pluginSettings;
        }

        // Публичный метод для задания электрических систем в элементы семейства Revit.
        public void SetElectricalSystemsInElements(List<FamilyInstance> familyInstances, ObservableCollection<ElectricalCircuit> electricalCircuits, Config config, List<int> radioButtonsPosition)
        {
            try
            {
                // The selection service is resolved from the container per call, so each run sees
                // the electrical systems present at that moment.
                _selectedElementsService = config.Container.GetInstance<ISelectedElementsService>();
                _electricalSystemsInDocument = _selectedElementsService.GetElectricalSystems();

                // Получаем информацию об имени параметров из сведений о проекте
                var projectInformation = new FilteredElementCollector(_doc).OfCategory(BuiltInCategory.OST_ProjectInformation).ToElements().First();
                // Parameter names come from extensible storage on the first Project Information
                // element; First throws if the collector returns nothing, which lands in the catch
                // below.
                var parameterList = MainService.GetParameterNamesFromExtensibleStorage(projectInformation);

                // All deletions, connections and parameter writes share one transaction, so they
                // are committed together or not at all.
                using (Transaction t = new Transaction(_doc))
                {
                    // Revit requires a started transaction before the model is modified.
                    t.Start($"{_pluginSettings.PluginName}");
                    // Собираем электросистемы документа, соответствующие выбранным цепям
                    var electricalSystems = electricalCircuits.SelectMany(
                            ec => _electricalSystemsInDocument.Where(es => es.Name == ec.Name))
                        .ToList();

                    // Сохраняем id элементов семейства, где возникла ошибка при подключении хотя бы одной из электрических систем
                    var connectorError = new List<int>();
                    // Сохраняем позиции переключателей в виде строки
                    var radioButtonPositionsStr = string.Join("-", radioButtonsPosition);
                    // Each instance is handled independently; a connector failure on one only
                    // records its id and processing continues.
                    foreach (var inst in familyInstances)
                    {
                        // Выполняем действия с каждым элементом семейства
                        var mepModel = inst.MEPModel;
                        var selectedElement = new ElementSet();
                        selectedElement.Insert(inst);
                        // Получаем электросистемы, уже назначенные элементу семейства
                        var filteredElectricalSystems = mepModel.GetElectricalSystems().ToList();
                        // The radio button states are joined with dashes, so exactly one set
                        // button gives "1-0-0", "0-1-0" or "0-0-1"; any other combination matches
                        // no case and the instance is left unchanged.
                        switch (radioButtonPositionsStr)
                        {
                            // Заменяет существующие цепи выбранными
                            case "1-0-0":
                                // ToList never yields null, so this delete runs for every
                                // instance, even one with no circuits.
                                if (filteredElectricalSystems != null)
                                {
                                    // Функция удаляет все электрические цепи элемента семейства
                                    LibraryMethods.DeleteAllElectricalSystems(mepModel, selectedElement);
                                }

                                // Функция подключает выбранные цепи к элементу семейства
                                var electricalCollection = new List<ElectricalSystem>();
                                electricalCollection.AddRange(electricalSystems);
                                // A non-null result is the id of the host that lacked connectors;
                                // with three selected circuits and two free connectors, one id is
                                // recorded.
                                var connectorHostInfo = LibraryMethods.ConnectElectricalSystems(electricalCollection,
                                    inst);
                                // Если функция вернула id элемента, то при подключении произошла ошибка, 
                                // требуется сохранить info
                                if (connectorHostInfo != null)
                                {
                                    connectorError.Add(connectorHostInfo.IntegerValue);
                                }

                                // Функция заполняет параметры элемента семейства
                                LibraryMethods.SetValueParameters(parameterList, inst, mepModel);
                                break;
                            // Добавляет новые цепи к существующим
                            case "0-1-0":
                                // Existing circuits are detached first and reconnected below
                                // together with the selected ones, so the final set is the union.
                                if (filteredElectricalSystems != null)
                                {
                                    // Функция удаляет все электрические цепи элемента семейства
                                    LibraryMethods.DeleteAllElectricalSystems(mepModel, selectedElement);
                                }

                                // Добавляем выбранные цепи для подключения к элементу семейства
                                var electricalCollection2 = new List<ElectricalSystem>();
                                electricalCollection2.AddRange(electricalSystems);
                                // Если цепи у элемента были, то добавляем их к выбранным
                                if (filteredElectricalSystems != null)
                                {
                                    // The list was captured before deletion, so it still names the
                                    // circuits the instance had; a circuit that is both existing
                                    // and selected appears twice in the collection.
                                    electricalCollection2.AddRange(filteredElectricalSystems);
                                }

                                var connectorHostInfo2 = LibraryMethods.ConnectElectricalSystems(electricalCollection2,
                                    inst);
                                // Если функция вернула id элемента, то при подключении произошла ошибка, 
                                // требуется сохранить info
                                if (connectorHostInfo2 != null)
                                {
                                    connectorError.Add(connectorHostInfo2.IntegerValue);
                                }

                                // Функция заполняет параметры элемента семейства
                                LibraryMethods.SetValueParameters(parameterList, inst, mepModel);
                                break;
                            // Удаляет выбранные цепи у элемента семейства
                            case "0-0-1":
                                // Only the selected circuits are removed; the other circuits of
                                // the instance stay connected.
                                LibraryMethods.DeleteSelectedElectricalSystems(mepModel, selectedElement,
                                    electricalSystems);
                                // Функция заполняет параметры элемента семейства
                                LibraryMethods.SetValueParameters(parameterList, inst, mepModel);
                                break;
                        }
                    }

                    // Если были ошибки подключения выбранных групп, то выдаем окно с сообщением
                    if (connectorError.Any())
                    {
                        // The warning is shown before Commit, so the changes are still saved after
                        // the user closes it.
                        MessageUtils.ShowWarningClose(_pluginSettings.PluginName, "Выполнение завершено!",
                            $"Не хватает коннекторов для подключения групп в следующих участках: \n {string.Join("; ", connectorError)}");
                    }

                    t.Commit();
                }
            }
            catch (Exception exc)
            {
                // Any exception, including one from inside the using block, ends in this message;
                // the transaction is disposed without Commit, so its changes are rolled back.
                MessageUtils.ShowWarningClose(_pluginSettings.PluginName, exc.Message);
            }
        }
    }
}
