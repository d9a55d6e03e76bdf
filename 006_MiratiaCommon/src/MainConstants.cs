using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Miratia.Common;

public static class MainConstants
{
    /// <summary>
    /// Выполнение прервано
    /// </summary>
    public const string ExecutionAborted = "Выполнение прервано!";

    /// <summary>
    /// Выполнение завершено
    /// </summary>
    public const string ExecutionCompleted = "Выполнение завершено!";

    /// <summary>
    /// Имя параметра в расширяемом хранилище данных Names of manufacturers of wires and cables
    /// </summary>
    public const string ExtStorageCableManufacturerNamesFiled = "ManufNames_ManufacturerSelect_listCable";

    /// <summary>
    /// Guid расширяемого хранилища данных Names of manufacturers of wires and cables
    /// </summary>
    public const string ExtStorageCableManufacturerNamesGuid = "fc725aed-20ed-4d44-984c-522c476e3abc";

    /// <summary>
    /// Guid расширяемого хранилища данных Name of manufacturer's database
    /// </summary>
    public const string ExtStorageGuidManufacturerDatabase = "895e7aef-18fd-4e6c-b8f2-73af53f04aba";

    /// <summary>
    /// Имя параметра в расширяемом хранилище данных Name of manufacturer's database
    /// </summary>
    public const string ExtStorageManufacturerDatabaseFiled = "Cable_ListDB_ManufacturerSelect_list";

    /// <summary>
    /// Имя параметра в расширяемом хранилище данных Parameter names
    /// </summary>
    public const string ExtStorageParameterNamesFiled = "Param_Names_Storage_list";

    /// <summary>
    /// Guid расширяемого хранилища данных Parameter names
    /// </summary>
    public const string ExtStorageParameterNamesGuid = "44bf8d44-4a4a-4fde-ada8-cd7d802648c4";

    /// <summary>
    /// Имя параметра в расширяемом хранилище данных Miratia settings
    /// </summary>
    public const string ExtStoragePrivibexSettingsFiled = "Privibex_settings_list";

    /// <summary>
    /// Guid расширяемого хранилища данных Miratia settings
    /// </summary>
    public const string ExtStoragePrivibexSettingsGuid = "c94ca2e5-771e-407d-9c09-f62feb4448b6";

    /// <summary>
    /// Имя параметра в расширяемом хранилище данных для хранения настроек CYNENIA
    /// </summary>
    public const string ExtStorageCyneniaSettingsFiled = "JSON";

    /// <summary>
    /// Guid расширяемого хранилища данных для хранения настроек CYNENIA
    /// </summary>
    public const string ExtStorageCyneniaSettingsGuid =   "E41BD446-4FB5-4C8E-8683-9B1E3BF08DC8";

    /// <summary>
    /// Имя схемы расширяемого хранилища данных для хранения настроек CYNENIA
    /// </summary>
    public const string ExtStorageCyneniaSettingsSchema = "CYNENIA_Settings";

    /// <summary>
    /// Имя параметра в расширяемом хранилище данных Coefficient Sqr(3)
    /// </summary>
    public const string ExtStorageVoltageCrFiled = "Voltage_CR";

    /// <summary>
    /// Guid расширяемого хранилища данных Coefficient Sqr(3)
    /// </summary>
    public const string ExtStorageVoltageCrGuid = "c96a640d-7cf1-47dd-bd1d-1a938122227f";

    /// <summary>
    /// Имя параметра в расширяемом хранилище данных Factor voltage_NKU
    /// </summary>
    public const string ExtStorageVolumeCapacityNkuFiled = "VolumeCapacityNKU_FieldName";

    /// <summary>
    /// Guid расширяемого хранилища данных Factor voltage_NKU
    /// </summary>
    public const string ExtStorageVolumeCapacityNkuGuid = "be501520-4a57-4ad3-a4df-6f11afe6e007";

    /// <summary>
    /// Коэффициент перевода значения из мм в футы
    /// </summary>
    public const double MillimeterMultiplier = 304.8;

    /// <summary>
    /// Имена возможных семейств Автоматических выключателей
    /// </summary>
    public static string[] FamilyNamesAvt => new [] {"GA_SHM_2D автоматический выключатель_ВРУ", "GA_SHM_2D автоматический выключатель_Щит", "CYNENIA_2D автоматический выключатель_ВРУ", "CYNENIA_2D автоматический выключатель_Щит"};

    /// <summary>
    /// Имена возможных семейств Таблица с расчетами
    /// </summary>
    public static string[] FamilyNamesCalculatedTables => new [] { "GA_SHM_Таблица_Расчетная для схемы", "GA_SHM_Таблица_Расчетная для щитов", "CYNENIA_Таблица_Расчетная для схемы", "CYNENIA_Таблица_Расчетная для щитов"};

    /// <summary>
    /// Имена возможных семейств электрического оборудования
    /// </summary>
    public static string[] FamilyNamesEquipments => new [] { "GA_SHM_2D автоматический выключатель_ВРУ", "GA_SHM_2D автоматический выключатель_Щит", "GA_SHM_Вводной автомат для щитов", "GA_SHM_Любой автомат для схем", "GA_SHM_Резервный автомат для ВРУ", "GA_SHM_Резервный автомат для щитов", "CYNENIA_2D автоматический выключатель_ВРУ", "CYNENIA_2D автоматический выключатель_Щит", "CYNENIA_Вводной автомат для щитов", "CYNENIA_Любой автомат для схем", "CYNENIA_Резервный автомат для ВРУ", "CYNENIA_Резервный автомат для щитов" };

    /// <summary>
    /// Имена возможных семейств НКУ
    /// </summary>
    public static string[] FamilyNamesNKU => new [] {"GA_SHM_Панель распределительная", "GA_SHM_Щит распределительный", "CYNENIA_Панель распределительная", "CYNENIA_Щит распределительный"};

    /// <summary>
    /// Имена возможных семейств Резервный автомат
    /// </summary>
    public static string[] FamilyNamesReserve => new [] { "GA_SHM_Резервный автомат для ВРУ", "GA_SHM_Резервный автомат для щитов", "CYNENIA_Резервный автомат для ВРУ", "CYNENIA_Резервный автомат для щитов" };

    /// <summary>
    /// Guid параметра АДСК Коэффициент мощности
    /// </summary>
    public static Guid GuidAdskCoefficientPower = new("e3c1a4b0-78c8-49f5-b3c7-01869252c30e");

    /// <summary>
    /// Guid параметра АДСК Напряжение
    /// </summary>
    public static Guid GuidAdskElectricalPotential = new("be29221e-5b74-4a61-a253-4eb5f3b532d9");

    /// <summary>
    /// Guid параметра АДСК Номинальная мощность
    /// </summary>
    public static Guid GuidAdskElectricalPower = new("b4d13aad-0763-4481-b015-63137342d077");

    /// <summary>
    /// Guid параметра АДСК Классификация нагрузок
    /// </summary>
    public static Guid GuidAdskLoadClassification = new("a3413727-1213-401f-8ff2-880522a42b91");

    /// <summary>
    /// Guid параметра АДСК Количество полюсов
    /// </summary>
    public static Guid GuidAdskNoOfPoles = new("d182b385-9e45-4e8b-b8da-725396848493");

    /// <summary>
    /// Коллекция параметров Имени панели и Имени щита
    /// </summary>
    public static string[] ParamNKUName => new [] { ParNamePanelName, ParNameBoxName};

    /// <summary>
    /// Имя параметра Принадлежность щиту
    /// </summary>
    public const string ParNameAccessory = "Принадлежность щиту";

    /// <summary>
    /// Имя параметра АДСК Комплект
    /// </summary>
    public const string ParNameAdskBundle = "ADSK_Комплект";

    /// <summary>
    /// Имя параметра ADSK Коэффициент мощности
    /// </summary>
    public const string ParNameAdskCoefficientPower = "ADSK_Коэффициент мощности";

    /// <summary>
    /// Имя параметра АДСК Размер_Глубина
    /// </summary>
    public const string ParNameAdskDimDepth = "ADSK_Размер_Глубина";

    /// <summary>
    /// Имя параметра АДСК Размер_Высота
    /// </summary>
    public const string ParNameAdskDimHeight = "ADSK_Размер_Высота";

    /// <summary>
    /// Имя параметра АДСК Размер_Длина
    /// </summary>
    public const string ParNameAdskDimLengh = "ADSK_Размер_Длина";

    /// <summary>
    /// Имя параметра АДСК Размер толщина стенки
    /// </summary>
    public const string ParNameAdskDimWallThickness = "ADSK_Размер_Толщина стенки";

    /// <summary>
    /// Имя параметра АДСК Размер_Ширина
    /// </summary>
    public const string ParNameAdskDimWidth = "ADSK_Размер_Ширина";

    /// <summary>
    /// Имя параметра Номинальная мощность
    /// </summary>
    public const string ParNameAdskElectricalPower = "ADSK_Номинальная мощность";

    /// <summary>
    /// Имя параметра Предел огнестойкости
    /// </summary>
    public const string ParNameAdskFireResistanceLimit = "ADSK_Предел огнестойкости";

    /// <summary>
    /// Имя параметра АДСК Группирование
    /// </summary>
    public const string ParNameAdskGrouping = "ADSK_Группирование";

    /// <summary>
    /// Имя параметра АДСК Классификация нагрузок
    /// </summary>
    public const string ParNameAdskLoadClassiffication = "ADSK_Классификация нагрузок";

    /// <summary>
    /// Имя параметра АДСК Завод-изготовитель
    /// </summary>
    public const string ParNameAdskManufacturer = "ADSK_Завод-изготовитель";

    /// <summary>
    /// Имя параметра АДСК Масса_Текст
    /// </summary>
    public const string ParNameAdskMassText = "ADSK_Масса_Текст";

    /// <summary>
    /// Имя параметра АДСК_Наименование
    /// </summary>
    public const string ParNameAdskName = "ADSK_Наименование";

    /// <summary>
    /// Имя параметра АДСК Количество фаз
    /// </summary>
    public const string ParNameAdskNoOfPoles = "ADSK_Количество фаз";

    /// <summary>
    /// Имя параметра АДСК_Примечание
    /// </summary>
    public const string ParNameAdskNote = "ADSK_Примечание";

    /// <summary>
    /// Имя параметра АДСК_Позиция
    /// </summary>
    public const string ParNameAdskPosition = "ADSK_Позиция";

    /// <summary>
    /// Имя параметра АДСК Код изделия
    /// </summary>
    public const string ParNameAdskProductCode = "ADSK_Код изделия";

    /// <summary>
    /// Имя параметра АДСК Марка
    /// </summary>
    public const string ParNameAdskTypeMark = "ADSK_Марка";

    /// <summary>
    /// Имя параметра АДСК Единица измерения
    /// </summary>
    public const string ParNameAdskUnits = "ADSK_Единица измерения";

    /// <summary>
    /// Имя параметра АДСК Напряжение
    /// </summary>
    public const string ParNameAdskVoltage = "ADSK_Напряжение";

    /// <summary>
    /// Имя параметра Дифф. автомат
    /// </summary>
    public const string ParNameAvdt = "Дифф.автомат";

    /// <summary>
    /// Имя параметра Имя щита
    /// </summary>
    public const string ParNameBoxName = "Имя щита";

    /// <summary>
    /// Имя параметра Отключающая способность
    /// </summary>
    public const string ParNameBreakingCapacity = "Отключающая способность (кА)";

    /// <summary>
    /// Имя параметра Сечение проводника
    /// </summary>
    public const string ParNameCableSection = "Сечение проводника";

    /// <summary>
    /// Имя параметра Сечение больше необходимого
    /// </summary>
    public const string ParNameCableSectionMoreThanNecessary = "Сечение больше необходимого";

    /// <summary>
    /// Имя параметра Номер цепи
    /// </summary>
    public const string ParNameCircuitNumber = "Номер цепи";

    /// <summary>
    /// Имя параметра Коэффициент мощности кос ф
    /// </summary>
    public const string ParNameCoefficientPower = "Cosf";

    /// <summary>
    /// Имя параметра Количество клеммных колодок
    /// </summary>
    public const string ParNameCountConnectorBlock = "Количество клеммных колодок";

    /// <summary>
    /// Имя параметра Количество модулей на DIN-рейке
    /// </summary>
    public const string ParNameCountDeviceOnDinRail = "Количество модулей на DIN-рейке";

    /// <summary>
    /// Имя параметра Количество DIN-реек
    /// </summary>
    public const string ParNameCountDinRails = "Количество DIN-реек";

    /// <summary>
    /// Имя параметра Степень защиты IP
    /// </summary>
    public const string ParNameDegreeOfIpProtection = "Степень защиты IP";

    /// <summary>
    /// Имя параметра Глубина (мм)
    /// </summary>
    public const string ParNameDepth = "Глубина (мм)";

    /// <summary>
    /// Имя параметра Наименование электроприемника
    /// </summary>
    public const string ParNameElectricReceiverName = "Наименование электроприёмника";

    /// <summary>
    /// Имя параметра Высота (мм)
    /// </summary>
    public const string ParNameHeight = "Высота (мм)";

    /// <summary>
    /// Имя параметра Высота внутреннего короба
    /// </summary>
    public const string ParNameHeightInnerOkk = "Высота внутреннего короба";

    /// <summary>
    /// Имя параметра Длительно допустимый ток проводки
    /// </summary>
    public const string ParNameIp = "Ip";

    /// <summary>
    /// Имя параметра Коэффициент использования Кс
    /// </summary>
    public const string ParNameKc = "Kc";

    /// <summary>
    /// Имя параметра Максимальное количество модулей
    /// </summary>
    public const string ParNameMaxNumberModules = "Максимальное количество модулей";

    /// <summary>
    /// Имя параметра Количество клеммных колодок
    /// </summary>
    public const string ParNameMepCountConnectorBlock = "MEP_Количество клеммных колодок";

    /// <summary>
    /// Имя параметра Предел огнестойкости
    /// </summary>
    public const string ParNameMepFireResistanceLimit = "MEP_Предел огнестойкости";

    /// <summary>
    /// Имя параметра MEP_Габаритная длина
    /// </summary>
    public const string ParNameMepOverallLength = "MEP_Габаритная длина";

    /// <summary>
    /// Имя параметра Толщина короба
    /// </summary>
    public const string ParNameMepWallThickness = "MEP_Толщина короба";

    /// <summary>
    /// Имя параметра Номинальное значение аппарата
    /// </summary>
    public const string ParNameNominalValue = "Уставка аппарата";

    /// <summary>
    /// Имя параметра Номинальное значение защиты больше Максимально допустимого
    /// </summary>
    public const string ParNameNominalValueMoreIp = "Номинал защиты больше Ip";

    /// <summary>
    /// Имя параметра Число электроприемников
    /// </summary>
    public const string ParNameNumberOfElectricConsumers = "Число электроприёмников";

    /// <summary>
    /// Имя параметра Количество модулей в составе щита
    /// </summary>
    public const string ParNameNumberOfModules = "Кол-во модулей";

    /// <summary>
    /// Имя параметра Наименование электроприемника
    /// </summary>
    public const string ParNameOfElectricConsumerName = "Наименование электроприёмника";

    /// <summary>
    /// Параметр смещения экземпляра от уровня
    /// </summary>
    public const BuiltInParameter ParNameOffset = BuiltInParameter.INSTANCE_ELEVATION_PARAM;

    /// <summary>
    /// Имя параметра Смещение по оси X
    /// </summary>
    public const string ParNameOffsetUgoX = "УГО_Смещение по оси X";

    /// <summary>
    /// Имя параметра Смещение по оси Y
    /// </summary>
    public const string ParNameOffsetUgoY = "УГО_Смещение по оси Y";

    /// <summary>
    /// Имя параметра Порядковый номер в Ведомости потребления электричества
    /// </summary>
    public const string ParNameOrderNumber = "Порядковый номер";

    /// <summary>
    /// Имя параметра Имя панели
    /// </summary>
    public const string ParNamePanelName = "Имя панели";

    /// <summary>
    /// Имя параметра Расчетная активная мощность
    /// </summary>
    public const string ParNamePp = "Pp";

    /// <summary>
    /// Имя параметра Установленная мощность
    /// </summary>
    public const string ParNamePy = "Py";

    /// <summary>
    /// Имя параметра Номинальный ток
    /// </summary>
    public const string ParNameRatedCurrent = "Номинальный ток";

    /// <summary>
    /// Имя параметра Полная расчетная мощность
    /// </summary>
    public const string ParNameSp = "Sp";

    /// <summary>
    /// Имя параметра CYNENIA_Длина проводника
    /// </summary>
    public const string ParNameCyneniaCableLength = "CYNENIA_Длина проводника";

    /// <summary>
    /// Имя параметра CYNENIA_Марка проводника
    /// </summary>
    public const string ParNameCyneniaCableMark = "CYNENIA_Марка проводника";

    /// <summary>
    /// Имя параметра CYNENIA_Количество жил и сечение проводника
    /// </summary>
    public const string ParNameCyneniaCableNumberAndCrossSectionOfConductors = "CYNENIA_Количество жил и сечение проводника";

    /// <summary>
    /// Имя параметра CYNENIA_Номер цепи
    /// </summary>
    public const string ParNameCyneniaCircuitNumber = "CYNENIA_Номер цепи";

    /// <summary>
    /// Имя параметра Отметка от чистого пола
    /// </summary>
    public const string ParNameCyneniaCleanFloorElevation = "CYNENIA_Отметка от чистого пола";

    /// <summary>
    /// Имя параметра Отметка от нуля
    /// </summary>
    public const string ParNameCyneniaElevation = "CYNENIA_Отметка от нуля";

    /// <summary>
    /// Имя параметра Имя сборки (группы)
    /// </summary>
    public const string ParNameCyneniaGroupName = "CYNENIA_Имя сборки (группы)";

    /// <summary>
    /// Имя параметра Id связанного файла Revit
    /// </summary>
    public const string ParNameCyneniaIdRevitLink = "CYNENIA_Id связанного файла Revit";

    /// <summary>
    /// Имя параметра Id исходного элемента
    /// </summary>
    public const string ParNameCyneniaIdSource = "CYNENIA_Id исходного элемента";

    /// <summary>
    /// Имя параметра CYNENIA_Отчёт о копировании
    /// </summary>
    public const string ParNameCyneniaJournal = "CYNENIA_Отчёт о копировании";

    /// <summary>
    /// Имя параметра CYNENIA_КНК_Заполняемость лотка (%)
    /// </summary>
    public const string ParNameCyneniaKnkCableTrayOccupancy = "CYNENIA_КНК_Заполняемость лотка (%)";

    /// <summary>
    /// Имя параметра CYNENIA_КНК_Номер цепи
    /// </summary>
    public const string ParNameCyneniaKnkCircuitNumber = "CYNENIA_КНК_Номер цепи";

    /// <summary>
    /// Имя параметра CYNENIA_КНК_Объём горючей массы (л/м)
    /// </summary>
    public const string ParNameCyneniaKnkVolumeOfCombustibleMass = "CYNENIA_КНК_Объём горючей массы (л/м)";

    /// <summary>
    /// Имя параметра CYNENIA_КНК_Масса участка (кг/м)
    /// </summary>
    public const string ParNameCyneniaKnkWeightSectionMass = "CYNENIA_КНК_Масса участка (кг/м)";

    /// <summary>
    /// Имя параметра Способ прокладки
    /// </summary>
    public const string ParNameCyneniaLayoutMethod = "CYNENIA_Способ прокладки";

    /// <summary>
    /// Имя параметра CYNENIA_Имя уровня
    /// </summary>
    public const string ParNameCyneniaLevelName = "CYNENIA_Имя уровня";

    /// <summary>
    /// Имя параметра Имя нагрузки
    /// </summary>
    public const string ParNameCyneniaLoadName = "CYNENIA_Имя нагрузки";

    /// <summary>
    /// Имя параметра Имя связанного файла Revit
    /// </summary>
    public const string ParNameCyneniaNameRevitLink = "CYNENIA_Имя связанного файла Revit";

    /// <summary>
    /// Имя параметра Номер отходящей цепи
    /// </summary>
    public const string ParNameCyneniaNumberOfTheOutgoingCircuit = "CYNENIA_Номер отходящей цепи";

    /// <summary>
    /// Имя параметра Номер питающей цепи
    /// </summary>
    public const string ParNameCyneniaNumberOfTheSupplyCircuit = "CYNENIA_Номер питающей цепи";

    /// <summary>
    /// Имя параметра CYNENIA_Номер питающей цепи (сгруппированный)
    /// </summary>
    public const string ParNameCyneniaNumberOfTheSupplyCircuitGrouped = "CYNENIA_Номер питающей цепи (сгруппированный)";

    /// <summary>
    /// Имя параметра CYNENIA_Сведения о светильниках
    /// </summary>
    public static string ParNameCyneniaInfoAboutLamps = "CYNENIA_Сведения о светильниках";

    /// <summary>
    /// Имя параметра CYNENIA_Количество
    /// </summary>
    public const string ParNameCyneniaQuantity = "CYNENIA_Количество";

    /// <summary>
    /// Имя параметра CYNENIA_Отметка от уровня
    /// </summary>
    public const string ParNameCyneniaRelativeElevation = "CYNENIA_Отметка от уровня";

    /// <summary>
    /// Имя параметра Сортировка
    /// </summary>
    public const string ParNameCyneniaSorting = "CYNENIA_Сортировка";

    /// <summary>
    /// Имя параметра CYNENIA_Площадь
    /// </summary>
    public const string ParNameCyneniaSpaceArea = "CYNENIA_Площадь";

    /// <summary>
    /// Имя параметра CYNENIA_Имя пространства
    /// </summary>
    public const string ParNameCyneniaSpaceName = "CYNENIA_Имя пространства";

    /// <summary>
    /// Имя параметра CYNENIA_Номер пространства
    /// </summary>
    public const string ParNameCyneniaSpaceNumber = "CYNENIA_Номер пространства";

    /// <summary>
    ///  Имя параметра CYNENIA_Транслировать в качестве задания
    /// </summary>
    public const string ParNameCyneniaTaskTransfer = "CYNENIA_Транслировать в качестве задания";
    
    /// <summary>
    /// Имя параметра Напряжение
    /// </summary>
    public const string ParNameUpit = "Напряжение";

    /// <summary>
    /// Имя параметра Ширина (мм)
    /// </summary>
    public const string ParNameWidth = "Ширина (мм)";

    /// <summary>
    /// Имя параметра Ширина внутреннего короба
    /// </summary>
    public const string ParNameWidthInnerOkk = "Ширина внутреннего короба";

    /// <summary>
    /// Имя плагина
    /// </summary>
    public const string PlugInName = "Miratia";

    /// <summary>
    /// "Обработать все элементы в модели"
    /// </summary>
    public const string ProcessElementsInDocument = "Обработать все элементы в модели";

    /// <summary>
    /// Обработать все элементы на текущем виде
    /// </summary>
    public const string ProcessElementsOnView = "Обработать все элементы на текущем виде";

    /// <summary>
    /// Обработать только выбранные элементы
    /// </summary>
    public const string ProcessSelectedElements = "Обработать только выбранные элементы";

    /// <summary>
    /// Коллекция значений округлений
    /// </summary>
    public const string RoundValueForPrivibexSettings = "Round_value_ts";

    /// <summary>
    /// "Изменились данные."
    /// </summary>
    public const string TextChangedData = "Изменились данные.";

    /// <summary>
    /// "Изменились данные. Изменилось местоположение элемента."
    /// </summary>
    public const string TextChangedDataChangedLocation = "Изменились данные. Изменилось местоположение элемента.";

    /// <summary>
    /// "Установлено новое семейство."
    /// </summary>
    public const string TextCreateFamily = "Установлено новое семейство.";

    /// <summary>
    /// "Исходный элемент в связанной модели удалён"
    /// </summary>
    public const string TextDeletedElement = "Исходный элемент в связанной модели удалён";

    /// <summary>
    /// "Данные без изменений."
    /// </summary>
    public const string TextUnchangedData = "Данные без изменений.";

    /// <summary>
    /// "Данные без изменений. Изменилось местоположение элемента."
    /// </summary>
    public const string TextUnchangedDataChangedLocation = "Данные без изменений. Изменилось местоположение элемента.";

    /// <summary>
    /// This holds 19 categories that cover ducts, cable trays, conduits, their fittings, and
    /// electrical, lighting, low-voltage and mechanical equipment. It is a public static field, not
    /// a property returning a fresh list, so every caller shares and can modify the same instance.
    /// </summary>
    public static List<BuiltInCategory> AllMepCategories = new List<BuiltInCategory>()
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
        BuiltInCategory.OST_ElectricalEquipment,
    };

    /// <summary>
    /// This list contains every category in AllMepCategories, in a different order, plus five pipe
    /// and plumbing categories: PipeAccessory, FlexPipeCurves, PlumbingFixtures, PipeFitting and
    /// Sprinklers. That makes 24 entries against 19. A category added to AllMepCategories has to be
    /// added here too to keep this list a superset. Any code that depends on position would see a
    /// different order in the two lists.
    /// </summary>
    public static List<BuiltInCategory> AllCategories = new List<BuiltInCategory>()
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
        BuiltInCategory.OST_Sprinklers,
    };

    /// <summary>
    /// This list mixes named BuiltInCategory members with raw negative integers cast to the enum. A
    /// C# cast from int to an enum compiles for any value, whether or not the enum defines a member
    /// with that value. So the compiler does not check these entries, and each number must stay
    /// exactly as written to keep selecting the same category. Like the other category lists, this
    /// is a mutable static field shared by all callers.
    /// </summary>
    public static List<BuiltInCategory> GaCategories = new()
    {
        BuiltInCategory.OST_GenericAnnotation,
        (BuiltInCategory)(-2008133),
        (BuiltInCategory)(-2008131),
        (BuiltInCategory)(-2008127),
        (BuiltInCategory)(-2008003),
        (BuiltInCategory)(-2005003),
        (BuiltInCategory)(-2005004),
        (BuiltInCategory)(-2005013),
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
        (BuiltInCategory)(-2008047),
        (BuiltInCategory)(-2000268),
        (BuiltInCategory)(-2008153),
        BuiltInCategory.OST_DataDeviceTags,
        (BuiltInCategory)(-2008004),
        (BuiltInCategory)(-2008048),
        (BuiltInCategory)(-2008014),
        (BuiltInCategory)(-2008017),
    };
    
    public static List<SharedParameterData> SharedParameters = new()
    {
        new SharedParameterData
        {
            // All entries use the same group name, so every parameter defined here falls under one
            // group in the shared parameter file. Changing the name for a single entry would move
            // that parameter into a separate group.
            NameGroup = "PRIVIBEX",
            Guid = new Guid("4ad57358-fb0f-464d-babd-6650c1b75c89"),
            NameParam = "CYNENIA_Имя нагрузки",
            Description = "Имя нагрузки электрической цепи",
            ParameterType25 = SpecTypeId.String.Text,
            ListBuiltInCategory = new List<BuiltInCategory> { BuiltInCategory.OST_LightingFixtures, BuiltInCategory.OST_DataDevices, BuiltInCategory.OST_LightingDevices, BuiltInCategory.OST_ElectricalFixtures, BuiltInCategory.OST_ElectricalEquipment},
            BuiltInParameterGroup = GroupTypeId.ElectricalLoads,
            VariesAcrossGroups = true,
        },
        new SharedParameterData
        {
            NameGroup = "PRIVIBEX",
            Guid = new Guid("5b0d6747-b9a7-4f5a-b708-f32a4c6a883f"),
            NameParam = "CYNENIA_Номер питающей цепи",
            Description = "Номер питающей цепи",
            ParameterType25 = SpecTypeId.String.Text,
            ListBuiltInCategory = new List<BuiltInCategory> { BuiltInCategory.OST_LightingFixtures, BuiltInCategory.OST_DataDevices, BuiltInCategory.OST_LightingDevices, BuiltInCategory.OST_ElectricalFixtures, BuiltInCategory.OST_ElectricalEquipment},
            BuiltInParameterGroup = GroupTypeId.AnalysisResults,
            VariesAcrossGroups = true,
        },
        new SharedParameterData
        {
            NameGroup = "PRIVIBEX",
            Guid = new Guid("6c74de7a-939f-4eb2-95e3-af7da65061de"),
            NameParam = "CYNENIA_Номер отходящей цепи",
            Description = "Номер отходящей цепи",
            ParameterType25 = SpecTypeId.String.Text,
            ListBuiltInCategory = new List<BuiltInCategory> { BuiltInCategory.OST_LightingFixtures, BuiltInCategory.OST_DataDevices, BuiltInCategory.OST_LightingDevices, BuiltInCategory.OST_ElectricalFixtures, BuiltInCategory.OST_ElectricalEquipment},
            BuiltInParameterGroup = GroupTypeId.AnalysisResults,
            VariesAcrossGroups = true,
        },
        new SharedParameterData
        {
            NameGroup = "PRIVIBEX",
            Guid = new Guid("e8363201-2003-4cb5-b8df-3602445513c7"),
            NameParam = "CYNENIA_Высота",
            Description = "Габаритный размер (высота элемента)",
            ParameterType25 = SpecTypeId.String.Text,
            ListBuiltInCategory = new List<BuiltInCategory> { BuiltInCategory.OST_LightingFixtures, BuiltInCategory.OST_DataDevices, BuiltInCategory.OST_LightingDevices, BuiltInCategory.OST_ElectricalFixtures, BuiltInCategory.OST_ElectricalEquipment},
            BuiltInParameterGroup = GroupTypeId.Geometry,
            VariesAcrossGroups = true,
        },
        new SharedParameterData
        {
            NameGroup = "PRIVIBEX",
            Guid = new Guid("59500414-09fa-464f-838b-a0c6fa2edd34"),
            NameParam = "CYNENIA_Количество клавиш",
            Description = "Количество клавиш",
            ParameterType25 = SpecTypeId.String.Text,
            ListBuiltInCategory = new List<BuiltInCategory> { BuiltInCategory.OST_LightingFixtures },
            BuiltInParameterGroup = GroupTypeId.Data,
            VariesAcrossGroups = true,
        },
        new SharedParameterData
        {
            NameGroup = "PRIVIBEX",
            Guid = new Guid("09e18330-a652-4d30-a39a-dfddee108386"),
            NameParam = "CYNENIA_Комплект",
            Description = "Комплект",
            ParameterType25 = SpecTypeId.String.Text,
            ListBuiltInCategory = new List<BuiltInCategory> { BuiltInCategory.OST_LightingFixtures, BuiltInCategory.OST_DataDevices, BuiltInCategory.OST_LightingDevices, BuiltInCategory.OST_ElectricalFixtures, BuiltInCategory.OST_ElectricalEquipment},
            BuiltInParameterGroup = GroupTypeId.Data,
            VariesAcrossGroups = true,
        },
        new SharedParameterData
        {
            NameGroup = "PRIVIBEX",
            Guid = new Guid("9f66ab33-6944-42cf-b018-df1773ddc15a"),
            NameParam = "CYNENIA_Защитный контакт",
            Description = "Защитный контакт",
            ParameterType25 = SpecTypeId.String.Text,
            ListBuiltInCategory = new List<BuiltInCategory> { BuiltInCategory.OST_ElectricalFixtures },
            BuiltInParameterGroup = GroupTypeId.Data,
            VariesAcrossGroups = true,
        },
        new SharedParameterData
        {
            NameGroup = "PRIVIBEX",
            Guid = new Guid("9082a434-aa23-4d0a-8b20-3f453ef896fa"),
            NameParam = "CYNENIA_Количество модулей",
            Description = "Количество модулей",
            ParameterType25 = SpecTypeId.String.Text,
            ListBuiltInCategory =  new List<BuiltInCategory> { BuiltInCategory.OST_LightingFixtures, BuiltInCategory.OST_DataDevices, BuiltInCategory.OST_ElectricalFixtures},
            BuiltInParameterGroup = GroupTypeId.Data,
            VariesAcrossGroups = true,
        },
        new SharedParameterData
        {
            NameGroup = "PRIVIBEX",
            Guid = new Guid("640f9a5a-c9a5-429a-b225-e348570965c1"),
            NameParam = "CYNENIA_Тип исполнения",
            Description = "Тип исполнения",
            ParameterType25 = SpecTypeId.String.Text,
            ListBuiltInCategory = new List<BuiltInCategory> { BuiltInCategory.OST_LightingFixtures, BuiltInCategory.OST_DataDevices, BuiltInCategory.OST_LightingDevices, BuiltInCategory.OST_ElectricalFixtures, BuiltInCategory.OST_ElectricalEquipment},
            BuiltInParameterGroup = GroupTypeId.Data,
            VariesAcrossGroups = true,
        },
        new SharedParameterData
        {
            NameGroup = "PRIVIBEX",
            Guid = new Guid("d1d041b5-c2db-476c-be5b-4e61f8c2056b"),
            NameParam = "CYNENIA_Тип установки",
            Description = "Тип установки",
            ParameterType25 = SpecTypeId.String.Text,
            ListBuiltInCategory = new List<BuiltInCategory> { BuiltInCategory.OST_LightingFixtures, BuiltInCategory.OST_DataDevices, BuiltInCategory.OST_LightingDevices, BuiltInCategory.OST_ElectricalFixtures, BuiltInCategory.OST_ElectricalEquipment},
            BuiltInParameterGroup = GroupTypeId.Data,
            VariesAcrossGroups = true,
        },
        new SharedParameterData
        {
            NameGroup = "PRIVIBEX",
            Guid = new Guid("6b36246b-d53a-40a6-8c58-b360e16d824c"),
            NameParam = "CYNENIA_Класс пожароопасности",
            Description = "Класс пожароопасности",
            ParameterType25 = SpecTypeId.String.Text,
            ListBuiltInCategory = new List<BuiltInCategory> { BuiltInCategory.OST_LightingFixtures, BuiltInCategory.OST_DataDevices, BuiltInCategory.OST_LightingDevices, BuiltInCategory.OST_ElectricalFixtures, BuiltInCategory.OST_ElectricalEquipment},
            BuiltInParameterGroup = GroupTypeId.Data,
            VariesAcrossGroups = true,
        },
        new SharedParameterData
        {
            NameGroup = "PRIVIBEX",
            Guid = new Guid("5f04fd70-d259-4493-9e29-a2b26e5747fe"),
            NameParam = "CYNENIA_Класс защиты",
            Description = "Класс защиты",
            ParameterType25 = SpecTypeId.String.Text,
            ListBuiltInCategory = new List<BuiltInCategory> { BuiltInCategory.OST_LightingFixtures, BuiltInCategory.OST_DataDevices, BuiltInCategory.OST_LightingDevices, BuiltInCategory.OST_ElectricalFixtures, BuiltInCategory.OST_ElectricalEquipment},
            BuiltInParameterGroup = GroupTypeId.Data,
            VariesAcrossGroups = true,
        },
        new SharedParameterData
        {
            NameGroup = "PRIVIBEX",
            Guid = new Guid("88463283-603d-4b91-9ad1-cb0beac13fc5"),
            NameParam = "CYNENIA_Геометрия изделия",
            Description = "Геометрия изделия",
            ParameterType25 = SpecTypeId.String.Text,
            ListBuiltInCategory = new List<BuiltInCategory> { BuiltInCategory.OST_LightingFixtures, BuiltInCategory.OST_DataDevices, BuiltInCategory.OST_LightingDevices, BuiltInCategory.OST_ElectricalFixtures, BuiltInCategory.OST_ElectricalEquipment},
            BuiltInParameterGroup = GroupTypeId.Data,
            VariesAcrossGroups = true,
        },
        new SharedParameterData
        {
            NameGroup = "PRIVIBEX",
            Guid = new Guid("486d4777-5ff1-4e13-b10d-913e90075c05"),
            NameParam = "CYNENIA_Количество ламп",
            Description = "Количество ламп",
            ParameterType25 = SpecTypeId.String.Text,
            ListBuiltInCategory = new List<BuiltInCategory> { BuiltInCategory.OST_LightingFixtures, BuiltInCategory.OST_DataDevices, BuiltInCategory.OST_LightingDevices, BuiltInCategory.OST_ElectricalFixtures, BuiltInCategory.OST_ElectricalEquipment},
            BuiltInParameterGroup = GroupTypeId.Data,
            VariesAcrossGroups = true,
        },
        new SharedParameterData
        {
            NameGroup = "PRIVIBEX",
            Guid = new Guid("85e38f87-e1e2-4fa5-904c-da13bb26a303"),
            NameParam = "CYNENIA_Источник света",
            Description = "Источник света",
            ParameterType25 = SpecTypeId.String.Text,
            ListBuiltInCategory = new List<BuiltInCategory> { BuiltInCategory.OST_LightingFixtures, BuiltInCategory.OST_DataDevices, BuiltInCategory.OST_LightingDevices, BuiltInCategory.OST_ElectricalFixtures, BuiltInCategory.OST_ElectricalEquipment},
            BuiltInParameterGroup = GroupTypeId.Data,
            VariesAcrossGroups = true,
        },
        new SharedParameterData
        {
            NameGroup = "PRIVIBEX",
            Guid = new Guid("ac1d9acf-be07-4231-a552-bfd91253bf1b"),
            NameParam = "CYNENIA_Степень защиты IP",
            Description = "Степень защиты IP",
            ParameterType25 = SpecTypeId.String.Text,
            ListBuiltInCategory = new List<BuiltInCategory> { BuiltInCategory.OST_LightingFixtures, BuiltInCategory.OST_DataDevices, BuiltInCategory.OST_LightingDevices, BuiltInCategory.OST_ElectricalFixtures, BuiltInCategory.OST_ElectricalEquipment},
            BuiltInParameterGroup = GroupTypeId.Data,
            VariesAcrossGroups = true,
        },
        new SharedParameterData
        {
            NameGroup = "PRIVIBEX",
            Guid = new Guid("e5945a42-1cad-47a3-83c6-12f1e097e8dd"),
            NameParam = "CYNENIA_Количество полюсов",
            Description = "Количество полюсов",
            ParameterType25 = SpecTypeId.String.Text,
            ListBuiltInCategory = new List<BuiltInCategory> { BuiltInCategory.OST_LightingFixtures, BuiltInCategory.OST_DataDevices, BuiltInCategory.OST_LightingDevices, BuiltInCategory.OST_ElectricalFixtures, BuiltInCategory.OST_ElectricalEquipment},
            BuiltInParameterGroup = GroupTypeId.Data,
            VariesAcrossGroups = true,
        },
        new SharedParameterData
        {
            NameGroup = "PRIVIBEX",
            Guid = new Guid("f1dbded8-6cc5-4e46-aac5-8762db642e0a"),
            NameParam = "CYNENIA_Площадь",
            Description = "Площадь",
            ParameterType25 = SpecTypeId.String.Text,
            ListBuiltInCategory = new List<BuiltInCategory> { BuiltInCategory.OST_ElectricalFixtures, BuiltInCategory.OST_MEPSpaces },
            BuiltInParameterGroup = GroupTypeId.Data,
            VariesAcrossGroups = true,
        },
        new SharedParameterData
        {
            NameGroup = "PRIVIBEX",
            Guid = new Guid("a579c9ee-fe4c-4f2c-b75f-b3950167aa34"),
            NameParam = "CYNENIA_Объём",
            Description = "Объём",
            ParameterType25 = SpecTypeId.String.Text,
            ListBuiltInCategory = new List<BuiltInCategory> { BuiltInCategory.OST_ElectricalFixtures, BuiltInCategory.OST_MEPSpaces },
            BuiltInParameterGroup = GroupTypeId.Data,
            VariesAcrossGroups = true,
        },
    };
}
