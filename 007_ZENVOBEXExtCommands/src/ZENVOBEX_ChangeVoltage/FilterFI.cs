/*
 * Restricts interactive picking to whole elements in the electrical fixture or electrical
 * equipment categories, and never allows picking references such as faces.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI.Selection;

#nullable disable
namespace ZENVOBEX.ExtCommands.ZENVOBEX_ChangeVoltage
{
  internal class FilterFI : ISelectionFilter
  {
    public bool AllowElement(Element elem)
    {
      return elem.Category.Id.IntegerValue == (int) BuiltInCategory.OST_ElectricalFixtures || elem.Category.Id.IntegerValue == (int) BuiltInCategory.OST_ElectricalEquipment;
    }

    public bool AllowReference(Reference reference, XYZ position) => false;
  }
}
