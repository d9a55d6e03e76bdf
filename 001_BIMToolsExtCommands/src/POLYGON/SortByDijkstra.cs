using Autodesk.Revit.DB;

using System;
using System.Collections.Generic;

namespace BIMTools.ExtCommands.POLYGON
{
	public class SortByDijkstra
	{
		/// <summary>
		/// Sorts points in place by shortest accumulated distance from start and returns the same
		/// list.
		/// </summary>
		public List<XYZ> Sort(XYZ start, List<XYZ> points)
		{
			// Создаем словарь distances, где каждая точка имеет начальное расстояние бесконечность
			var distances = new Dictionary<XYZ, double>();
			foreach (var point in points)
			{
				// If start is also in points, it is reset to 0 below after every point has been
				// set to infinity.
				distances[point] = double.PositiveInfinity;
			}
			// Устанавливаем расстояние от start равным 0
			distances[start] = 0;
			foreach (var point in points)
			{
				distances[point] = Math.Min(distances[point], GetDistance(start, point));
			}
			// Создаем список посещенных точек visited
			var visited = new List<XYZ>();
			while (true)
			{
				// Ищем точку с минимальным расстоянием, которая еще не была посещена
				XYZ currentPoint = null;
				double minDistance = double.PositiveInfinity;
				foreach (var point in points)
				{
					// Points whose distance is still infinite are never picked, so the loop ends
					// once every reachable point has been visited.
					if (visited.Contains(point)) continue;
					if (distances[point] < minDistance)
					{
						minDistance = distances[point];
						currentPoint = point;
					}
				}
				// Если все точки посещены, завершаем алгоритм
				if (currentPoint == null) break;
				// Добавляем точку в список посещенных
				visited.Add(currentPoint);
				foreach (var neighbor in points)
				{
					if (visited.Contains(neighbor)) continue;
					// Вычисляем новое расстояние до соседней точки
					double newDistance = distances[currentPoint] + GetDistance(currentPoint, neighbor);
					// Если новое расстояние меньше, то обновляем значение в словаре
					if (newDistance < distances[neighbor]) distances[neighbor] = newDistance;
				}
			}
			// Сортируем исходный список точек points по расстоянию от start
			points.Sort((a, b) => distances[a].CompareTo(distances[b]));
			return points;
		}
		private static double GetDistance(XYZ a, XYZ b)
		{
			double x = Math.Abs(a.X - b.X);
			double y = Math.Abs(a.Y - b.Y);
			double z = Math.Abs(a.Z - b.Z);
			return Math.Sqrt(x * x + y * y + z * z);
		}
	}
}
