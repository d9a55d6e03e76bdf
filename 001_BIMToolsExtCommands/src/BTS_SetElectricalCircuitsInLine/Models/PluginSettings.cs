using System.Collections.Generic;

namespace BIMTools.ExtCommands.BTS_SetElectricalCircuitsInLine.Models
{
    /// <summary>
    /// Настройки плагина.
    /// </summary>
    public class PluginSettings
    {
        /// <summary>
        /// Имя плагина.
        /// </summary>
        public string PluginName { get; set; }

        /// <summary>
        /// Семейства для обработки.
        /// </summary>
        public List<string> TargetFamilies { get; set; }

        /// <summary>
        /// GUID схемы для хранения положения переключателей.
        /// </summary>
        public string SchemaGuidForSetElectricalCircuitsInLineRadioButtonsPosition { get; set; }

        /// <summary>
        /// Имя схемы для хранения положения переключателей.
        /// </summary>
        public string SchemaNameForSetElectricalCircuitsInLineRadioButtonsPosition { get; set; }

        /// <summary>
        /// Имя поля для хранения положения переключателей.
        /// </summary>
        public string FieldNameForSetElectricalCircuitsInLineRadioButtonsPosition { get; set; }
    }
}
