using System.Linq;
using Miratia.Common;

namespace GLOBALS
{
    /// <summary>
    /// Names shared by the commands and handed to their scripts. Values that Miratia.Common's
    /// MainConstants holds are taken from it; some are worked out from the other lists and the
    /// callers (see the README); those that nothing in this source holds are left empty.
    /// </summary>
    public static class GlobalsClass
    {
        /// <summary>
        /// Caption of the messages and prefix of the audit view name: MainConstants.PlugInName ("Имя файла").
        /// </summary>
        public static string fileName => MainConstants.PlugInName;

        /// <summary>
        /// The ribbon tab the settings message sends the user to; the tab is named after the plug-in.
        /// </summary>
        public static string Program_name => MainConstants.PlugInName;

        public static string[] Family_names_avt => MainConstants.FamilyNamesAvt;
        public static string[] Family_names_reserve_avt => MainConstants.FamilyNamesReserve;
        public static string[] Family_names_calculated_tables => MainConstants.FamilyNamesCalculatedTables;
        public static string[] Family_names_NKU => MainConstants.FamilyNamesNKU;

        /// <summary>
        /// Every breaker family of the scheme (FamilyNamesEquipments).
        /// </summary>
        public static string[] Family_names_using_avtomats => MainConstants.FamilyNamesEquipments;

        /// <summary>
        /// The input and general-purpose devices: FamilyNamesEquipments less the breakers and the
        /// reserve breakers (BoxDraw hands this list over as input_avt_family_names).
        /// </summary>
        public static string[] Family_names_using_any_avtomats => MainConstants.FamilyNamesEquipments
            .Except(MainConstants.FamilyNamesAvt).Except(MainConstants.FamilyNamesReserve).ToArray();

        /// <summary>
        /// The families that are breakers only (not switched to a knife switch, RCCB or RCD).
        /// </summary>
        public static string[] Family_names_using_only_avtomats => MainConstants.FamilyNamesAvt
            .Concat(MainConstants.FamilyNamesReserve).ToArray();

        /// <summary>
        /// The cable detail family that CableService and CableInformation look for.
        /// </summary>
        public static string[] Family_names_auxiliary_cable => new[] { "CYNENIA_Кабель" };

        public static string[] Family_names_Control_board => new string[0];
        public static string[] Model_Family_names_Control_board => new string[0];
        public static string[] Family_names_phase_tables => new string[0];
        public static string[] Family_names_legend_tables => new string[0];
        public static string[] Family_names_Note_table_reduce_coeff => new string[0];
        public static string[] Family_names_using_specs => new string[0];

        /// <summary>
        /// The prefix of the scheme families in use; All_ adds the older GA_SHM_ set.
        /// </summary>
        public static string[] Family_names_Sheme_prefix => new[] { "CYNENIA_" };
        public static string[] All_Family_names_Sheme_prefix => new[] { "GA_SHM_", "CYNENIA_" };
        public static string[] GraphicalNotation_names_Sheme_prefix => new string[0];

        public static string Schedule_names_General_specification => "";
        public static string Schedule_names_views_prefix => "";

        /// <summary>
        /// The columns of the specification (form 1 of GOST 21.110) and the ADSK_ parameters that
        /// fill them, in the same order.
        /// </summary>
        public static string[] Schedule_Param_Column_names => new[]
        {
            "Позиция", "Наименование и техническая характеристика", "Тип, марка, обозначение документа, опросного листа",
            "Код продукции", "Поставщик", "Единица измерения", "Количество", "Масса 1 ед., кг", "Примечание"
        };
        public static string[] Param_Schedule_params_names => new[]
        {
            MainConstants.ParNameAdskPosition, MainConstants.ParNameAdskName, MainConstants.ParNameAdskTypeMark,
            MainConstants.ParNameAdskProductCode, MainConstants.ParNameAdskManufacturer, MainConstants.ParNameAdskUnits,
            "ADSK_Количество", MainConstants.ParNameAdskMassText, MainConstants.ParNameAdskNote
        };
    }
}
