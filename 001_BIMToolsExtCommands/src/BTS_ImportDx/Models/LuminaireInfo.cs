using Autodesk.Revit.DB;
using BIMTools.ExtCommands.BTS_ImportDx.Abstractions;

namespace BIMTools.ExtCommands.BTS_ImportDx.Models
{
    /// <summary>
    /// Информация о элементе семейства осветительного оборудования полученная из обмена
    /// </summary>
    public class LuminaireInfo : IPrototype
    {

        /// <summary>
        /// Defaults to false; set for luminaires placed as part of a group, whose GroupAngle,
        /// GroupName and InsertPointGroup then apply.
        /// </summary>
        public bool InGroup { get; set; } = false;

        /// <summary>
        /// Имя изделия из каталога
        /// </summary>
        public string ArticleName { get; set; }

        /// <summary>
        /// Артикул изделия из каталога
        /// </summary>
        public string ArticleNo { get; set; }

        /// <summary>
        /// Nаправление координат относительно сетки фотометрии
        /// </summary>
        public bool CoordinateDirection { get; set; }

        /// <summary>
        /// Объект с информацией по системам координат
        /// </summary>
        public string CoordSys3D { get; set; }

        /// <summary>
        /// Смещение локальной системы координат
        /// </summary>
        public string CoordSys3DOffset { get; set; }

        /// <summary>
        /// Имя файла
        /// </summary>
        public string FileName { get; set; }

        /// <summary>
        /// Полное имя группы с номером группы
        /// </summary>
        public string FullName { get; set; }
        
        /// <summary>
        /// Угол группы светильников
        /// </summary>
        public double GroupAngle { get; set; }
        
        /// <summary>
        /// Имя группы светильников
        /// </summary>
        public string GroupName { get; set; }
        
        /// <summary>
        /// Координаты вставки светильника
        /// </summary>
        public XYZ InsertionPoint { get; set; }

        /// <summary>
        /// Координаты группы светильников
        /// </summary>
        public XYZ InsertPointGroup { get; set; }
        public string LanguageDependentTextContainer { get; set; }

        /// <summary>
        /// Расположение светильника: потолок, подвесной, напольный
        /// </summary>
        public string LuminaireArrangement { get; set; }

        /// <summary>
        /// Имя производителя
        /// </summary>
        public string Manufacturer { get; set; }

        /// <summary>
        /// Код изделия
        /// </summary>
        public string ProductCode { get; set; }


        /// <summary>
        /// Product data block as read from the exchange file.
        /// </summary>
        public string ProductData { get; set; }

        /// <summary>
        /// 1-й набор информации по светильнику 
        /// </summary>
        public string PropertySet { get; set; }

        public double Rotation { get; set; }
        public string Element { get; set; }
        public string Prototype { get; set; }
        public XYZ NormalizedVector { get; set; }

        /// <summary>
        /// Тип светильника
        /// </summary>
        public string TypeOfLighting { get; set; }

        /// <summary>
        /// Информация по семейству
        /// </summary>
        public string СommonInformation { get; set; }


        /// <summary>
        /// 2-й набор информации по светильнику
        /// </summary>
        public string PropertySet1 { get; set; }
    }

    /// <summary>
    /// JSON message with a command name and paths; Path and FolderPath are objects so either a
    /// string or a structured value deserializes.
    /// </summary>
    public class PropJson
    {
        [Newtonsoft.Json.JsonProperty("Command")]
        public string NameCommand { get; set; }

        [Newtonsoft.Json.JsonProperty("Path")]
        public object Path { get; set; }
        [Newtonsoft.Json.JsonProperty("folderPath")]
        public object FolderPath { get; set; }
    }
}
