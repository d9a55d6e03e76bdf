/*
 * Depth-first search from a start point that gathers copies of paths through a point list.
 * GetAllGraphs seeds the path with the start and an empty visited set. BuildGraphs records the
 * path when IsSingleEdgePoint counts exactly one IsNeighbor match for the current point. Otherwise
 * it extends the path with each unvisited match, recurses, then undoes the step.
 */
using Autodesk.Revit.DB;

using System.Collections.Generic;

namespace BIMTools.ExtCommands.POLYGON
{
	public class Graph
	{
		public List<List<XYZ>> GetAllGraphs(XYZ start, List<XYZ> points)
		{
			var allMatches = new List<List<XYZ>>();
			var path = new List<XYZ>();
			var visited = new HashSet<XYZ>();
			path.Add(start);
			BuildGraphs(start, points, path, visited, allMatches);
			return allMatches;
		}
		private void BuildGraphs(XYZ current, List<XYZ> points, List<XYZ> path, HashSet<XYZ> visited, List<List<XYZ>> results)
		{
			if (IsSingleEdgePoint(current, points)) results.Add(new List<XYZ>(path));
			else
			{
				visited.Add(current);
				foreach (var neighbor in points)
				{
					if (!visited.Contains(neighbor) && IsNeighbor(current, neighbor))
					{
						path.Add(neighbor);
						BuildGraphs(neighbor, points, path, visited, results);
						// Dropping the last entry after the recursive call restores the shared
						// path for the next candidate; results keep copies, so this does not alter
						// them.
						path.RemoveAt(path.Count - 1);
					}
				}
				// Unmarking on the way back lets a point appear again on other branches, so
				// visited only blocks cycles within the current path.
				visited.Remove(current);
			}
		}
		private bool IsNeighbor(XYZ point1, XYZ point2)
		{
			return point1.Equals(point2);
		}
		private bool IsSingleEdgePoint(XYZ point, List<XYZ> points)
		{
			int neighborCount = 0;
			foreach (var otherPoint in points)
			{
				if (IsNeighbor(point, otherPoint)) neighborCount++;
			}
			return neighborCount == 1;
		}
	}
}
