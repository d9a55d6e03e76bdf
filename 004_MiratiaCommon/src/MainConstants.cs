/*
 * Holds the fixed names, texts, identifiers and category lists that the add-in's commands share.
 * These include Russian message strings, parameter names matched by text, storage GUIDs with their
 * field names, family-name lists, Revit category lists and a table of shared-parameter
 * definitions. Nothing here runs logic. Every member is only read by other code, so these values
 * are the contract between that code and the Revit models it works on. Const members are fixed at
 * compile time, the array-valued properties build a fresh array on each read, and the List, Guid
 * and plain string fields are single static instances shared by every reader.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Miratia.Common
{
    /// <summary>
    /// Const members are copied into each calling assembly when it is compiled, so editing one here
    /// takes effect in another project only after that project is rebuilt. The static fields and
    /// properties, by contrast, are read from this class at run time.
    /// </summary>
    public static class MainConstants
    {
        /// <summary>
        /// User-facing completion messages in Russian: the first says execution was aborted and the
        /// second that it finished.
        /// </summary>
        public const string ExecutionAborted = "Выполнение прервано!";
        public const string ExecutionCompleted = "Выполнение завершено!";
        /// <summary>
        /// Storage constants come in pairs that share a prefix: a ...Guid string and a ...Filed
        /// field name, spelled as they stand. The field name must match the name the data was saved
        /// under character for character, or the saved value is not found.
        /// </summary>
        public const string ExtStorageCableManufacturerNamesFiled = "ManufNames_ManufacturerSelect_listCable";
        /// <summary>
        /// GUIDs are kept as strings, so each must be turned into a Guid before use. A malformed
        /// edit fails only at that conversion, at run time, and not at compile time.
        /// </summary>
        public const string ExtStorageCableManufacturerNamesGuid = "fc725aed-20ed-4d44-984c-522c476e3abc";
        /// <summary>
        /// Pairs with ExtStorageManufacturerDatabaseFiled, the constant after it. Unlike its
        /// neighbours, this name puts Guid before the subject, so a search for names ending in Guid
        /// will miss it.
        /// </summary>
        public const string ExtStorageGuidManufacturerDatabase = "895e7aef-18fd-4e6c-b8f2-73af53f04aba";
        public const string ExtStorageManufacturerDatabaseFiled = "Cable_ListDB_ManufacturerSelect_list";
        public const string ExtStorageParameterNamesFiled = "Param_Names_Storage_list";
        public const string ExtStorageParameterNamesGuid = "44bf8d44-4a4a-4fde-ada8-cd7d802648c4";
        public const string ExtStoragePrivibexSettingsFiled = "Privibex_settings_list";
        public const string ExtStoragePrivibexSettingsGuid = "c94ca2e5-771e-407d-9c09-f62feb4448b6";
        /// <summary>
        /// The field name here is the literal word "JSON", unlike the descriptive field names of
        /// the other pairs.
        /// </summary>
        public const string ExtStorageCyneniaSettingsFiled = "JSON";
        /// <summary>
        /// Unlike the other GUID strings, this one is upper case. Guid parsing ignores case, so it
        /// yields the same value as the lower-case spelling, but a plain string comparison against
        /// a lower-case GUID would not match.
        /// </summary>
        public const string ExtStorageCyneniaSettingsGuid = "E41BD446-4FB5-4C8E-8683-9B1E3BF08DC8";
        /// <summary>
        /// Schema name that goes with ExtStorageCyneniaSettingsGuid. The GUID identifies the
        /// schema; this name is a label for it.
        /// </summary>
        public const string ExtStorageCyneniaSettingsSchema = "CYNENIA_Settings";
        /// <summary>
        /// The voltage and NKU-volume pairs follow the same GUID-plus-field pattern. Both texts
        /// must stay as written for values saved under them to be read back.
        /// </summary>
        public const string ExtStorageVoltageCrFiled = "Voltage_CR";
        public const string ExtStorageVoltageCrGuid = "c96a640d-7cf1-47dd-bd1d-1a938122227f";
        public const string ExtStorageVolumeCapacityNkuFiled = "VolumeCapacityNKU_FieldName";
        public const string ExtStorageVolumeCapacityNkuGuid = "be501520-4a57-4ad3-a4df-6f11afe6e007";


        /// <summary>
        /// Revit keeps lengths internally in feet, and a foot is exactly 304.8 mm. Multiplying an
        /// internal length by this gives millimetres, and dividing converts back: 2.5 ft × 304.8 =
        /// 762 mm, and 600 mm ÷ 304.8 ≈ 1.9685 ft. Areas and volumes need the square or cube of
        /// this factor, not the factor itself.
        /// </summary>
        public const double MillimeterMultiplier = 304.8;

        /// <summary>
        /// Where these names are used to find a parameter by name, each must equal that parameter's
        /// name exactly. That includes spaces, case, brackets, unit suffixes such as "(мм)" and the
        /// letter ё; a one-character difference means the parameter is not found.
        /// </summary>
        public const string ParNameAccessory = "Принадлежность щиту";
        /// <summary>
        /// Several ADSK_ parameters named here also have a GUID among the Guid fields near the end.
        /// A lookup by GUID keeps working when the displayed name differs, while a lookup by this
        /// text does not.
        /// </summary>
        public const string ParNameAdskBundle = "ADSK_Комплект";
        /// <summary>
        /// ParNameAdskCoefficientPower and ParNameCoefficientPower ("Cosf") name two different
        /// parameters, so reading one never reads the other.
        /// </summary>
        public const string ParNameAdskCoefficientPower = "ADSK_Коэффициент мощности";
        public const string ParNameAdskDimDepth = "ADSK_Размер_Глубина";
        public const string ParNameAdskDimHeight = "ADSK_Размер_Высота";
        public const string ParNameAdskDimLengh = "ADSK_Размер_Длина";
        public const string ParNameAdskDimWallThickness = "ADSK_Размер_Толщина стенки";
        public const string ParNameAdskDimWidth = "ADSK_Размер_Ширина";
        public const string ParNameAdskElectricalPower = "ADSK_Номинальная мощность";
        public const string ParNameAdskFireResistanceLimit = "ADSK_Предел огнестойкости";
        public const string ParNameAdskGrouping = "ADSK_Группирование";
        public const string ParNameAdskLoadClassiffication = "ADSK_Классификация нагрузок";
        public const string ParNameAdskManufacturer = "ADSK_Завод-изготовитель";
        public const string ParNameAdskMassText = "ADSK_Масса_Текст";
        public const string ParNameAdskName = "ADSK_Наименование";
        public const string ParNameAdskNoOfPoles = "ADSK_Количество фаз";
        public const string ParNameAdskNote = "ADSK_Примечание";
        public const string ParNameAdskPosition = "ADSK_Позиция";
        public const string ParNameAdskProductCode = "ADSK_Код изделия";
        public const string ParNameAdskTypeMark = "ADSK_Марка";
        public const string ParNameAdskUnits = "ADSK_Единица измерения";
        public const string ParNameAdskVoltage = "ADSK_Напряжение";
        public const string ParNameAvdt = "Дифф.автомат";
        public const string ParNameBoxName = "Имя щита";
        public const string ParNameBreakingCapacity = "Отключающая способность (кА)";
        public const string ParNameCableSection = "Сечение проводника";
        public const string ParNameCableSectionMoreThanNecessary = "Сечение больше необходимого";
        public const string ParNameCircuitNumber = "Номер цепи";
        public const string ParNameCoefficientPower = "Cosf";
        public const string ParNameCountConnectorBlock = "Количество клеммных колодок";
        public const string ParNameCountDeviceOnDinRail = "Количество модулей на DIN-рейке";
        public const string ParNameCountDinRails = "Количество DIN-реек";
        public const string ParNameDegreeOfIpProtection = "Степень защиты IP";
        /// <summary>
        /// The depth, height and width names carry "(мм)" as part of their text. The suffix belongs
        /// to the name and must be kept wherever the name is used.
        /// </summary>
        public const string ParNameDepth = "Глубина (мм)";
        /// <summary>
        /// ParNameElectricReceiverName and ParNameOfElectricConsumerName hold the same text, so
        /// both refer to one parameter. Changing one without the other makes them refer to
        /// different parameters.
        /// </summary>
        public const string ParNameElectricReceiverName = "Наименование электроприёмника";
        public const string ParNameHeight = "Высота (мм)";
        public const string ParNameHeightInnerOkk = "Высота внутреннего короба";
        public const string ParNameIp = "Ip";
        public const string ParNameKc = "Kc";
        public const string ParNameMaxNumberModules = "Максимальное количество модулей";
        public const string ParNameMepCountConnectorBlock = "MEP_Количество клеммных колодок";
        public const string ParNameMepFireResistanceLimit = "MEP_Предел огнестойкости";
        public const string ParNameMepOverallLength = "MEP_Габаритная длина";
        public const string ParNameMepWallThickness = "MEP_Толщина короба";
        public const string ParNameNominalValue = "Уставка аппарата";
        public const string ParNameNominalValueMoreIp = "Номинал защиты больше Ip";
        public const string ParNameNumberOfElectricConsumers = "Число электроприёмников";
        public const string ParNameNumberOfModules = "Кол-во модулей";
        public const string ParNameOfElectricConsumerName = "Наименование электроприёмника";
        /// <summary>
        /// Unlike the string names around it, this is a built-in parameter id rather than display
        /// text. It must be used where a BuiltInParameter is expected, and it does not depend on
        /// the name shown in the interface.
        /// </summary>
        public const BuiltInParameter ParNameOffset = BuiltInParameter.STRUCTURAL_ELEVATION_AT_BOTTOM;
        public const string ParNameOffsetUgoX = "УГО_Смещение по оси X";
        public const string ParNameOffsetUgoY = "УГО_Смещение по оси Y";
        public const string ParNameOrderNumber = "Порядковый номер";
        public const string ParNamePanelName = "Имя панели";
        public const string ParNamePp = "Pp";
        public const string ParNamePy = "Py";
        public const string ParNameRatedCurrent = "Номинальный ток";
        public const string ParNameSp = "Sp";
        /// <summary>
        /// The "CYNENIA_" names line up with the shared parameters the add-in creates.
        /// ParNameCyneniaLoadName and the supply and outgoing circuit names are the NameParam
        /// values in SharedParameters below.
        /// </summary>
        public const string ParNameCyneniaCableLength = "CYNENIA_Длина проводника";
        /// <summary>
        /// Apart from the load, supply-circuit and outgoing-circuit names and the area text, none
        /// of these CYNENIA_ names appears in SharedParameters, so that table does not create them.
        /// </summary>
        public const string ParNameCyneniaCableMark = "CYNENIA_Марка проводника";
        public const string ParNameCyneniaCableNumberAndCrossSectionOfConductors = "CYNENIA_Количество жил и сечение проводника";
        public const string ParNameCyneniaCircuitNumber = "CYNENIA_Номер цепи";
        public const string ParNameCyneniaCleanFloorElevation = "CYNENIA_Отметка от чистого пола";
        public const string ParNameCyneniaElevation = "CYNENIA_Отметка от нуля";
        public const string ParNameCyneniaGroupName = "CYNENIA_Имя сборки (группы)";
        public const string ParNameCyneniaIdRevitLink = "CYNENIA_Id связанного файла Revit";
        public const string ParNameCyneniaIdSource = "CYNENIA_Id исходного элемента";
        public const string ParNameCyneniaJournal = "CYNENIA_Отчёт о копировании";
        /// <summary>
        /// The КНК names include "(%)", "(л/м)" and "(кг/м)" as part of the name text; dropping a
        /// suffix gives a different name.
        /// </summary>
        public const string ParNameCyneniaKnkCableTrayOccupancy = "CYNENIA_КНК_Заполняемость лотка (%)";
        public const string ParNameCyneniaKnkCircuitNumber = "CYNENIA_КНК_Номер цепи";
        public const string ParNameCyneniaKnkVolumeOfCombustibleMass = "CYNENIA_КНК_Объём горючей массы (л/м)";
        public const string ParNameCyneniaKnkWeightSectionMass = "CYNENIA_КНК_Масса участка (кг/м)";
        public const string ParNameCyneniaLayoutMethod = "CYNENIA_Способ прокладки";
        public const string ParNameCyneniaLevelName = "CYNENIA_Имя уровня";
        public const string ParNameCyneniaLoadName = "CYNENIA_Имя нагрузки";
        public const string ParNameCyneniaNameRevitLink = "CYNENIA_Имя связанного файла Revit";
        /// <summary>
        /// SharedParameters refers to these constants rather than copying their text. Renaming one
        /// therefore also changes the name under which that parameter is defined there.
        /// </summary>
        public const string ParNameCyneniaNumberOfTheOutgoingCircuit = "CYNENIA_Номер отходящей цепи";
        public const string ParNameCyneniaNumberOfTheSupplyCircuit = "CYNENIA_Номер питающей цепи";
        /// <summary>
        /// The grouped supply-circuit name differs from ParNameCyneniaNumberOfTheSupplyCircuit only
        /// by its bracketed suffix, so the two are separate parameters. A starts-with text match on
        /// the shorter name would also find this one.
        /// </summary>
        public const string ParNameCyneniaNumberOfTheSupplyCircuitGrouped = "CYNENIA_Номер питающей цепи (сгруппированный)";
        public const string ParNameCyneniaQuantity = "CYNENIA_Количество";
        public const string ParNameCyneniaRelativeElevation = "CYNENIA_Отметка от уровня";
        public const string ParNameCyneniaSorting = "CYNENIA_Сортировка";
        /// <summary>
        /// Same text as the "CYNENIA_Площадь" entry in SharedParameters. If you change one, change
        /// the other, or the created parameter and the lookup name will no longer match.
        /// </summary>
        public const string ParNameCyneniaSpaceArea = "CYNENIA_Площадь";
        public const string ParNameCyneniaSpaceName = "CYNENIA_Имя пространства";
        public const string ParNameCyneniaSpaceNumber = "CYNENIA_Номер пространства";
        public const string ParNameCyneniaTaskTransfer = "CYNENIA_Транслировать в качестве задания";
        public const string ParNameUpit = "Напряжение";
        public const string ParNameWidth = "Ширина (мм)";
        public const string ParNameWidthInnerOkk = "Ширина внутреннего короба";
        public const string PlugInName = "Miratia";
        /// <summary>
        /// The three Process... strings describe the scopes an operation can run on: every element
        /// in the model, every element on the current view, or only the selected elements. If code
        /// tells the choices apart by comparing texts, the wording must stay identical to what is
        /// displayed.
        /// </summary>
        public const string ProcessElementsInDocument = "Обработать все элементы в модели";
        public const string ProcessElementsOnView = "Обработать все элементы на текущем виде";
        public const string ProcessSelectedElements = "Обработать только выбранные элементы";
        /// <summary>
        /// Key for the rounding value inside the Privibex settings. Changing it means previously saved
        /// settings will not supply that value.
        /// </summary>
        public const string RoundValueForPrivibexSettings = "Round_value_ts";
        /// <summary>
        /// The two ...ChangedLocation texts are written out in full rather than built from
        /// TextChangedData and TextUnchangedData. Editing a short text therefore does not update
        /// its long form.
        /// </summary>
        public const string TextChangedData = "Изменились данные.";
        public const string TextChangedDataChangedLocation = "Изменились данные. Изменилось местоположение элемента.";
        public const string TextCreateFamily = "Установлено новое семейство.";
        /// <summary>
        /// Unlike the neighbouring texts, this one reports that the source element in the linked
        /// model was deleted, not a change in data or location.
        /// </summary>
        public const string TextDeletedElement = "Исходный элемент в связанной модели удалён";
        public const string TextUnchangedData = "Данные без изменений.";
        public const string TextUnchangedDataChangedLocation = "Данные без изменений. Изменилось местоположение элемента.";

        /// <summary>
        /// Each family-name property builds a new array on every read. A caller may sort or change
        /// the result without affecting later readers, at the cost of one allocation per read. Each
        /// list holds the same names under both the GA_SHM_ and CYNENIA_ prefixes, so a family
        /// named with either prefix matches.
        /// </summary>
        public static string[] FamilyNamesAvt =>
            new[]
            {
                "GA_SHM_2D автоматический выключатель_ВРУ", "GA_SHM_2D автоматический выключатель_Щит",
                "CYNENIA_2D автоматический выключатель_ВРУ", "CYNENIA_2D автоматический выключатель_Щит"
            };

        /// <summary>
        /// Two table families, one for schemes ("для схемы") and one for panels ("для щитов"), each
        /// under both prefixes.
        /// </summary>
        public static string[] FamilyNamesCalculatedTables =>
            new[]
            {
                "GA_SHM_Таблица_Расчетная для схемы", "GA_SHM_Таблица_Расчетная для щитов",
                "CYNENIA_Таблица_Расчетная для схемы", "CYNENIA_Таблица_Расчетная для щитов"
            };

        /// <summary>
        /// FamilyNamesEquipments contains every name in FamilyNamesAvt and FamilyNamesReserve, plus
        /// the "Вводной" and "Любой" breaker families. The lists are separate literals, so a family
        /// added to Avt or Reserve must also be added here to appear in this list.
        /// </summary>
        public static string[] FamilyNamesEquipments =>
            new[]
            {
                "GA_SHM_2D автоматический выключатель_ВРУ", "GA_SHM_2D автоматический выключатель_Щит",
                "GA_SHM_Вводной автомат для щитов", "GA_SHM_Любой автомат для схем", "GA_SHM_Резервный автомат для ВРУ",
                "GA_SHM_Резервный автомат для щитов",
                "CYNENIA_2D автоматический выключатель_ВРУ", "CYNENIA_2D автоматический выключатель_Щит",
                "CYNENIA_Вводной автомат для щитов", "CYNENIA_Любой автомат для схем", "CYNENIA_Резервный автомат для ВРУ",
                "CYNENIA_Резервный автомат для щитов"
            };

        /// <summary>
        /// Two distribution families, "Панель распределительная" and "Щит распределительный", each
        /// under both prefixes.
        /// </summary>
        public static string[] FamilyNamesNKU =>
            new[] {"GA_SHM_Панель распределительная", "GA_SHM_Щит распределительный", "CYNENIA_Панель распределительная", 
                "CYNENIA_Щит распределительный"};

        /// <summary>
        /// Reserve breaker families for ВРУ and for boards; all four also appear in
        /// FamilyNamesEquipments.
        /// </summary>
        public static string[] FamilyNamesReserve =>
            new[]
            {
                "GA_SHM_Резервный автомат для ВРУ", "GA_SHM_Резервный автомат для щитов",
                "CYNENIA_Резервный автомат для ВРУ", "CYNENIA_Резервный автомат для щитов"
            };

        /// <summary>
        /// Built from ParNamePanelName and ParNameBoxName on each read, so it always matches those
        /// constants. The panel name comes first, so code that takes the first name found would
        /// prefer it.
        /// </summary>
        public static string[] ParamNKUName => new[] { ParNamePanelName, ParNameBoxName };

        /// <summary>
        /// AllCategories holds 24 model categories: all 19 of AllMepCategories plus five piping
        /// ones (pipe accessories, flexible pipes, plumbing fixtures, pipe fittings and
        /// sprinklers). Both lists are public static List instances, so an Add or Remove anywhere
        /// changes them for every later reader.
        /// </summary>
        public static List<BuiltInCategory> AllCategories = new List<BuiltInCategory>
        {
            BuiltInCategory.OST_GenericModel,
            BuiltInCategory.OST_MechanicalEquipment,
            BuiltInCategory.OST_DuctCurves,
            BuiltInCategory.OST_DuctFitting,
            BuiltInCategory.OST_CableTray,
            BuiltInCategory.OST_Conduit,
            BuiltInCategory.OST_CableTrayFitting,
            BuiltInCategory.OST_ConduitFitting,
            BuiltInCategory.OST_DataDevices,
            BuiltInCategory.OST_SecurityDevices,
            BuiltInCategory.OST_FireAlarmDevices,
            BuiltInCategory.OST_SpecialityEquipment,
            BuiltInCategory.OST_TelephoneDevices,
            BuiltInCategory.OST_NurseCallDevices,
            BuiltInCategory.OST_CommunicationDevices,
            BuiltInCategory.OST_LightingFixtures,
            BuiltInCategory.OST_LightingDevices,
            BuiltInCategory.OST_ElectricalFixtures,
            BuiltInCategory.OST_ElectricalEquipment,
            BuiltInCategory.OST_PipeAccessory,
            BuiltInCategory.OST_FlexPipeCurves,
            BuiltInCategory.OST_PlumbingFixtures,
            BuiltInCategory.OST_PipeFitting,
            BuiltInCategory.OST_Sprinklers
        };

        /// <summary>
        /// This list has no piping category. A category added here is not added to AllCategories,
        /// which as written contains every entry of this list.
        /// </summary>
        public static List<BuiltInCategory> AllMepCategories = new List<BuiltInCategory>
        {
            BuiltInCategory.OST_DuctCurves,
            BuiltInCategory.OST_LightingFixtures,
            BuiltInCategory.OST_DataDevices,
            BuiltInCategory.OST_CableTray,
            BuiltInCategory.OST_Conduit,
            BuiltInCategory.OST_GenericModel,
            BuiltInCategory.OST_MechanicalEquipment,
            BuiltInCategory.OST_LightingDevices,
            BuiltInCategory.OST_SecurityDevices,
            BuiltInCategory.OST_FireAlarmDevices,
            BuiltInCategory.OST_DuctFitting,
            BuiltInCategory.OST_CableTrayFitting,
            BuiltInCategory.OST_ConduitFitting,
            BuiltInCategory.OST_SpecialityEquipment,
            BuiltInCategory.OST_TelephoneDevices,
            BuiltInCategory.OST_NurseCallDevices,
            BuiltInCategory.OST_CommunicationDevices,
            BuiltInCategory.OST_ElectricalFixtures,
            BuiltInCategory.OST_ElectricalEquipment
        };

        /// <summary>
        /// GaCategories holds annotation, tag and title-block categories rather than model
        /// categories. Some entries are casts of negative integers instead of enum names. C#
        /// accepts any int in such a cast, so a mistyped number still compiles and simply refers to
        /// a different category, or to none.
        /// </summary>
        public static List<BuiltInCategory> GaCategories = new List<BuiltInCategory>
        {
            BuiltInCategory.OST_GenericAnnotation,
            BuiltInCategory.OST_ConduitTags,
            BuiltInCategory.OST_CableTrayTags,
            BuiltInCategory.OST_CableTrayFittingTags,
            BuiltInCategory.OST_DuctTags,
            BuiltInCategory.OST_ElectricalEquipmentTags,
            BuiltInCategory.OST_ElectricalFixtureTags,
            BuiltInCategory.OST_MechanicalEquipmentTags,
            BuiltInCategory.OST_LightingDeviceTags,
            (BuiltInCategory)(-2005008),
            (BuiltInCategory)(-2000485),
            (BuiltInCategory)(-2006080),
            BuiltInCategory.OST_RoomTags,
            BuiltInCategory.OST_TitleBlocks,
            (BuiltInCategory)(-2006020),
            (BuiltInCategory)(-2000400),
            (BuiltInCategory)(-2006040),
            (BuiltInCategory)(-2000515),
            (BuiltInCategory)(-2005028),
            BuiltInCategory.OST_CommunicationDeviceTags,
            BuiltInCategory.OST_PipeTags,
            (BuiltInCategory)(-2000268),
            (BuiltInCategory)(-2008153),
            BuiltInCategory.OST_DataDeviceTags,
            (BuiltInCategory)(-2008004),
            (BuiltInCategory)(-2008048),
            (BuiltInCategory)(-2008014),
            (BuiltInCategory)(-2008017)
        };

        /// <summary>
        /// These Guid values, and the Guid values inside SharedParameters, are parsed when the
        /// class is first initialised. One malformed string among them throws during type
        /// initialisation and makes every static field and property of MainConstants unusable.
        /// Const members still work, because they are compiled into the callers.
        /// </summary>
        public static Guid GuidAdskCoefficientPower = new Guid("e3c1a4b0-78c8-49f5-b3c7-01869252c30e");
        public static Guid GuidAdskElectricalPotential = new Guid("be29221e-5b74-4a61-a253-4eb5f3b532d9");
        public static Guid GuidAdskElectricalPower = new Guid("b4d13aad-0763-4481-b015-63137342d077");
        public static Guid GuidAdskLoadClassification = new Guid("a3413727-1213-401f-8ff2-880522a42b91");
        public static Guid GuidAdskNoOfPoles = new Guid("d182b385-9e45-4e8b-b8da-725396848493");

        /// <summary>
        /// Declared as a static field rather than a const, unlike the other names, so its value is
        /// read at run time and can be reassigned. No SharedParameters entry uses it.
        /// </summary>
        public static string ParNameCyneniaInfoAboutLamps = "CYNENIA_Сведения о светильниках";

        /// <summary>
        /// Each SharedParameterData describes one shared parameter. All 19 entries use group
        /// "PRIVIBEX", type ParameterType.Text and VariesAcrossGroups = true; they differ in GUID,
        /// name, description, target categories and parameter group. In Revit a shared parameter's
        /// identity is its GUID, so changing a GUID here defines a new parameter rather than
        /// renaming the old one. Because every entry is Text, values such as areas, volumes and
        /// counts are held as text, not as numbers.
        /// </summary>
        public static List<SharedParameterData> SharedParameters = new List<SharedParameterData>
        {
            new SharedParameterData
            {
                // The first three entries take their names from ParNameCynenia constants; the rest
                // use literal strings. The load name sits under PG_ELECTRICAL_CIRCUITING, the two
                // circuit numbers under PG_GENERAL, "CYNENIA_Высота" under PG_GEOMETRY and all
                // others under PG_DATA. Most entries target the same five lighting, data and
                // electrical categories. The exceptions are "Количество клавиш" (lighting fixtures
                // only), "Защитный контакт" (electrical fixtures only), "Количество модулей"
                // (three categories), and "Площадь" and "Объём" (electrical fixtures and MEP
                // spaces).
                NameGroup = "PRIVIBEX",
                Guid = new Guid("4ad57358-fb0f-464d-babd-6650c1b75c89"),
                NameParam = ParNameCyneniaLoadName,
                Description = "Имя нагрузки электрической цепи",
                ParameterType19 = ParameterType.Text,
                ListBuiltInCategory = new List<BuiltInCategory>
                {
                    BuiltInCategory.OST_LightingFixtures,
                    BuiltInCategory.OST_DataDevices,
                    BuiltInCategory.OST_LightingDevices,
                    BuiltInCategory.OST_ElectricalFixtures,
                    BuiltInCategory.OST_ElectricalEquipment
                },
                BuiltInParameterGroup = BuiltInParameterGroup.PG_ELECTRICAL_CIRCUITING,
                VariesAcrossGroups = true
            },
            new SharedParameterData
            {
                NameGroup = "PRIVIBEX",
                Guid = new Guid("5b0d6747-b9a7-4f5a-b708-f32a4c6a883f"),
                NameParam = ParNameCyneniaNumberOfTheSupplyCircuit,
                Description = "Номер питающей цепи",
                ParameterType19 = ParameterType.Text,
                ListBuiltInCategory = new List<BuiltInCategory>
                {
                    BuiltInCategory.OST_LightingFixtures,
                    BuiltInCategory.OST_DataDevices,
                    BuiltInCategory.OST_LightingDevices,
                    BuiltInCategory.OST_ElectricalFixtures,
                    BuiltInCategory.OST_ElectricalEquipment
                },
                BuiltInParameterGroup = BuiltInParameterGroup.PG_GENERAL,
                VariesAcrossGroups = true
            },
            new SharedParameterData
            {
                NameGroup = "PRIVIBEX",
                Guid = new Guid("6c74de7a-939f-4eb2-95e3-af7da65061de"),
                NameParam = ParNameCyneniaNumberOfTheOutgoingCircuit,
                Description = "Номер отходящей цепи",
                ParameterType19 = ParameterType.Text,
                ListBuiltInCategory = new List<BuiltInCategory>
                {
                    BuiltInCategory.OST_LightingFixtures,
                    BuiltInCategory.OST_DataDevices,
                    BuiltInCategory.OST_LightingDevices,
                    BuiltInCategory.OST_ElectricalFixtures,
                    BuiltInCategory.OST_ElectricalEquipment
                },
                BuiltInParameterGroup = BuiltInParameterGroup.PG_GENERAL,
                VariesAcrossGroups = true
            },
            new SharedParameterData
            {
                NameGroup = "PRIVIBEX",
                Guid = new Guid("e8363201-2003-4cb5-b8df-3602445513c7"),
                NameParam = "CYNENIA_Высота",
                Description = "Габаритный размер (высота элемента)",
                ParameterType19 = ParameterType.Text,
                ListBuiltInCategory = new List<BuiltInCategory>
                {
                    BuiltInCategory.OST_LightingFixtures,
                    BuiltInCategory.OST_DataDevices,
                    BuiltInCategory.OST_LightingDevices,
                    BuiltInCategory.OST_ElectricalFixtures,
                    BuiltInCategory.OST_ElectricalEquipment
                },
                BuiltInParameterGroup = BuiltInParameterGroup.PG_GEOMETRY,
                VariesAcrossGroups = true
            },
            new SharedParameterData
            {
                NameGroup = "PRIVIBEX",
                Guid = new Guid("59500414-09fa-464f-838b-a0c6fa2edd34"),
                NameParam = "CYNENIA_Количество клавиш",
                Description = "Количество клавиш",
                ParameterType19 = ParameterType.Text,
                ListBuiltInCategory = new List<BuiltInCategory>
                {
                    BuiltInCategory.OST_LightingFixtures
                },
                BuiltInParameterGroup = BuiltInParameterGroup.PG_DATA,
                VariesAcrossGroups = true
            },
            new SharedParameterData
            {
                NameGroup = "PRIVIBEX",
                Guid = new Guid("09e18330-a652-4d30-a39a-dfddee108386"),
                NameParam = "CYNENIA_Комплект",
                Description = "Комплект",
                ParameterType19 = ParameterType.Text,
                ListBuiltInCategory = new List<BuiltInCategory>
                {
                    BuiltInCategory.OST_LightingFixtures,
                    BuiltInCategory.OST_DataDevices,
                    BuiltInCategory.OST_LightingDevices,
                    BuiltInCategory.OST_ElectricalFixtures,
                    BuiltInCategory.OST_ElectricalEquipment
                },
                BuiltInParameterGroup = BuiltInParameterGroup.PG_DATA,
                VariesAcrossGroups = true
            },
            new SharedParameterData
            {
                NameGroup = "PRIVIBEX",
                Guid = new Guid("9f66ab33-6944-42cf-b018-df1773ddc15a"),
                NameParam = "CYNENIA_Защитный контакт",
                Description = "Защитный контакт",
                ParameterType19 = ParameterType.Text,
                ListBuiltInCategory = new List<BuiltInCategory>
                {
                    BuiltInCategory.OST_ElectricalFixtures
                },
                BuiltInParameterGroup = BuiltInParameterGroup.PG_DATA,
                VariesAcrossGroups = true
            },
            new SharedParameterData
            {
                NameGroup = "PRIVIBEX",
                Guid = new Guid("9082a434-aa23-4d0a-8b20-3f453ef896fa"),
                NameParam = "CYNENIA_Количество модулей",
                Description = "Количество модулей",
                ParameterType19 = ParameterType.Text,
                ListBuiltInCategory = new List<BuiltInCategory>
                {
                    BuiltInCategory.OST_LightingFixtures,
                    BuiltInCategory.OST_DataDevices,
                    BuiltInCategory.OST_ElectricalFixtures
                },
                BuiltInParameterGroup = BuiltInParameterGroup.PG_DATA,
                VariesAcrossGroups = true
            },
            new SharedParameterData
            {
                NameGroup = "PRIVIBEX",
                Guid = new Guid("640f9a5a-c9a5-429a-b225-e348570965c1"),
                NameParam = "CYNENIA_Тип исполнения",
                Description = "Тип исполнения",
                ParameterType19 = ParameterType.Text,
                ListBuiltInCategory = new List<BuiltInCategory>
                {
                    BuiltInCategory.OST_LightingFixtures,
                    BuiltInCategory.OST_DataDevices,
                    BuiltInCategory.OST_LightingDevices,
                    BuiltInCategory.OST_ElectricalFixtures,
                    BuiltInCategory.OST_ElectricalEquipment
                },
                BuiltInParameterGroup = BuiltInParameterGroup.PG_DATA,
                VariesAcrossGroups = true
            },
            new SharedParameterData
            {
                NameGroup = "PRIVIBEX",
                Guid = new Guid("d1d041b5-c2db-476c-be5b-4e61f8c2056b"),
                NameParam = "CYNENIA_Тип установки",
                Description = "Тип установки",
                ParameterType19 = ParameterType.Text,
                ListBuiltInCategory = new List<BuiltInCategory>
                {
                    BuiltInCategory.OST_LightingFixtures,
                    BuiltInCategory.OST_DataDevices,
                    BuiltInCategory.OST_LightingDevices,
                    BuiltInCategory.OST_ElectricalFixtures,
                    BuiltInCategory.OST_ElectricalEquipment
                },
                BuiltInParameterGroup = BuiltInParameterGroup.PG_DATA,
                VariesAcrossGroups = true
            },
            new SharedParameterData
            {
                NameGroup = "PRIVIBEX",
                Guid = new Guid("6b36246b-d53a-40a6-8c58-b360e16d824c"),
                NameParam = "CYNENIA_Класс пожароопасности",
                Description = "Класс пожароопасности",
                ParameterType19 = ParameterType.Text,
                ListBuiltInCategory = new List<BuiltInCategory>
                {
                    BuiltInCategory.OST_LightingFixtures,
                    BuiltInCategory.OST_DataDevices,
                    BuiltInCategory.OST_LightingDevices,
                    BuiltInCategory.OST_ElectricalFixtures,
                    BuiltInCategory.OST_ElectricalEquipment
                },
                BuiltInParameterGroup = BuiltInParameterGroup.PG_DATA,
                VariesAcrossGroups = true
            },
            new SharedParameterData
            {
                NameGroup = "PRIVIBEX",
                Guid = new Guid("5f04fd70-d259-4493-9e29-a2b26e5747fe"),
                NameParam = "CYNENIA_Класс защиты",
                Description = "Класс защиты",
                ParameterType19 = ParameterType.Text,
                ListBuiltInCategory = new List<BuiltInCategory>
                {
                    BuiltInCategory.OST_LightingFixtures,
                    BuiltInCategory.OST_DataDevices,
                    BuiltInCategory.OST_LightingDevices,
                    BuiltInCategory.OST_ElectricalFixtures,
                    BuiltInCategory.OST_ElectricalEquipment
                },
                BuiltInParameterGroup = BuiltInParameterGroup.PG_DATA,
                VariesAcrossGroups = true
            },
            new SharedParameterData
            {
                NameGroup = "PRIVIBEX",
                Guid = new Guid("88463283-603d-4b91-9ad1-cb0beac13fc5"),
                NameParam = "CYNENIA_Геометрия изделия",
                Description = "Геометрия изделия",
                ParameterType19 = ParameterType.Text,
                ListBuiltInCategory = new List<BuiltInCategory>
                {
                    BuiltInCategory.OST_LightingFixtures,
                    BuiltInCategory.OST_DataDevices,
                    BuiltInCategory.OST_LightingDevices,
                    BuiltInCategory.OST_ElectricalFixtures,
                    BuiltInCategory.OST_ElectricalEquipment
                },
                BuiltInParameterGroup = BuiltInParameterGroup.PG_DATA,
                VariesAcrossGroups = true
            },
            new SharedParameterData
            {
                NameGroup = "PRIVIBEX",
                Guid = new Guid("486d4777-5ff1-4e13-b10d-913e90075c05"),
                NameParam = "CYNENIA_Количество ламп",
                Description = "Количество ламп",
                ParameterType19 = ParameterType.Text,
                ListBuiltInCategory = new List<BuiltInCategory>
                {
                    BuiltInCategory.OST_LightingFixtures,
                    BuiltInCategory.OST_DataDevices,
                    BuiltInCategory.OST_LightingDevices,
                    BuiltInCategory.OST_ElectricalFixtures,
                    BuiltInCategory.OST_ElectricalEquipment
                },
                BuiltInParameterGroup = BuiltInParameterGroup.PG_DATA,
                VariesAcrossGroups = true
            },
            new SharedParameterData
            {
                NameGroup = "PRIVIBEX",
                Guid = new Guid("85e38f87-e1e2-4fa5-904c-da13bb26a303"),
                NameParam = "CYNENIA_Источник света",
                Description = "Источник света",
                ParameterType19 = ParameterType.Text,
                ListBuiltInCategory = new List<BuiltInCategory>
                {
                    BuiltInCategory.OST_LightingFixtures,
                    BuiltInCategory.OST_DataDevices,
                    BuiltInCategory.OST_LightingDevices,
                    BuiltInCategory.OST_ElectricalFixtures,
                    BuiltInCategory.OST_ElectricalEquipment
                },
                BuiltInParameterGroup = BuiltInParameterGroup.PG_DATA,
                VariesAcrossGroups = true
            },
            new SharedParameterData
            {
                NameGroup = "PRIVIBEX",
                Guid = new Guid("ac1d9acf-be07-4231-a552-bfd91253bf1b"),
                NameParam = "CYNENIA_Степень защиты IP",
                Description = "Степень защиты IP",
                ParameterType19 = ParameterType.Text,
                ListBuiltInCategory = new List<BuiltInCategory>
                {
                    BuiltInCategory.OST_LightingFixtures,
                    BuiltInCategory.OST_DataDevices,
                    BuiltInCategory.OST_LightingDevices,
                    BuiltInCategory.OST_ElectricalFixtures,
                    BuiltInCategory.OST_ElectricalEquipment
                },
                BuiltInParameterGroup = BuiltInParameterGroup.PG_DATA,
                VariesAcrossGroups = true
            },
            new SharedParameterData
            {
                NameGroup = "PRIVIBEX",
                Guid = new Guid("e5945a42-1cad-47a3-83c6-12f1e097e8dd"),
                NameParam = "CYNENIA_Количество полюсов",
                Description = "Количество полюсов",
                ParameterType19 = ParameterType.Text,
                ListBuiltInCategory = new List<BuiltInCategory>
                {
                    BuiltInCategory.OST_LightingFixtures,
                    BuiltInCategory.OST_DataDevices,
                    BuiltInCategory.OST_LightingDevices,
                    BuiltInCategory.OST_ElectricalFixtures,
                    BuiltInCategory.OST_ElectricalEquipment
                },
                BuiltInParameterGroup = BuiltInParameterGroup.PG_DATA,
                VariesAcrossGroups = true
            },
            new SharedParameterData
            {
                NameGroup = "PRIVIBEX",
                Guid = new Guid("f1dbded8-6cc5-4e46-aac5-8762db642e0a"),
                NameParam = "CYNENIA_Площадь",
                Description = "Площадь",
                ParameterType19 = ParameterType.Text,
                ListBuiltInCategory = new List<BuiltInCategory>
                {
                    BuiltInCategory.OST_ElectricalFixtures,
                    BuiltInCategory.OST_MEPSpaces
                },
                BuiltInParameterGroup = BuiltInParameterGroup.PG_DATA,
                VariesAcrossGroups = true
            },
            new SharedParameterData
            {
                NameGroup = "PRIVIBEX",
                Guid = new Guid("a579c9ee-fe4c-4f2c-b75f-b3950167aa34"),
                NameParam = "CYNENIA_Объём",
                Description = "Объём",
                ParameterType19 = ParameterType.Text,
                ListBuiltInCategory = new List<BuiltInCategory>
                {
                    BuiltInCategory.OST_ElectricalFixtures,
                    BuiltInCategory.OST_MEPSpaces
                },
                BuiltInParameterGroup = BuiltInParameterGroup.PG_DATA,
                VariesAcrossGroups = true
            }
        };
    }
}
