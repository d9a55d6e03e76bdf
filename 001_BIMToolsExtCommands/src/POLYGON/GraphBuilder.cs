/*
 * Wraps the start point and every listed point in GraphNode objects and enumerates simple paths
 * from the start node. BuildGraphs links each ordered pair of distinct nodes that IsConnected
 * accepts. It then calls FindPaths, which extends one shared path list depth-first and records a
 * copy whenever the current node has exactly one neighbor.
 */
using Autodesk.Revit.DB;

using System;
using System.Collections.Generic;

namespace BIMTools.ExtCommands.POLYGON
{
	public class GraphNode
	{
		public XYZ Point { get; set; } // координаты точки
		public int EdgesNumber { get; set; }
		public List<GraphNode> Neighbors { get; set; } = [];
	}
	public class GraphBuilder
	{
		public List<List<GraphNode>> BuildGraphs(XYZ start, List<XYZ> points)
		{
			var nd = new GraphNode { Point = start };
			var nodes = new List<GraphNode> { nd }; // список всех вершин графа
			foreach (var point in points)
			{
				var nodeponit = new GraphNode { Point = point };
				nodes.Add(nodeponit);
			}

			foreach (var node in nodes)
			{
				foreach (var otherNode in nodes)
				{
					// Nodes are compared by reference and each pair is seen in both orders, so
					// neighbor lists come out symmetric.
					if (node != otherNode && IsConnected(node.Point, otherNode.Point))
					{
						node.Neighbors.Add(otherNode);
					}
				}
			}

			var result = new List<List<GraphNode>>(); // список всех путей
			FindPaths(nd, new List<GraphNode> { nd }, result);
			return result;
		}

		private void FindPaths(GraphNode currentNode, List<GraphNode> currentPath, List<List<GraphNode>> result)
		{
			// The start node is tested too: with one neighbor the result is just the start, and
			// with none nothing is recorded.
			if (currentNode.Neighbors.Count == 1)
			{
				// достигли конечной точки, добавляем путь в результат
				result.Add(new List<GraphNode>(currentPath));
			}
			else
			{
				foreach (var neigbor in currentNode.Neighbors)
				{
					if (!currentPath.Contains(neigbor))
					{
						currentPath.Add(neigbor);
						FindPaths(neigbor, currentPath, result);
						currentPath.Remove(neigbor);
					}
				}
			}
		}
		private bool IsConnected(XYZ point1, XYZ point2)
		{
			return true;
		}
	}
}
