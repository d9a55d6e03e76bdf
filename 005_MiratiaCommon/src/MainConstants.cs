/*
 * Keeps the plugin's fixed data in one static class: keys for named storage, lists of family
 * names, parameter names and GUIDs, category lists, message texts and a table of shared-parameter
 * definitions. It has no methods and no call order. Most members are const, so the compiler copies
 * their values into every assembly that uses them, and those assemblies must be rebuilt to see an
 * edited value. The string-array members are properties that build a new array on each read, so a
 * caller can change its copy without affecting anyone else. The category lists, SharedParameters
 * and the Guid fields are mutable static fields, created once before first use and shared by all
 * callers, so a change made through one reference is seen everywhere.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Miratia.Common
{
    /// <summary>
    ///     Хранилище констант.
    /// </summary>
    public static class MainConstants
    {
        /// <summary>
        /// The ExtStorage constants come in groups that share a middle part, such as
        /// CableManufacturerNames: a Filed text and a Guid text. The Guid values are strings, not
        /// System.Guid, so code that needs a Guid must parse them, and new Guid(string) throws
        /// FormatException on malformed text. Each value here is in the standard hyphenated
        /// 8-4-4-4-12 hex form, and all seven Guid strings differ from one another.
        /// </summary>
        public const string ExtStorageCableManufacturerNamesFiled = "ManufNames_ManufacturerSelect_listCable";
        public const string ExtStorageCableManufacturerNamesGuid = "fc725aed-20ed-4d44-984c-522c476e3abc";
        /// <summary>
        /// This group names its Guid constant before the topic, unlike the other groups, so a
        /// search for "ManufacturerDatabaseGuid" will not find it. Its Filed partner follows on the
        /// next line.
        /// </summary>
        public const string ExtStorageGuidManufacturerDatabase = "895e7aef-18fd-4e6c-b8f2-73af53f04aba";
        public const string ExtStorageManufacturerDatabaseFiled = "Cable_ListDB_ManufacturerSelect_list";
        /// <summary>
        /// "Filed" is how every field-name constant in this group is spelled, so searches and new
        /// additions should use that spelling to stay consistent.
        /// </summary>
        public const string ExtStorageParameterNamesFiled = "Param_Names_Storage_list";
        public const string ExtStorageParameterNamesGuid = "44bf8d44-4a4a-4fde-ada8-cd7d802648c4";
        public const string ExtStoragePrivibexSettingsFiled = "Privibex_settings_list";
        public const string ExtStoragePrivibexSettingsGuid = "c94ca2e5-771e-407d-9c09-f62feb4448b6";
        /// <summary>
        /// Only this group has a third member, the Schema text below. Its Guid is written in upper
        /// case. Guid parsing ignores case, so it parses to the same value as the lower-case form.
        /// Guid.ToString() returns lower case, though, so a plain string comparison against
        /// ToString() output would not match this text.
        /// </summary>
        public const string ExtStorageCyneniaSettingsFiled = "JSON";
        public const string ExtStorageCyneniaSettingsGuid = "E41BD446-4FB5-4C8E-8683-9B1E3BF08DC8";
        /// <summary>
        /// This is a separate constant from the field text "JSON" and the Guid. The three together
        /// make up the Cynenia settings group.
        /// </summary>
        public const string ExtStorageCyneniaSettingsSchema = "CYNENIA_Settings";
        public const string ExtStorageVoltageCrFiled = "Voltage_CR";
        public const string ExtStorageVoltageCrGuid = "c96a640d-7cf1-47dd-bd1d-1a938122227f";
        public const string ExtStorageVolumeCapacityNkuFiled = "VolumeCapacityNKU_FieldName";
        public const string ExtStorageVolumeCapacityNkuGuid = "be501520-4a57-4ad3-a4df-6f11afe6e007";

        /// <summary>
        /// These are outcome messages. Callers that use these constants get identical wording, and
        /// because the values are const, the text is fixed at compile time in each caller.
        /// </summary>
        public const string ExecutionAborted = "Выполнение прервано!";
        public const string ExecutionCompleted = "Выполнение завершено!";

        /// <summary>
        /// This converts Revit internal lengths, which are in feet, to millimetres, because 1 ft =
        /// 304.8 mm. For example, 2.5 ft × 304.8 = 762 mm. Dividing a millimetre value by it goes
        /// the other way: 762 / 304.8 = 2.5.
        /// </summary>
        public const double MillimeterMultiplier = 304.8;

        /// <summary>
        /// Holds the two 2D breaker families for each prefix, one ending in _ВРУ and one in _Щит.
        /// Because the property allocates a new array on every read, code in a loop should read it
        /// once into a local. Array.IndexOf and Contains match the family names exactly, including
        /// spaces and case.
        /// </summary>
        public static string[] FamilyNamesAvt => new[]
        {
            "GA_SHM_2D автоматический выключатель_ВРУ",
            "GA_SHM_2D автоматический выключатель_Щит",
            "CYNENIA_2D автоматический выключатель_ВРУ",
            "CYNENIA_2D автоматический выключатель_Щит"
        };

        /// <summary>
        /// Like the other family lists, this returns a new array on every access and pairs each
        /// GA_SHM_ name with its CYNENIA_ counterpart.
        /// </summary>
        public static string[] FamilyNamesCalculatedTables => new[]
        {
            "GA_SHM_Таблица_Расчетная для схемы",
            "GA_SHM_Таблица_Расчетная для щитов",
            "CYNENIA_Таблица_Расчетная для схемы",
            "CYNENIA_Таблица_Расчетная для щитов"
        };

        /// <summary>
        /// Families come in pairs, a GA_SHM_ name and a CYNENIA_ name with the same suffix.
        /// FamilyNamesAvt and FamilyNamesReserve are subsets of this list, so a family added there
        /// should also be added here.
        /// </summary>
        public static string[] FamilyNamesEquipments => new[]
        {
            "GA_SHM_2D автоматический выключатель_ВРУ",
            "GA_SHM_2D автоматический выключатель_Щит",
            "GA_SHM_Вводной автомат для щитов",
            "GA_SHM_Любой автомат для схем",
            "GA_SHM_Резервный автомат для ВРУ",
            "GA_SHM_Резервный автомат для щитов",
            "CYNENIA_2D автоматический выключатель_ВРУ",
            "CYNENIA_2D автоматический выключатель_Щит",
            "CYNENIA_Вводной автомат для щитов",
            "CYNENIA_Любой автомат для схем",
            "CYNENIA_Резервный автомат для ВРУ",
            "CYNENIA_Резервный автомат для щитов"
        };

        /// <summary>
        /// These four names are not in FamilyNamesEquipments. They follow the same rule of one
        /// GA_SHM_ and one CYNENIA_ family per suffix, and a new array is built on every read.
        /// </summary>
        public static string[] FamilyNamesNKU => new[]
        {
            "GA_SHM_Панель распределительная",
            "GA_SHM_Щит распределительный",
            "CYNENIA_Панель распределительная",
            "CYNENIA_Щит распределительный"
        };

        /// <summary>
        /// Every entry here also appears in FamilyNamesEquipments. Adding a reserve family here
        /// without adding it there would break that subset relation.
        /// </summary>
        public static string[] FamilyNamesReserve => new[]
        {
            "GA_SHM_Резервный автомат для ВРУ",
            "GA_SHM_Резервный автомат для щитов",
            "CYNENIA_Резервный автомат для ВРУ",
            "CYNENIA_Резервный автомат для щитов"
        };

        /// <summary>
        /// This array is built from the two constants at read time. It always holds
        /// ParNamePanelName first and ParNameBoxName second. A caller that takes the first of these
        /// names that it finds will therefore prefer the panel name.
        /// </summary>
        public static string[] ParamNKUName => new[]
        {
            ParNamePanelName,
            ParNameBoxName
        };

        /// <summary>
        /// Every ParName member from here down is a plain string except ParNameOffset, which is a
        /// BuiltInParameter. ParNameCyneniaInfoAboutLamps is a static field rather than a const.
        /// </summary>
        public const string ParNameAccessory = "Принадлежность щиту";
        /// <summary>
        /// For a lookup by name to find a parameter, the ADSK_ texts must match the parameter's
        /// name character for character, including the Cyrillic letters, spaces and underscores.
        /// </summary>
        public const string ParNameAdskBundle = "ADSK_Комплект";
        public const string ParNameAdskCoefficientPower = "ADSK_Коэффициент мощности";
        public const string ParNameAdskDimDepth = "ADSK_Размер_Глубина";
        public const string ParNameAdskDimHeight = "ADSK_Размер_Высота";
        /// <summary>
        /// The member name is spelled "Lengh", and searches must use that spelling. The text value
        /// itself is spelled normally.
        /// </summary>
        public const string ParNameAdskDimLengh = "ADSK_Размер_Длина";
        public const string ParNameAdskDimWallThickness = "ADSK_Размер_Толщина стенки";
        public const string ParNameAdskDimWidth = "ADSK_Размер_Ширина";
        public const string ParNameAdskElectricalPower = "ADSK_Номинальная мощность";
        public const string ParNameAdskFireResistanceLimit = "ADSK_Предел огнестойкости";
        public const string ParNameAdskGrouping = "ADSK_Группирование";
        /// <summary>
        /// The member name has a double "ff". The matching GUID field is spelled
        /// GuidAdskLoadClassification, so the two do not line up in a search.
        /// </summary>
        public const string ParNameAdskLoadClassiffication = "ADSK_Классификация нагрузок";
        public const string ParNameAdskManufacturer = "ADSK_Завод-изготовитель";

        /// <summary>
        /// These Guid fields are static but neither const nor readonly, so any code can reassign
        /// them, and every reader then sees the new value. Guid is a struct, so reading a field
        /// gives a copy. Four of them share a suffix with a ParNameAdsk constant: CoefficientPower,
        /// ElectricalPower, LoadClassification and NoOfPoles. That gives two ways to reach the same
        /// quantity, one by GUID and one by name.
        /// </summary>
        public static Guid GuidAdskCoefficientPower = new Guid("e3c1a4b0-78c8-49f5-b3c7-01869252c30e");
        /// <summary>
        /// Of the five Guid fields, only this one has no ParNameAdsk constant with the same suffix.
        /// </summary>
        public static Guid GuidAdskElectricalPotential = new Guid("be29221e-5b74-4a61-a253-4eb5f3b532d9");
        public static Guid GuidAdskElectricalPower = new Guid("b4d13aad-0763-4481-b015-63137342d077");
        public static Guid GuidAdskLoadClassification = new Guid("a3413727-1213-401f-8ff2-880522a42b91");
        public static Guid GuidAdskNoOfPoles = new Guid("d182b385-9e45-4e8b-b8da-725396848493");
        public const string ParNameAdskMassText = "ADSK_Масса_Текст";
        public const string ParNameAdskName = "ADSK_Наименование";
        public const string ParNameAdskNoOfPoles = "ADSK_Количество фаз";
        public const string ParNameAdskNote = "ADSK_Примечание";
        public const string ParNameAdskPosition = "ADSK_Позиция";
        public const string ParNameAdskProductCode = "ADSK_Код изделия";
        public const string ParNameAdskTypeMark = "ADSK_Марка";
        public const string ParNameAdskUnits = "ADSK_Единица измерения";
        /// <summary>
        /// This text differs from ParNameUpit, which has the same word without the "ADSK_" prefix.
        /// A lookup with one constant will not find a parameter named by the other.
        /// </summary>
        public const string ParNameAdskVoltage = "ADSK_Напряжение";
        public const string ParNameAvdt = "Дифф.автомат";
        /// <summary>
        /// ParamNKUName reads this constant. Changing it also changes the second entry of that
        /// array.
        /// </summary>
        public const string ParNameBoxName = "Имя щита";
        public const string ParNameBreakingCapacity = "Отключающая способность (кА)";
        public const string ParNameCableSection = "Сечение проводника";
        public const string ParNameCableSectionMoreThanNecessary = "Сечение больше необходимого";
        public const string ParNameCircuitNumber = "Номер цепи";
        /// <summary>
        /// "Cosf" is a different text from ParNameAdskCoefficientPower, so each constant finds only
        /// the parameter that has its own exact name.
        /// </summary>
        public const string ParNameCoefficientPower = "Cosf";
        public const string ParNameCountConnectorBlock = "Количество клеммных колодок";
        public const string ParNameCountDeviceOnDinRail = "Количество модулей на DIN-рейке";
        public const string ParNameCountDinRails = "Количество DIN-реек";
        public const string ParNameDegreeOfIpProtection = "Степень защиты IP";
        /// <summary>
        /// The Depth, Height and Width texts carry "(мм)" as part of the name, unlike the
        /// ADSK_Размер_ names. A length in Revit feet becomes millimetres by multiplying it by
        /// MillimeterMultiplier.
        /// </summary>
        public const string ParNameDepth = "Глубина (мм)";
        public const string ParNameElectricReceiverName = "Наименование электроприёмника";
        public const string ParNameHeight = "Высота (мм)";
        /// <summary>
        /// This forms a pair with ParNameWidthInnerOkk near the end of the list. Both are plain
        /// names without a unit suffix.
        /// </summary>
        public const string ParNameHeightInnerOkk = "Высота внутреннего короба";
        /// <summary>
        /// "Ip" is a separate name from ParNameDegreeOfIpProtection and from the "CYNENIA_Степень
        /// защиты IP" entry in SharedParameters, so all three refer to different parameters.
        /// </summary>
        public const string ParNameIp = "Ip";
        public const string ParNameKc = "Kc";
        public const string ParNameMaxNumberModules = "Максимальное количество модулей";
        /// <summary>
        /// The MEP_ texts are separate names from similar ones elsewhere: this one from
        /// ParNameCountConnectorBlock, the fire-resistance one from ParNameAdskFireResistanceLimit,
        /// and the wall-thickness one from ParNameAdskDimWallThickness. Only the prefix and wording
        /// tell them apart.
        /// </summary>
        public const string ParNameMepCountConnectorBlock = "MEP_Количество клеммных колодок";
        public const string ParNameMepFireResistanceLimit = "MEP_Предел огнестойкости";
        public const string ParNameMepOverallLength = "MEP_Габаритная длина";
        public const string ParNameMepWallThickness = "MEP_Толщина короба";
        public const string ParNameNominalValue = "Уставка аппарата";
        public const string ParNameNominalValueMoreIp = "Номинал защиты больше Ip";
        public const string ParNameNumberOfElectricConsumers = "Число электроприёмников";
        /// <summary>
        /// "Кол-во модулей" differs from ParNameCountDeviceOnDinRail, ParNameMaxNumberModules and
        /// the "CYNENIA_Количество модулей" entry in SharedParameters. Four distinct names exist
        /// for module counts.
        /// </summary>
        public const string ParNameNumberOfModules = "Кол-во модулей";
        /// <summary>
        /// This holds exactly the same text as ParNameElectricReceiverName, so a lookup with either
        /// constant finds the same parameter. Changing one without the other would split them.
        /// </summary>
        public const string ParNameOfElectricConsumerName = "Наименование электроприёмника";
        /// <summary>
        /// This is the only ParName member typed as BuiltInParameter. It is made by casting an
        /// integer, so it identifies a built-in parameter by id rather than by a display name as
        /// the string constants do.
        /// </summary>
        public const BuiltInParameter ParNameOffset = (BuiltInParameter)(-1001364);
        /// <summary>
        /// These form an X/Y pair that differ only in the axis letter at the end of the text.
        /// </summary>
        public const string ParNameOffsetUgoX = "УГО_Смещение по оси X";
        public const string ParNameOffsetUgoY = "УГО_Смещение по оси Y";
        public const string ParNameOrderNumber = "Порядковый номер";
        /// <summary>
        /// ParamNKUName reads this constant as its first entry, so renaming it changes that array
        /// as well.
        /// </summary>
        public const string ParNamePanelName = "Имя панели";
        public const string ParNamePp = "Pp";
        public const string ParNamePy = "Py";
        public const string ParNameRatedCurrent = "Номинальный ток";
        public const string ParNameSp = "Sp";
        /// <summary>
        /// The CYNENIA_ names match the NameParam values in SharedParameters where both exist. For
        /// example, ParNameCyneniaLoadName equals the first entry's NameParam. Change both together.
        /// </summary>
        public const string ParNameCyneniaCableLength = "CYNENIA_Длина проводника";
        /// <summary>
        /// This constant and the other cable constants below have no matching entry in
        /// SharedParameters, so their definitions are not described in that table.
        /// </summary>
        public const string ParNameCyneniaCableMark = "CYNENIA_Марка проводника";

        /// <summary>
        /// The break after the equals sign only keeps the line short. The value is a single
        /// literal.
        /// </summary>
        public const string ParNameCyneniaCableNumberAndCrossSectionOfConductors =
            "CYNENIA_Количество жил и сечение проводника";

        /// <summary>
        /// This text, ParNameCyneniaKnkCircuitNumber and ParNameCircuitNumber are three different
        /// names for a circuit number, told apart only by their prefixes.
        /// </summary>
        public const string ParNameCyneniaCircuitNumber = "CYNENIA_Номер цепи";
        public const string ParNameCyneniaCleanFloorElevation = "CYNENIA_Отметка от чистого пола";
        public const string ParNameCyneniaElevation = "CYNENIA_Отметка от нуля";
        public const string ParNameCyneniaGroupName = "CYNENIA_Имя сборки (группы)";
        public const string ParNameCyneniaIdRevitLink = "CYNENIA_Id связанного файла Revit";
        public const string ParNameCyneniaIdSource = "CYNENIA_Id исходного элемента";
        /// <summary>
        /// Unlike its neighbours, this is a mutable static field, not a const. Any code can
        /// reassign it, and it cannot be used where a constant expression is required, such as a
        /// switch case label or an attribute argument.
        /// </summary>
        public static string ParNameCyneniaInfoAboutLamps = "CYNENIA_Сведения о светильниках";
        public const string ParNameCyneniaJournal = "CYNENIA_Отчёт о копировании";
        public const string ParNameCyneniaKnkCableTrayOccupancy = "CYNENIA_КНК_Заполняемость лотка (%)";
        public const string ParNameCyneniaKnkCircuitNumber = "CYNENIA_КНК_Номер цепи";
        /// <summary>
        /// The units in brackets, such as "(л/м)", "(кг/м)" and "(%)", are part of the name text
        /// and must be included in any exact match.
        /// </summary>
        public const string ParNameCyneniaKnkVolumeOfCombustibleMass = "CYNENIA_КНК_Объём горючей массы (л/м)";
        public const string ParNameCyneniaKnkWeightSectionMass = "CYNENIA_КНК_Масса участка (кг/м)";
        public const string ParNameCyneniaLayoutMethod = "CYNENIA_Способ прокладки";
        public const string ParNameCyneniaLevelName = "CYNENIA_Имя уровня";
        /// <summary>
        /// This text must stay equal to the NameParam of the "CYNENIA_Имя нагрузки" entry in
        /// SharedParameters.
        /// </summary>
        public const string ParNameCyneniaLoadName = "CYNENIA_Имя нагрузки";
        public const string ParNameCyneniaNameRevitLink = "CYNENIA_Имя связанного файла Revit";
        public const string ParNameCyneniaNumberOfTheOutgoingCircuit = "CYNENIA_Номер отходящей цепи";
        public const string ParNameCyneniaNumberOfTheSupplyCircuit = "CYNENIA_Номер питающей цепи";
        /// <summary>
        /// This name is separate from ParNameCyneniaNumberOfTheSupplyCircuit. The suffix in
        /// brackets makes it a distinct parameter name.
        /// </summary>
        public const string ParNameCyneniaNumberOfTheSupplyCircuitGrouped = "CYNENIA_Номер питающей цепи (сгруппированный)";
        public const string ParNameCyneniaQuantity = "CYNENIA_Количество";
        public const string ParNameCyneniaRelativeElevation = "CYNENIA_Отметка от уровня";
        public const string ParNameCyneniaSorting = "CYNENIA_Сортировка";
        /// <summary>
        /// Must stay equal to the NameParam of the "CYNENIA_Площадь" entry in SharedParameters, which
        /// also binds to spaces.
        /// </summary>
        public const string ParNameCyneniaSpaceArea = "CYNENIA_Площадь";
        /// <summary>
        /// The space name and number have no entry in SharedParameters. The opposite case also
        /// exists: the "CYNENIA_Объём" entry there has no ParName constant here.
        /// </summary>
        public const string ParNameCyneniaSpaceName = "CYNENIA_Имя пространства";
        public const string ParNameCyneniaSpaceNumber = "CYNENIA_Номер пространства";
        public const string ParNameCyneniaTaskTransfer = "CYNENIA_Транслировать в качестве задания";
        /// <summary>
        /// The text is "Напряжение" without a prefix, which is distinct from ParNameAdskVoltage.
        /// </summary>
        public const string ParNameUpit = "Напряжение";
        public const string ParNameWidth = "Ширина (мм)";
        public const string ParNameWidthInnerOkk = "Ширина внутреннего короба";

        /// <summary>
        ///     Имя файла.
        /// </summary>
        public const string PlugInName = "Miratia";

        /// <summary>
        /// These are three scope texts for processing. If a caller compares a chosen label with
        /// them, the match must be exact, so a change to any text here changes what that comparison
        /// accepts.
        /// </summary>
        public const string ProcessElementsInDocument = "Обработать все элементы в модели";
        public const string ProcessElementsOnView = "Обработать все элементы на текущем виде";
        public const string ProcessSelectedElements = "Обработать только выбранные элементы";

        /// <summary>
        ///     Округление для сравнений в настройках miratia.
        /// </summary>
        public const string RoundValueForPrivibexSettings = "Round_value_ts";

        /// <summary>
        ///     Категории для определения всех форм.
        /// </summary>
        public static List<BuiltInCategory> AllCategories = new List<BuiltInCategory>
        {
            BuiltInCategory.OST_GenericModel, // -2000151
            BuiltInCategory.OST_MechanicalEquipment, //-2001140
            BuiltInCategory.OST_DuctCurves, //-2008000
            BuiltInCategory.OST_DuctFitting, //-2008010
            BuiltInCategory.OST_CableTray, //-2008130
            BuiltInCategory.OST_Conduit, // -2008132
            BuiltInCategory.OST_CableTrayFitting, // -2008126
            BuiltInCategory.OST_ConduitFitting, // -2008128
            BuiltInCategory.OST_DataDevices, // -2008083
            BuiltInCategory.OST_SecurityDevices, // -2008079
            BuiltInCategory.OST_FireAlarmDevices, // -2008085
            BuiltInCategory.OST_SpecialityEquipment, //-2001350
            BuiltInCategory.OST_TelephoneDevices, // -2008075
            BuiltInCategory.OST_NurseCallDevices, // -2008077
            BuiltInCategory.OST_CommunicationDevices, // -2008081
            BuiltInCategory.OST_LightingFixtures, //-2001120
            BuiltInCategory.OST_LightingDevices, // -2008087
            BuiltInCategory.OST_ElectricalFixtures, //-2001060
            BuiltInCategory.OST_ElectricalEquipment, //-2001040
            BuiltInCategory.OST_PipeAccessory, //-2008055
            BuiltInCategory.OST_FlexPipeCurves, //-2008050
            BuiltInCategory.OST_PlumbingFixtures, //-2001160
            BuiltInCategory.OST_PipeFitting, // -2008049
            BuiltInCategory.OST_Sprinklers //-2008099
        };

        /// <summary>
        ///     Категории для определения форм системы mep.
        /// </summary>
        public static List<BuiltInCategory> AllMepCategories = new List<BuiltInCategory>
        {
            BuiltInCategory.OST_DuctCurves, //-2008000
            BuiltInCategory.OST_LightingFixtures, //-2001120
            BuiltInCategory.OST_DataDevices, // -2008083
            BuiltInCategory.OST_CableTray, //-2008130
            BuiltInCategory.OST_Conduit, //-2008132
            BuiltInCategory.OST_GenericModel, // -2000151
            BuiltInCategory.OST_MechanicalEquipment, //-2001140
            BuiltInCategory.OST_LightingDevices, // -2008087
            BuiltInCategory.OST_SecurityDevices, // -2008079
            BuiltInCategory.OST_FireAlarmDevices, // -2008085
            BuiltInCategory.OST_DuctFitting, // -2008010
            BuiltInCategory.OST_CableTrayFitting, // -2008126
            BuiltInCategory.OST_ConduitFitting, // -2008128
            BuiltInCategory.OST_SpecialityEquipment, //-2001350
            BuiltInCategory.OST_TelephoneDevices, // -2008075
            BuiltInCategory.OST_NurseCallDevices, // -2008077
            BuiltInCategory.OST_CommunicationDevices, // -2008081
            BuiltInCategory.OST_ElectricalFixtures, //-2001060
            BuiltInCategory.OST_ElectricalEquipment //-2001040
        };

        /// <summary>
        ///     Категории для определения форм семейств ТСЛ.
        /// </summary>
        public static List<BuiltInCategory> GaCategories = new List<BuiltInCategory>
        {
            BuiltInCategory.OST_GenericAnnotation, // -2000150
            BuiltInCategory.OST_ConduitTags, // -2008133
            BuiltInCategory.OST_CableTrayTags, // -2008131
            BuiltInCategory.OST_CableTrayFittingTags, // -2008127
            BuiltInCategory.OST_DuctTags, // -2008003
            (BuiltInCategory)(-2005003),
            (BuiltInCategory)(-2005004),
            (BuiltInCategory)(-2005013),
            BuiltInCategory.OST_LightingDeviceTags, // -2008088
            (BuiltInCategory)(-2005008),
            (BuiltInCategory)(-2000485),
            (BuiltInCategory)(-2006080),
            BuiltInCategory.OST_RoomTags, // -2000480
            (BuiltInCategory)(-2000280),
            (BuiltInCategory)(-2006020),
            (BuiltInCategory)(-2000400),
            (BuiltInCategory)(-2006040),
            (BuiltInCategory)(-2000515),
            (BuiltInCategory)(-2005028),
            BuiltInCategory.OST_CommunicationDeviceTags, // -2008082
            (BuiltInCategory)(-2008047),
            (BuiltInCategory)(-2000268),
            (BuiltInCategory)(-2008153),
            BuiltInCategory.OST_DataDeviceTags, // -2008084
            (BuiltInCategory)(-2008004),
            (BuiltInCategory)(-2008048),
            BuiltInCategory.OST_DuctTerminalTags, // -2008014
            BuiltInCategory.OST_DuctAccessoryTags // -2008017
        };

        /// <summary>
        /// The data and location texts form a two-by-two set: data changed or unchanged, with or
        /// without a moved location. Each ...ChangedLocation text begins with its data-only
        /// sibling. For example, TextChangedDataChangedLocation starts with "Изменились данные.",
        /// so a StartsWith test on TextChangedData also matches the longer text.
        /// </summary>
        public const string TextChangedData = "Изменились данные.";
        public const string TextChangedDataChangedLocation = "Изменились данные. Изменилось местоположение элемента.";
        public const string TextCreateFamily = "Установлено новое семейство.";
        public const string TextDeletedElement = "Исходный элемент в связанной модели удалён";
        public const string TextUnchangedData = "Данные без изменений.";
        public const string TextUnchangedDataChangedLocation = "Данные без изменений. Изменилось местоположение элемента.";

        /// <summary>
        /// Holds 19 definitions. In every one, NameGroup is "PRIVIBEX", ParameterType22 is
        /// SpecTypeId.String.Text and VariesAcrossGroups is true. They differ in Guid, name,
        /// description, bound categories and BuiltInParameterGroup. Most bind to the same five
        /// electrical-device categories. "Количество клавиш" binds only to lighting fixtures,
        /// "Защитный контакт" only to electrical fixtures, "Количество модулей" to three
        /// categories, and "Площадь" and "Объём" to electrical fixtures and MEP spaces. This is a
        /// shared mutable list, so adding or removing an item affects every reader.
        /// </summary>
        public static List<SharedParameterData> SharedParameters = new List<SharedParameterData>
        {
            new SharedParameterData
            {
                // Revit identifies a shared parameter by its GUID, so giving an entry a new Guid
                // makes it a different parameter even if NameParam stays the same. The 19 Guid
                // values here are all distinct.
                NameGroup = "PRIVIBEX",
                Guid = new Guid("4ad57358-fb0f-464d-babd-6650c1b75c89"),
                NameParam = "CYNENIA_Имя нагрузки",
                Description = "Имя нагрузки электрической цепи",
                ParameterType22 = SpecTypeId.String.Text,
                ListBuiltInCategory = new List<BuiltInCategory>
                {
                    BuiltInCategory.OST_LightingFixtures,
                    BuiltInCategory.OST_DataDevices,
                    BuiltInCategory.OST_LightingDevices,
                    BuiltInCategory.OST_ElectricalFixtures,
                    BuiltInCategory.OST_ElectricalEquipment
                },
                BuiltInParameterGroup = (BuiltInParameterGroup)(-5000125),
                VariesAcrossGroups = true
            },
            new SharedParameterData
            {
                NameGroup = "PRIVIBEX",
                Guid = new Guid("5b0d6747-b9a7-4f5a-b708-f32a4c6a883f"),
                NameParam = "CYNENIA_Номер питающей цепи",
                Description = "Номер питающей цепи",
                ParameterType22 = SpecTypeId.String.Text,
                ListBuiltInCategory = new List<BuiltInCategory>
                {
                    BuiltInCategory.OST_LightingFixtures,
                    BuiltInCategory.OST_DataDevices,
                    BuiltInCategory.OST_LightingDevices,
                    BuiltInCategory.OST_ElectricalFixtures,
                    BuiltInCategory.OST_ElectricalEquipment
                },
                BuiltInParameterGroup = (BuiltInParameterGroup)(-5000161),
                VariesAcrossGroups = true
            },
            new SharedParameterData
            {
                NameGroup = "PRIVIBEX",
                Guid = new Guid("6c74de7a-939f-4eb2-95e3-af7da65061de"),
                NameParam = "CYNENIA_Номер отходящей цепи",
                Description = "Номер отходящей цепи",
                ParameterType22 = SpecTypeId.String.Text,
                ListBuiltInCategory = new List<BuiltInCategory>
                {
                    BuiltInCategory.OST_LightingFixtures,
                    BuiltInCategory.OST_DataDevices,
                    BuiltInCategory.OST_LightingDevices,
                    BuiltInCategory.OST_ElectricalFixtures,
                    BuiltInCategory.OST_ElectricalEquipment
                },
                BuiltInParameterGroup = (BuiltInParameterGroup)(-5000161),
                VariesAcrossGroups = true
            },
            new SharedParameterData
            {
                NameGroup = "PRIVIBEX",
                Guid = new Guid("e8363201-2003-4cb5-b8df-3602445513c7"),
                NameParam = "CYNENIA_Высота",
                Description = "Габаритный размер (высота элемента)",
                ParameterType22 = SpecTypeId.String.Text,
                ListBuiltInCategory = new List<BuiltInCategory>
                {
                    BuiltInCategory.OST_LightingFixtures,
                    BuiltInCategory.OST_DataDevices,
                    BuiltInCategory.OST_LightingDevices,
                    BuiltInCategory.OST_ElectricalFixtures,
                    BuiltInCategory.OST_ElectricalEquipment
                },
                BuiltInParameterGroup = (BuiltInParameterGroup)(-5000101),
                VariesAcrossGroups = true
            },
            new SharedParameterData
            {
                NameGroup = "PRIVIBEX",
                Guid = new Guid("59500414-09fa-464f-838b-a0c6fa2edd34"),
                NameParam = "CYNENIA_Количество клавиш",
                Description = "Количество клавиш",
                ParameterType22 = SpecTypeId.String.Text,
                ListBuiltInCategory = new List<BuiltInCategory>
                {
                    BuiltInCategory.OST_LightingFixtures
                },
                BuiltInParameterGroup = (BuiltInParameterGroup)(-5000175),
                VariesAcrossGroups = true
            },
            new SharedParameterData
            {
                NameGroup = "PRIVIBEX",
                Guid = new Guid("09e18330-a652-4d30-a39a-dfddee108386"),
                NameParam = "CYNENIA_Комплект",
                Description = "Комплект",
                ParameterType22 = SpecTypeId.String.Text,
                ListBuiltInCategory = new List<BuiltInCategory>
                {
                    BuiltInCategory.OST_LightingFixtures,
                    BuiltInCategory.OST_DataDevices,
                    BuiltInCategory.OST_LightingDevices,
                    BuiltInCategory.OST_ElectricalFixtures,
                    BuiltInCategory.OST_ElectricalEquipment
                },
                BuiltInParameterGroup = (BuiltInParameterGroup)(-5000175),
                VariesAcrossGroups = true
            },
            new SharedParameterData
            {
                NameGroup = "PRIVIBEX",
                Guid = new Guid("9f66ab33-6944-42cf-b018-df1773ddc15a"),
                NameParam = "CYNENIA_Защитный контакт",
                Description = "Защитный контакт",
                ParameterType22 = SpecTypeId.String.Text,
                ListBuiltInCategory = new List<BuiltInCategory>
                {
                    BuiltInCategory.OST_ElectricalFixtures
                },
                BuiltInParameterGroup = (BuiltInParameterGroup)(-5000175),
                VariesAcrossGroups = true
            },
            new SharedParameterData
            {
                NameGroup = "PRIVIBEX",
                Guid = new Guid("9082a434-aa23-4d0a-8b20-3f453ef896fa"),
                NameParam = "CYNENIA_Количество модулей",
                Description = "Количество модулей",
                ParameterType22 = SpecTypeId.String.Text,
                ListBuiltInCategory = new List<BuiltInCategory>
                {
                    BuiltInCategory.OST_LightingFixtures,
                    BuiltInCategory.OST_DataDevices,
                    BuiltInCategory.OST_ElectricalFixtures
                },
                BuiltInParameterGroup = (BuiltInParameterGroup)(-5000175),
                VariesAcrossGroups = true
            },
            new SharedParameterData
            {
                NameGroup = "PRIVIBEX",
                Guid = new Guid("640f9a5a-c9a5-429a-b225-e348570965c1"),
                NameParam = "CYNENIA_Тип исполнения",
                Description = "Тип исполнения",
                ParameterType22 = SpecTypeId.String.Text,
                ListBuiltInCategory = new List<BuiltInCategory>
                {
                    BuiltInCategory.OST_LightingFixtures,
                    BuiltInCategory.OST_DataDevices,
                    BuiltInCategory.OST_LightingDevices,
                    BuiltInCategory.OST_ElectricalFixtures,
                    BuiltInCategory.OST_ElectricalEquipment
                },
                BuiltInParameterGroup = (BuiltInParameterGroup)(-5000175),
                VariesAcrossGroups = true
            },
            new SharedParameterData
            {
                NameGroup = "PRIVIBEX",
                Guid = new Guid("d1d041b5-c2db-476c-be5b-4e61f8c2056b"),
                NameParam = "CYNENIA_Тип установки",
                Description = "Тип установки",
                ParameterType22 = SpecTypeId.String.Text,
                ListBuiltInCategory = new List<BuiltInCategory>
                {
                    BuiltInCategory.OST_LightingFixtures,
                    BuiltInCategory.OST_DataDevices,
                    BuiltInCategory.OST_LightingDevices,
                    BuiltInCategory.OST_ElectricalFixtures,
                    BuiltInCategory.OST_ElectricalEquipment
                },
                BuiltInParameterGroup = (BuiltInParameterGroup)(-5000175),
                VariesAcrossGroups = true
            },
            new SharedParameterData
            {
                NameGroup = "PRIVIBEX",
                Guid = new Guid("6b36246b-d53a-40a6-8c58-b360e16d824c"),
                NameParam = "CYNENIA_Класс пожароопасности",
                Description = "Класс пожароопасности",
                ParameterType22 = SpecTypeId.String.Text,
                ListBuiltInCategory = new List<BuiltInCategory>
                {
                    BuiltInCategory.OST_LightingFixtures,
                    BuiltInCategory.OST_DataDevices,
                    BuiltInCategory.OST_LightingDevices,
                    BuiltInCategory.OST_ElectricalFixtures,
                    BuiltInCategory.OST_ElectricalEquipment
                },
                BuiltInParameterGroup = (BuiltInParameterGroup)(-5000175),
                VariesAcrossGroups = true
            },
            new SharedParameterData
            {
                NameGroup = "PRIVIBEX",
                Guid = new Guid("5f04fd70-d259-4493-9e29-a2b26e5747fe"),
                NameParam = "CYNENIA_Класс защиты",
                Description = "Класс защиты",
                ParameterType22 = SpecTypeId.String.Text,
                ListBuiltInCategory = new List<BuiltInCategory>
                {
                    BuiltInCategory.OST_LightingFixtures,
                    BuiltInCategory.OST_DataDevices,
                    BuiltInCategory.OST_LightingDevices,
                    BuiltInCategory.OST_ElectricalFixtures,
                    BuiltInCategory.OST_ElectricalEquipment
                },
                BuiltInParameterGroup = (BuiltInParameterGroup)(-5000175),
                VariesAcrossGroups = true
            },
            new SharedParameterData
            {
                NameGroup = "PRIVIBEX",
                Guid = new Guid("88463283-603d-4b91-9ad1-cb0beac13fc5"),
                NameParam = "CYNENIA_Геометрия изделия",
                Description = "Геометрия изделия",
                ParameterType22 = SpecTypeId.String.Text,
                ListBuiltInCategory = new List<BuiltInCategory>
                {
                    BuiltInCategory.OST_LightingFixtures,
                    BuiltInCategory.OST_DataDevices,
                    BuiltInCategory.OST_LightingDevices,
                    BuiltInCategory.OST_ElectricalFixtures,
                    BuiltInCategory.OST_ElectricalEquipment
                },
                BuiltInParameterGroup = (BuiltInParameterGroup)(-5000175),
                VariesAcrossGroups = true
            },
            new SharedParameterData
            {
                NameGroup = "PRIVIBEX",
                Guid = new Guid("486d4777-5ff1-4e13-b10d-913e90075c05"),
                NameParam = "CYNENIA_Количество ламп",
                Description = "Количество ламп",
                ParameterType22 = SpecTypeId.String.Text,
                ListBuiltInCategory = new List<BuiltInCategory>
                {
                    BuiltInCategory.OST_LightingFixtures,
                    BuiltInCategory.OST_DataDevices,
                    BuiltInCategory.OST_LightingDevices,
                    BuiltInCategory.OST_ElectricalFixtures,
                    BuiltInCategory.OST_ElectricalEquipment
                },
                BuiltInParameterGroup = (BuiltInParameterGroup)(-5000175),
                VariesAcrossGroups = true
            },
            new SharedParameterData
            {
                NameGroup = "PRIVIBEX",
                Guid = new Guid("85e38f87-e1e2-4fa5-904c-da13bb26a303"),
                NameParam = "CYNENIA_Источник света",
                Description = "Источник света",
                ParameterType22 = SpecTypeId.String.Text,
                ListBuiltInCategory = new List<BuiltInCategory>
                {
                    BuiltInCategory.OST_LightingFixtures,
                    BuiltInCategory.OST_DataDevices,
                    BuiltInCategory.OST_LightingDevices,
                    BuiltInCategory.OST_ElectricalFixtures,
                    BuiltInCategory.OST_ElectricalEquipment
                },
                BuiltInParameterGroup = (BuiltInParameterGroup)(-5000175),
                VariesAcrossGroups = true
            },
            new SharedParameterData
            {
                NameGroup = "PRIVIBEX",
                Guid = new Guid("ac1d9acf-be07-4231-a552-bfd91253bf1b"),
                NameParam = "CYNENIA_Степень защиты IP",
                Description = "Степень защиты IP",
                ParameterType22 = SpecTypeId.String.Text,
                ListBuiltInCategory = new List<BuiltInCategory>
                {
                    BuiltInCategory.OST_LightingFixtures,
                    BuiltInCategory.OST_DataDevices,
                    BuiltInCategory.OST_LightingDevices,
                    BuiltInCategory.OST_ElectricalFixtures,
                    BuiltInCategory.OST_ElectricalEquipment
                },
                BuiltInParameterGroup = (BuiltInParameterGroup)(-5000175),
                VariesAcrossGroups = true
            },
            new SharedParameterData
            {
                NameGroup = "PRIVIBEX",
                Guid = new Guid("e5945a42-1cad-47a3-83c6-12f1e097e8dd"),
                NameParam = "CYNENIA_Количество полюсов",
                Description = "Количество полюсов",
                ParameterType22 = SpecTypeId.String.Text,
                ListBuiltInCategory = new List<BuiltInCategory>
                {
                    BuiltInCategory.OST_LightingFixtures,
                    BuiltInCategory.OST_DataDevices,
                    BuiltInCategory.OST_LightingDevices,
                    BuiltInCategory.OST_ElectricalFixtures,
                    BuiltInCategory.OST_ElectricalEquipment
                },
                BuiltInParameterGroup = (BuiltInParameterGroup)(-5000175),
                VariesAcrossGroups = true
            },
            new SharedParameterData
            {
                NameGroup = "PRIVIBEX",
                Guid = new Guid("f1dbded8-6cc5-4e46-aac5-8762db642e0a"),
                NameParam = "CYNENIA_Площадь",
                Description = "Площадь",
                ParameterType22 = SpecTypeId.String.Text,
                ListBuiltInCategory = new List<BuiltInCategory>
                {
                    BuiltInCategory.OST_ElectricalFixtures,
                    BuiltInCategory.OST_MEPSpaces
                },
                BuiltInParameterGroup = (BuiltInParameterGroup)(-5000175),
                VariesAcrossGroups = true
            },
            new SharedParameterData
            {
                NameGroup = "PRIVIBEX",
                Guid = new Guid("a579c9ee-fe4c-4f2c-b75f-b3950167aa34"),
                NameParam = "CYNENIA_Объём",
                Description = "Объём",
                ParameterType22 = SpecTypeId.String.Text,
                ListBuiltInCategory = new List<BuiltInCategory>
                {
                    BuiltInCategory.OST_ElectricalFixtures,
                    BuiltInCategory.OST_MEPSpaces
                },
                BuiltInParameterGroup = (BuiltInParameterGroup)(-5000175),
                VariesAcrossGroups = true
            }
        };
    }
}
