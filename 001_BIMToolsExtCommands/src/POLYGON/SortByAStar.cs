using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BIMTools.ExtCommands.POLYGON
{
	public class SortByAStar
	{
		/// <summary>
		/// Picks the open node with the lowest accumulated distance each round and returns
		/// positions in the order they were taken, starting point first, stopping once the list
		/// holds it and every point.
		/// </summary>
		public List<XYZ> Sort(XYZ startingPoint, List<XYZ> points)
		{
			var list = new List<XYZ>();
			var open = new List<Node>();
			var closed = new List<Node>();

			// Создаем начальный узел в точке startingPoint с значением 'cost' равным 0
			var startingNode = new Node();
			startingNode.Position = startingPoint;
			startingNode.Cost = 0;
			open.Add(startingNode);

			while (open.Count > 0)
			{
				// Ищем узел с минимальным значением 'cost' в списке 'open'
				var currentNode = open[0];
				var minIndex = 0;
				for (int i = 1; i < open.Count; i++)
				{
					if (open[i].Cost < currentNode.Cost)
					{
						currentNode = open[i];
						minIndex = i;
					}
				}
				// Переносим найденный узел из списка 'open' в список 'closed'
				open.RemoveAt(minIndex);
				closed.Add(currentNode);
				// Если узел не был добавлен в список 'list' или его позиция отличается от последней добавленной точки
				if (list.Count == 0 || CalculateDistance(list[list.Count - 1], currentNode.Position) > 0)
				{
					// Добавляем позицию узла в список 'list'
					list.Add(currentNode.Position);
				}

				// Если в списке 'list' уже все точки и начальная, то завершаем цикл
				if (list.Count == points.Count + 1) break;

				foreach (var neighborPoint in points)
				{
					// Пропускаем соседнюю точку, если она уже была посещена
					if (list.Contains(neighborPoint) || closed.Any(n => n.Position == neighborPoint))
					{
						continue;
					}
					double cost = currentNode.Cost + CalculateDistance(currentNode.Position, neighborPoint);
					Node neighborNode = open.FirstOrDefault(n => n.Position == neighborPoint);
					// Если соседней точки еще нет в списке 'open', то добавляем ее
					if (neighborNode == null)
					{
						neighborNode = new Node { Position = neighborPoint };
						open.Add(neighborNode);
					}
					else if (cost >= neighborNode.Cost)
					{
						// Если соседней точки уже есть в списке 'open' и ее стоимость больше или равна текущей
						// то пропускаем ее
						continue;
					}
					// Обновляем стоимость точки
					neighborNode.Cost = cost;
				}
			}
			return list;
		}

		// Метод для расчета расстояния между точками
		private double CalculateDistance(XYZ point1, XYZ point2)
		{
			double dx = point2.X - point1.X;
			double dy = point2.Y - point1.Y;
			double dz = point2.Z - point1.Z;
			return Math.Sqrt(dx * dx + dy * dy + dz * dz);
		}
	}

	// Класс для представления точки в графе
	public class Node
	{
		// Координата точки
		public XYZ Position { get; set; }
		// Стоимость перехода из начальной точки в текущую
		public double Cost { get; set; }
	}
}
