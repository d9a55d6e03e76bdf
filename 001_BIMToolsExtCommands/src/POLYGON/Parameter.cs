/*
 * Plain holder pairing a name with a Revit ForgeTypeId.
 */
using Autodesk.Revit.DB;

namespace BIMTools.ExtCommands.POLYGON
{
	public class Parameter
	{
		public string Name { get; set; }
		public ForgeTypeId Type { get; set; }
	}
}
