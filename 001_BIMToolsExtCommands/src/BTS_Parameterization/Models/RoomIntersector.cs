#region

using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
#endregion


namespace BIMTools.ExtCommands.BTS_Parameterization.Models
{
    /// <summary>
    ///     Хелпер для определения на какой локации или в каком пространстве находится элемент
    /// </summary>
    public class RoomIntersector
    {
        /// <summary>
        /// Словарь пространств по уровню
        /// </summary>
        private IDictionary<ElementId, IEnumerable<Space>> _dictionaryOfLevels;

        /// <summary>
        /// Конструктор класса Хелпера
        /// </summary>
        /// <param name="document">Ревит документ</param>
        public RoomIntersector(Document document)
        {
            // Spaces are grouped once by level so each lookup only tests spaces on the element's
            // own level.
            _dictionaryOfLevels = new FilteredElementCollector(document)
                .OfClass(typeof(SpatialElement))
                .OfType<Space>()
                .GroupBy(item => item.LevelId)
                .ToDictionary(group => group.Key, group => group.Select(item => item));
        }
        
        /// <summary>
        ///     Метод для получения пространства в котором находится элеметнт
        /// </summary>
        /// <param name="element">Элемент</param>
        /// <returns>Пространство или null</returns>
        public Space GetSpace(Element element)
        {
            Space foundedSpace = null;
            // An element on a level with no spaces, or with no level, gets null.
            if (_dictionaryOfLevels.TryGetValue(element.LevelId, out var spaceList))
            {
                var location = element.Location;
                switch (location)
                {
                    case LocationPoint locationPoint:
                        // The first space containing the point wins; overlapping spaces are not
                        // ranked.
                        foundedSpace = spaceList.FirstOrDefault(space => space.IsPointInSpace(locationPoint.Point));
                        break;
                    case LocationCurve locationCurve:
                        // Curve elements are tested only at their start point, matching how the
                        // offset picks its height.
                        foundedSpace = spaceList.FirstOrDefault(space => space.IsPointInSpace(locationCurve.Curve.GetEndPoint(0)));
                        break;
                }
            }

            return foundedSpace;
        }
    }
}
