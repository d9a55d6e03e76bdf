/*
 * A selection filter used during interactive picking: it accepts only family instances with an MEP
 * model that belong to at least one electrical system. It rejects every reference, so only whole
 * elements can be picked.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI.Selection;

namespace ZENVOBEX.ExtCommands.ZENVOBEX_CopyElement
{
    class FilterFI : ISelectionFilter
    {
        /// <summary>
        /// фильтр по семейству
        /// </summary>
        public bool AllowElement(Element elem)
        {
            var family = elem as FamilyInstance;
            if (family != null && family.MEPModel != null && family.MEPModel.GetElectricalSystems() != null && family.MEPModel.GetElectricalSystems().Count > 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// предложение выбора ссылки
        /// </summary>
        public bool AllowReference(Reference reference, XYZ position)
        {
            return false;
        }
    }
}
