/*
 * Selection filter for the pick in Command that accepts elements whose name matches one of the two
 * breaker annotation families.
 */
#region Namespaces
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;

#endregion

namespace ZENVOBEX.ExtCommands.ZENVOBEX_AreaCalculate
{
    internal class Filter : ISelectionFilter
    {
        public bool AllowElement(Element elem)
        {
            if (elem.Name.Equals("CYNENIA_2D автоматический выключатель_ВРУ") || elem.Name.Equals("CYNENIA_2D автоматический выключатель_Щит"))
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Rejecting every reference leaves element picking to AllowElement alone.
        /// </summary>
        public bool AllowReference(Reference reference, XYZ position)
        {
            return false;
        }
    }
}
