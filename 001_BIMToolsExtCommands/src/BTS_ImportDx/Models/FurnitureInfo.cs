using Autodesk.Revit.DB;
using System.Collections.Generic;
using BIMTools.ExtCommands.BTS_ImportDx.Abstractions;

namespace BIMTools.ExtCommands.BTS_ImportDx.Models
{
    /// <summary>
    /// Информация о элементе мебели полученная из обмена
    /// </summary>
    public class FurnitureInfo : IPrototype
    {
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
        /// Координаты вставки светильника
        /// </summary>
        public XYZ InsertionPoint { get; set; }

        /// <summary>
        /// Raw text carried from the exchange file, kept as read.
        /// </summary>
        public string LanguageDependentTextContainer { get; set; }
        /// <summary>
        /// Starts empty rather than null so points can be added without a check.
        /// </summary>
        public List<string> PolyPoint2DList { get; set; } = new List<string>();

        /// <summary>
        /// Расположение светильника: потолок, подвесной, напольный
        /// </summary>
        public string LuminaireArrangement { get; set; }

        /// <summary>
        /// Информация по семейству приходящее из обмена
        /// </summary>
        public string СommonInformation { get; set; }

        /// <summary>
        /// Код изделия
        /// </summary>
        public string ProductCode { get; set; }

        /// <summary>
        /// Информация по семейству приходящее из обмена
        /// </summary>
        public string CommonInformation { get; set; }

        /// <summary>
        /// 1-й набор информации по светильнику 
        /// </summary>
        public string PropertySet { get; set; }

        /// <summary>
        /// Rotation angle taken from the exchange data.
        /// </summary>
        public double Rotation { get; set; }
        public string Element { get; set; }
        public string Prototype { get; set; }
        /// <summary>
        /// Kept as object because the geometric representation has no fixed type here.
        /// </summary>
        public object PrototypeGeometricRepresentation { get; set; }
        public string FurniturePrototypeRepresentationData { get; set; }
        public string ExtrudedPolygonRepresentationDataPart { get; set; }
        /// <summary>
        /// для замера расстояния между точками
        /// </summary>
        public XYZ ExtrudedPolyPoint2D { get; set; }
        /// <summary>
        /// для замера расстояния между точками
        /// </summary>
        public XYZ ExtrudedPolyPoint2D_1 { get; set; }
        /// <summary>
        /// для замера расстояния между точками
        /// </summary>
        public XYZ ExtrudedPolyPoint2D_2 { get; set; }
        /// <summary>
        /// для замера расстояния между точками
        /// </summary>
        public XYZ ExtrudedPolyPoint2D_3 { get; set; }
        /// <summary>
        /// для замера расстояния между точками
        /// </summary>
        public XYZ ExtrudedPolyPoint2D_4 { get; set; }

        /// <summary>
        /// Длина ленты
        /// </summary>
        public double TrackLength { get; set; }

        /// <summary>
        /// Direction vector of the element, filled from the exchange coordinate data.
        /// </summary>
        public XYZ NormalizedVector { get; set; }
        /// <summary>
        /// 2-й набор информации по светильнику 
        /// </summary>
        public string PropertySet1 { get; set; }
    }
}
