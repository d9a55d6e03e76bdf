using System.Linq;
using Autodesk.Revit.DB;
using BIMTools.ExtCommands.BTS_SetElectricalCircuitsInLine.Abstractions;
using BIMTools.ExtCommands.BTS_SetElectricalCircuitsInLine.Models;

namespace BIMTools.ExtCommands.BTS_SetElectricalCircuitsInLine.Services
{
    // Класс FamilySymbolService реализует интерфейс IFamilySymbolService и предоставляет функциональность для работы с семействами Revit.
    internal class FamilySymbolService : IFamilySymbolService
    {
        // Приватные поля для хранения документа Revit и настроек плагина.
        private Document _doc;
        private readonly PluginSettings _pluginSettings;

        // Конструктор класса, который принимает документ Revit и настройки плагина.
        public FamilySymbolService(Document doc, PluginSettings pluginSettings)
        {
            // Only the first two entries of TargetFamilies are read anywhere in these services, so
            // the list must hold at least two names or the lookups throw.
            _doc = doc;
            _pluginSettings = pluginSettings;
        }
        
        // Публичный метод интерфейса для получения семейства.
        public FamilySymbol GetFamilySymbol()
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
            // Возвращаем первый найденный FamilySymbol.
            return familySymbols.First();
        }
    }
}
