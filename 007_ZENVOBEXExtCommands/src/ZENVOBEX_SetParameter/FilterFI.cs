/*
 * Restricts interactive picking to family instances whose type name, read from the built-in model
 * type name parameter, contains one of four fixed substrings or equals one exact name. References
 * such as faces or edges are never accepted, so only whole elements can be picked.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using GalaSoft.MvvmLight.Command;
using System;
using System.Linq;
using System.Windows.Forms;

namespace ZENVOBEX.ExtCommands.ZENVOBEX_SetParameter
{
    class FilterFI : ISelectionFilter
    {
        public bool AllowElement(Element elem)
        {
            FamilyInstance curElem = elem as FamilyInstance;
            if (curElem == null) return false;
            if (get_Name(curElem).Contains("CYNENIA_Коробка_установочная_КУ1301")
                || get_Name(curElem).Contains("CYNENIA_GM_Подрезка")
                || get_Name(curElem).Contains("Пересечение_Стена")
                || get_Name(curElem).Contains("CYNENIA_EF_п_Рамка")
                || get_Name(curElem) == "CYNENIA_EF_о_КУ_C_сп")
                return true;
            return false;
        }

        public bool AllowReference(Reference reference, XYZ position)
        {
            return false;
        }

        /// <summary>
        /// Returns the type name as its display string; AllowElement calls it once for each pattern
        /// it tests.
        /// </summary>
        public static string get_Name(FamilyInstance FI)
        {
            return FI.get_Parameter(BuiltInParameter.ALL_MODEL_TYPE_NAME).AsValueString();
        }
    }
}
