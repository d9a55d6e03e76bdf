/*
 * Holds the user's choices for this command: CheckBoxesPosition is a list of option flags and
 * ParameterPairNames is a list of two-name pairs. DefaultSettings is a fixed JSON text with nine
 * flags and six pairs, the last two pairs null.
 */
using System.Collections.Generic;

namespace BIMTools.ExtCommands.BTS_GetTask.Settings
{
    public class GetTaskSettings
    {
        public List<bool> CheckBoxesPosition { get; set; }
        public List<List<string>> ParameterPairNames { get; set; }
        
        public string DefaultSettings { get; } =
            "{\"CheckBoxesPosition\":[true,true,true,true,false,false,false,false,false],\"ParameterPairNames\":[[\"ADSK_Номинальная мощность\",\"ADSK_Номинальная мощность\"],[\"ADSK_Коэффициент мощности\",\"ADSK_Коэффициент мощности\"],[\"ADSK_Количество фаз\",\"ADSK_Количество фаз\"],[\"CYNENIA_Имя нагрузки\",\"CYNENIA_Имя нагрузки\"],[null,null],[null,null]]}";
    }
}
