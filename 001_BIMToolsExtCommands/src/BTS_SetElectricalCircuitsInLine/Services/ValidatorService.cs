using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using System;
using System.Linq;
using Miratia.Common;
using BIMTools.ExtCommands.BTS_SetElectricalCircuitsInLine.Abstractions;
using BIMTools.ExtCommands.BTS_SetElectricalCircuitsInLine.Models;

namespace BIMTools.ExtCommands.BTS_SetElectricalCircuitsInLine.Services
{
    // Класс ValidatorService реализует интерфейс IValidatorService и предоставляет функциональность 
    // для проверки различных условий в контексте плагина BIMTools для Revit.
    internal class ValidatorService : IValidatorService
    {
        private readonly Document _doc;
        private readonly PluginSettings _pluginSettings;

        // Конструктор класса, принимающий документ Revit и настройки плагина.
        public ValidatorService(Document doc, PluginSettings pluginSettings)
        {
            _doc = doc;
            _pluginSettings = pluginSettings;
        }

        // Метод для проверки, является ли активный вид планом этажа, планом потолка или 3D видом.
        public bool CheckActiveView()
        {
            // Получите тип активного вида из текущего документа
            var activeViewType = _doc.ActiveView.ViewType;

            // Проверьте, является ли тип активного вида одним из перечисленных типов (план этажа, план потолка, 3D вид).
            bool isAvailableViewType = activeViewType == ViewType.FloorPlan
                                       || activeViewType == ViewType.CeilingPlan
                                       || activeViewType == ViewType.ThreeD;

            // Если тип активного вида не соответствует допустимым типам, отобразите предупреждение и верните false.
            if (isAvailableViewType) return true;
            // The user is told why, and false makes the caller stop.
            MessageUtils.ShowWarningClose(_pluginSettings.PluginName, "Выполнение прервано!",
                "Активный вид не позволяет выполнить команду, откройте план этажа или 3D вид.");
            return false;
        }

        // Метод для проверки наличия семейства
        public bool CheckFamilySymbol()
        {
            // Получаем список всех FamilySymbol в документе, которые соответствуют заданным именам семейств.
            var familySymbols = new FilteredElementCollector(_doc)
                .OfClass(typeof(Family))
                .Where(e => e.Name.Contains(_pluginSettings.TargetFamilies[0]) || e.Name.Contains(_pluginSettings.TargetFamilies[1]))
                .OfType<Family>()
                .SelectMany(f => f.GetFamilySymbolIds())
                .Select(_doc.GetElement)
                .OfType<FamilySymbol>()
                .ToList();
            // Если список пуст, то в файле отсутствует нужное семейство и нужно об этом сообщить
            if (familySymbols.Count != 0) return true;
            
            // Отобразите предупреждающее сообщение
            MessageUtils.ShowWarningClose(_pluginSettings.PluginName, "Выполнение прервано!",
                $"В файле отсутствует семейство {_pluginSettings.TargetFamilies[0]}.");
            return false;
        }

        // Метод проверяет одинаковые имена электрических систем
        public bool CheckElectricalSystems()
        {
            // An empty document stops the command, since there would be no circuits to pick.
            var electricalSystemsInDocument = new FilteredElementCollector(_doc)
                .OfClass(typeof(ElectricalSystem))
                .OfType<ElectricalSystem>()
                .ToList();
            if (electricalSystemsInDocument.Count == 0)
            {
                // Отобразите предупреждающее сообщение
                MessageUtils.ShowWarningClose(_pluginSettings.PluginName, "Выполнение прервано!",
                    $"В данном файле отсутствуют электрические цепи");
                return false;
            }

            // Группировка электрических систем по имени для проверки одинаковых имен
            var duplicateNames = electricalSystemsInDocument.GroupBy(es => es.Name);
            foreach (var duplicateGroup in duplicateNames)
            {
                // Проверяем, есть ли в группе более одной системы с одинаковым именем
                if (duplicateGroup.Count() <= 1) continue;
                // Отобразите предупреждающее сообщение, если обнаружены системы с одинаковым именем
                MessageUtils.ShowWarningClose(_pluginSettings.PluginName, "Выполнение прервано!",
                    $"В данном файле присутствуют электрические цепи с одинаковым наименованием: <{duplicateGroup.Key}>");
                // Only the first duplicate group found is reported.
                return false;
            }

            return true;
        }
    }
}
