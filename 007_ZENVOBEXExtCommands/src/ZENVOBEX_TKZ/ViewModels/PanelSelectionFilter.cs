using Autodesk.Revit.DB;
using Autodesk.Revit.UI.Selection;

namespace ZENVOBEX.ExtCommands.ZENVOBEX_TKZ.ViewModels
{
    /// <summary>
    /// фильтр для выбора ЩР
    /// </summary>
    public class PanelSelectionFilter : ISelectionFilter
    {
        public bool AllowElement(Element element)
        {
            // Both name checks must match exactly, and the panel-name check runs only after one
            // matches; an element with that name but no such parameter is rejected.
            if ((element.Name.Equals("CYNENIA_Щит распределительный") ||
                 element.Name.Equals("CYNENIA_Панель распределительная")) &&
                !string.IsNullOrEmpty(element.LookupParameter("Имя панели")?.AsString()))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returning false means references, faces or points can never be picked with this filter.
        /// </summary>
        public bool AllowReference(Reference refer, XYZ point) => false;
    }
}
