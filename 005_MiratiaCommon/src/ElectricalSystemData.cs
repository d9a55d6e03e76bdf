/*
 * Groups a Revit electrical system with its name, panel, slot number and a list of family
 * instances; each is a settable property, and Elements starts null.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;

namespace Miratia.Common
{
    public class ElectricalSystemData
    {
        public string ElectricalSystemName { get; set; }
        public ElectricalSystem ElectricalSystem { get; set; }
        public int SlotNumber { get; set; }
        public FamilyInstance Panel { get; set; }
        public List<FamilyInstance> Elements { get; set; }
    }
}
