/*
 * Orders points by straight-line distance from a start point and prints them to the console. It
 * then prints which of those points lies closest to an end point. PointDistance pairs each point
 * with its distance, and only that internal list is sorted, not the caller's list.
 */
using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BIMTools.ExtCommands.POLYGON
{
    public class PointDistance
    {
        public XYZ Point { get; set; }
        public double Distance { get; set; }
    }

    public static class SortPoints
    {
        /// <summary>
        /// An empty points list makes First throw InvalidOperationException after the header is
        /// printed.
        /// </summary>
        public static void SortPointsByDistance(XYZ startPoint, List<XYZ> points, XYZ endPoint)
        {
            // Создаем список объектов PointDistance для каждой точки в коллекции
            var distances = new List<PointDistance>();
            foreach (var point in points)
            {
                // Distance is the Euclidean length from XYZ.DistanceTo, in model units.
                double distance = startPoint.DistanceTo(point);
                distances.Add(new PointDistance { Point = point, Distance = distance });
            }

            // Сортируем список точек по расстоянию
            distances.Sort((p1, p2) => p1.Distance.CompareTo(p2.Distance));

            // Выводим отсортированный список точек
            Console.WriteLine("Отсортированный список точек по кратчайшему пути от начальной точки:");
            foreach (var point in distances)
            {
                Console.WriteLine($"Точка: ({point.Point.X}, {point.Point.Y}, {point.Point.Z})");
                Console.WriteLine($"Расстояние до начальной точки: {point.Distance}");
            }

            // Выводим точку, ближайшую к конечной точке
            var closestPoint = distances.First();
            var closestDistanceToEndPoint = endPoint.DistanceTo(closestPoint.Point);

            // The scan starts from the point nearest the start, and the strict less-than keeps the
            // earlier point on ties. For example, end distances 5, 3, 3 select the second point.
            foreach (var point in distances.Skip(1))
            {
                double currentDistance = endPoint.DistanceTo(point.Point);
                if (currentDistance < closestDistanceToEndPoint)
                {
                    closestPoint = point;
                    closestDistanceToEndPoint = currentDistance;
                }
            }

            Console.WriteLine("Точка, ближайшая к конечной точке:");
            Console.WriteLine($"Точка: ({closestPoint.Point.X}, {closestPoint.Point.Y}, {closestPoint.Point.Z})");
            Console.WriteLine($"Расстояние до конечной точки: {closestDistanceToEndPoint}");
        }
    }
}
