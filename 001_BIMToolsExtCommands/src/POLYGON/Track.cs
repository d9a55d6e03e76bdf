/*
 * Walks a chain of connected conduit and cable tray elements from a starting element, collecting
 * each element reached and summing curve lengths into Length. GetSectionsTrack takes the
 * connectors that GetValidConnectors finds on neighboring elements and adds each new owner. It
 * then recurses from the last one added. ElementOwnerId and Elements carry state between calls so
 * the walk does not turn back.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;

using System;
using System.Collections.Generic;
using System.Linq;

namespace BIMTools.ExtCommands.POLYGON
{
	public class Track
	{
		public double Length { get; set; } = 0;
		private int ElementOwnerId { get; set; }
		public Element StartElement { get; set; }
		public Element FinalElement { get; set; }
		public List<Element> Elements { get; set; } = [];
		public string CircuitName { get; set; }
		public string PanelName { get; set; }
		public void GetSectionsTrack(Element element, int cnt)
		{
			var el = element;
			var connectors = GetValidConnectors(element);
			// A single valid connector on either listed category returns before collecting
			// anything; the next line stops on another category regardless.
			if (connectors.Count == 1 && (element.Category.Id.IntegerValue == -2008132 || element.Category.Id.IntegerValue == -2008128)) return;
			if (el.Category.Id.IntegerValue == -2001040) return;
			foreach (var connector in connectors)
			{
				if (connector.AllRefs.Size == 0) continue;
				// Skips the element reached on the previous hop and any piece already collected,
				// so the walk does not turn back or circle.
				if (connector.Owner.Id.IntegerValue == ElementOwnerId) continue;
				if (Elements.Any(e => e.Id.IntegerValue == connector.Owner.Id.IntegerValue)) continue;
				try
				{
					// el ends the loop holding the last owner added, which becomes the next
					// starting element.
					el = connector.Owner;

					var ss = el.get_Parameter(BuiltInParameter.CURVE_ELEM_LENGTH);
					if (ss != null) Length += ss.AsDouble();

					Elements.Add(el);
				}
				catch (Exception) { return; }
			}
			// cnt counts calls: starting at 3 allows at most three, while a start below 1 never
			// reaches 1. Recursion also stops when nothing new was added.
			if (cnt != 1 && el.Id.IntegerValue != element.Id.IntegerValue)
			{
				--cnt;
				ElementOwnerId = element.Id.IntegerValue;
				var es = el;
				GetSectionsTrack(es, cnt);
			}
		}
		private List<Connector> GetConnectors(Element element)
		{
			var cons = new List<Connector>();
			if (element is FamilyInstance fi)
				cons = fi.MEPModel.ConnectorManager.Connectors.OfType<Connector>().ToList();

			else if (element is Conduit c) cons = c.ConnectorManager.Connectors.OfType<Connector>().ToList();
			return cons;
		}
		public List<Connector> GetValidConnectors(Element element)
		{
			return GetConnectors(element).SelectMany(c => c.AllRefs.OfType<Connector>()).Where(c => c.Domain == Domain.DomainCableTrayConduit).Where(c => !(c.ConnectorManager.Owner.Id.IntegerValue == element.Id.IntegerValue)).ToList();
		}
	}
}
