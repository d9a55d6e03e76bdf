/*
 * Shows an element, looked up by the text in the form's textBox_viewlinkelem, in a dedicated 3D
 * view. Inside one transaction it reuses or creates the 3D view named CYNENIA_3D. It sets that
 * view's section box to the box FilterElement_ID.Find_element returns for either a linked document
 * or the host document. It then detaches the view template and turns the section box on at fine
 * detail. The view is made active only after the commit.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace ZENVOBEX.ExtCommands.ZENVOBEX_ViewLinkElement
{
    [TransactionAttribute(TransactionMode.Manual)]
    class ViewLinkElem
    {
        /// <summary>
        /// link_checked chooses where to search: when non-null, that link's document is searched;
        /// when null, the host document is searched.
        /// </summary>
        public static Autodesk.Revit.UI.
            Result
            Viewlinkelement(UIDocument uidoc, RevitLinkInstance link_checked, Command form)
        {
            Miratia.Common.MainService.SetCulture();
            Autodesk.Revit.DB.
                Document doc = uidoc.Document;
            View3D view3D;
            using (Transaction t = new Transaction(doc))
            {
                t.Start("Показать элемент в связи");

                try
                {
                    // First() throws when no 3D view is named CYNENIA_3D, so the catch below creates
                    // that view. A later run reuses it instead of making another.
                    view3D = new FilteredElementCollector(doc)
                        .OfClass(typeof(View3D))
                        .Cast<View3D>()
                        .Where(t => t.Name.Equals("CYNENIA_3D"))
                        .First();
                }
                catch (Exception)
                {
                    // A newly created view takes the first 3D view family type that the collector
                    // yields.
                    ViewFamilyType result = new FilteredElementCollector(doc)
                        .OfClass(typeof(ViewFamilyType))
                        .Cast<ViewFamilyType>()
                        .FirstOrDefault(x => x.ViewFamily == ViewFamily.ThreeDimensional);

                    view3D = View3D.CreateIsometric(doc, result.Id);
                    // Имя 
                    Parameter p = view3D.get_Parameter(BuiltInParameter.VIEW_NAME);

                    p.Set("CYNENIA_3D");

                }

                if (link_checked != null)
                {
                    // Only the origin of the link's total transform is passed, so any rotation of
                    // the link is not given to Find_element.
                    view3D.SetSectionBox(FilterElement_ID.Find_element(
        link_checked.GetLinkDocument(), form.textBox_viewlinkelem.Text,
        link_checked.GetTotalTransform().Origin));

                }
                else
                {
                    view3D.SetSectionBox(FilterElement_ID.Find_element(doc, form.textBox_viewlinkelem.Text));
                }

                // Clearing the template first leaves the section box and detail level set below
                // under the view's own control.
                view3D.get_Parameter(BuiltInParameter.VIEW_TEMPLATE).Set(ElementId.InvalidElementId);
                view3D.IsSectionBoxActive = true;
                view3D.DetailLevel = ViewDetailLevel.Fine;

                t.Commit();
            }
            //открыть вид
            uidoc.ActiveView = view3D;
            return Result.Succeeded;
        }
    }
}
