/*
 * Turns point sequences into axis-aligned polylines and orders points along a shortest route.
 * AddSectionsBetweenPointsAtRightAngles copies each point and inserts corners between consecutive
 * ones so each segment runs along one axis. SortPointsByShortestPath runs a Dijkstra search over
 * straight distances between all points. It walks parents back from endPoint and sorts a copy of
 * the points by route position.
 */
using Autodesk.Revit.DB;

using System;
using System.Collections.Generic;
using System.Linq;

namespace BIMTools.ExtCommands.POLYGON
{
	public class LineBuilder
	{
		public List<XYZ> AddSectionsBetweenPointsAtRightAngles(List<XYZ> points)
		{
			var newPoints = new List<XYZ>();
			for (var i = 0; i < points.Count - 1; i++)
			{
				newPoints.Add(points[i]);
				int tk = 8;
				// Coordinates are compared after rounding to 8 decimals, so tiny floating
				// differences count as equal.
				var px = Math.Round(points[i].X, tk);
				var py = Math.Round(points[i].Y, tk);
				var pz = Math.Round(points[i].Z, tk);
				var npx = Math.Round(points[i + 1].X, tk);
				var npy = Math.Round(points[i + 1].Y, tk);
				var npz = Math.Round(points[i + 1].Z, tk);
				if (points[i].IsAlmostEqualTo(points[i + 1])) continue;
				if (pz == npz)
				{
					if (px == npx || py == npy) continue;
					if (px == npx || py == npy) continue;
					// Same level, X and Y both differ: one corner at next X and current Y, e.g.
					// (0,0,0) to (3,4,0) gives (0,0,0),(3,0,0),(3,4,0).
					var pt = new XYZ(points[i + 1].X, points[i].Y, points[i].Z);
					newPoints.Add(pt);
				}
				else
				{
					if (px == npx)
					{
						var pt = new XYZ(points[i + 1].X, points[i].Y, points[i + 1].Z);
						newPoints.Add(pt);
					}
					else if (py == npy)
					{
						var pt = new XYZ(points[i].X, points[i + 1].Y, points[i + 1].Z);
						newPoints.Add(pt);
					}
					else if ((px != npx) && !(py == npy))
					{
						// Both differ across a level change: two corners keep the move on the
						// current level before rising, e.g. (0,0,0) to (3,4,5) adds
						// (3,0,0),(3,4,0).
						var pt = new XYZ(points[i + 1].X, points[i].Y, points[i].Z);
						var ptd = new XYZ(points[i + 1].X, points[i + 1].Y, points[i].Z);
						newPoints.Add(pt);
						newPoints.Add(ptd);
					}
				}
			}
			// The loop only adds points[i], so the final point is added here; Last throws on an
			// empty list.
			newPoints.Add(points.Last());
			return newPoints;
		}
		public List<XYZ> SortPointsByShortestPath(XYZ startPoint, List<XYZ> points, XYZ endPoint)
		{
			// Визначимо відстані між усіма точками
			var distances = new Dictionary<XYZ, double>();
			var parents = new Dictionary<XYZ, XYZ>();
			foreach (var p1 in points)
			{
				foreach (var p2 in points)
				{
					if (p1 == p2) continue;
					if (!distances.ContainsKey(p2))
					{
						var distance = p1.DistanceTo(p2);
						distances.Add(p2, distance);
						parents.Add(p2, p1);
					}
				}
			}
			// Пошук найкоротшого шляху з точки startPoint до кожної точки використовуючи алгоритм Дейкстри
			var shortestDistances = new Dictionary<XYZ, double>();
			var unvisited = new List<XYZ>(points);
			shortestDistances[startPoint] = 0;
			while (unvisited.Count > 0)
			{
				var currentPoint = unvisited.OrderBy(p => shortestDistances.ContainsKey(p) ? shortestDistances[p] : double.PositiveInfinity).First();
				unvisited.Remove(currentPoint);
				if (currentPoint.Equals(endPoint)) break;
				var currentDistance = shortestDistances[currentPoint];
				foreach (var neighbor in unvisited)
				{
					var tentativeDistance = (currentDistance + currentPoint.DistanceTo(neighbor));
					if (!shortestDistances.ContainsKey(neighbor) || tentativeDistance < shortestDistances[neighbor])
					{
						shortestDistances[neighbor] = tentativeDistance;
						parents[neighbor] = currentPoint;
					}
				}
			}
			// Построімо найкоротший шлях від точки startPoint до точки endPoint, щоб сортувати точки за відстанями
			var path = new List<XYZ>();
			var current = endPoint;
			while (!current.Equals(startPoint))
			{
				path.Add(current);
				current = parents[current];
			}
			path.Add(startPoint);
			path.Reverse();
			var sortedPoints = new List<XYZ>(points);
			// Points off the route get IndexOf -1 and sort ahead of it; List.Sort is unstable, so
			// their order is not kept.
			sortedPoints.Sort((p1, p2) => path.IndexOf(p1).CompareTo(path.IndexOf(p2)));
			return sortedPoints;
		}
	}
}
