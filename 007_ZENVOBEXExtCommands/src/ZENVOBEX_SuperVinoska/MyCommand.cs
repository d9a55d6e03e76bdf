/*
 * Places one tag for each element of a displacement set in the active view, at a point the user
 * picks for that element. Targets come from the current selection, with displacement sets expanded
 * into their displaced elements and other elements kept as they are. If nothing is selected, they
 * come from a single displacement set picked through FilterFI. Each tag reuses the type of the
 * first IndependentTag in the model whose first local tagged element has the target's category
 * name. Each tag is created with a free leader end in its own transaction, and an unlocked 3D view
 * stops the command before anything is picked.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

namespace ZENVOBEX.ExtCommands.ZENVOBEX_SuperVinoska
{
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class Command : IExternalCommand
    {
        private readonly string Caption = "Супер выноска";

        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            UIDocument uiDoc = commandData.Application.ActiveUIDocument;
            Document doc = uiDoc.Document;
            Selection sel = uiDoc.Selection;
            ElementId viewId = doc.ActiveView.Id;

            // Only unlocked 3D views are refused; views that are not 3D pass straight through.
            if (doc.ActiveView is View3D && !(doc.ActiveView as View3D).IsLocked)
            {
                TaskDialog taskDialog = new TaskDialog(Caption)
                {
                    MainInstruction = "Супер выноска",
                    MainContent = "Заблокируйте 3D вид",
                    MainIcon = TaskDialogIcon.TaskDialogIconWarning
                };
                taskDialog.Show();
                return Result.Cancelled;
            }


            bool _exit = false;
            Reference r = null;
            Element eSharedElem = null;
            List<ElementId> IDs = new List<ElementId> { };
            // Both ways of collecting targets sit in this try, so a cancelled PickObject or any
            // other exception ends up in the catch below.
            try
            {
                //Набор уже устанолвен
                if (sel.GetElementIds().Count != 0)
                {
                    //Перебор выбранных элементов
                    List<ElementId> _IDs = sel.GetElementIds().ToList();
                    foreach (ElementId ID in _IDs)
                    {
                        //Проверка категорий выбранных элементов
                        if (doc.GetElement(ID) is DisplacementElement)
                        {
                            List<ElementId> innerIDs = (doc.GetElement(ID) as DisplacementElement).GetDisplacedElementIds().ToList();
                            foreach (ElementId innerID in innerIDs)
                            {
                                try
                                {
                                    // Nested family members, whose SuperComponent is set, are
                                    // skipped so that only top-level instances get tagged. For a
                                    // wall, the cast gives null and the property access throws, so
                                    // the catch adds the wall anyway.
                                    if ((doc.GetElement(innerID) as FamilyInstance).SuperComponent == null)
                                    {
                                        IDs.Add(innerID);
                                    }
                                }
                                catch
                                {
                                    IDs.Add(innerID);
                                }
                            }
                        }
                        else
                        {
                            IDs.Add(ID);
                        }
                    }
                    //Поиск набора, в котором находится выбранный элемент
                    eSharedElem = new FilteredElementCollector(doc, doc.ActiveView.Id).OfCategory(BuiltInCategory.OST_DisplacementElements)
                                                                                      .Where(d => (d as DisplacementElement).GetDisplacedElementIds().Contains(IDs.FirstOrDefault()))
                                                                                      .FirstOrDefault();
                }
                else
                {
                    // FilterFI lets the pick land only on displacement sets, and only as whole
                    // elements.
                    r = sel.PickObject(ObjectType.Element, new FilterFI(), "Выберите набор смещения");
                    eSharedElem = doc.GetElement(r);
                    List<ElementId> innerIDs = (eSharedElem as DisplacementElement).GetDisplacedElementIds().ToList();
                    foreach (ElementId innerID in innerIDs)
                    {
                        try
                        {
                            // Same rule as in the selection branch: nested family members are
                            // dropped, and elements that are not family instances are kept through
                            // the catch.
                            if ((doc.GetElement(innerID) as FamilyInstance).SuperComponent == null)
                            {
                                IDs.Add(innerID);
                            };
                        }
                        catch
                        {
                            IDs.Add(innerID);
                        }
                    }
                }
            }
            catch (Exception)
            {
                //Выход при нажатии на Esc
                if (Keyboard.IsKeyDown(Key.Escape))
                {
                    _exit = true;
                    return Result.Succeeded;
                }
                // Without Escape held, the command ends as Cancelled; nothing has been changed yet
                // at this point.
                return Result.Cancelled;
            }

            // Targets are handled in list order, and each tag is committed before the next pick,
            // so an early exit keeps every tag already placed.
            foreach (ElementId id in IDs)
            {
                Element elem = doc.GetElement(id);
                Reference elemRef = new Reference(elem);
                Element eTag = null;
                //Поиск марки выбранной категорий
                try
                {
                    // The search covers every IndependentTag in the document, not just the active
                    // view, and compares categories by name. A target with no category throws
                    // inside the lambda and is skipped.
                    eTag = new FilteredElementCollector(doc)
                                                    .OfClass(typeof(IndependentTag))
                                                    .Where(x => (x as IndependentTag).GetTaggedLocalElements().FirstOrDefault()?.Category?.Name == elem.Category.Name)
                                                    .FirstOrDefault();
                }
                catch
                {
                    // Tags with no local host are passed over; any other failure in the search
                    // skips the element.
                    continue;
                }
                ElementId TagTypeId = null;
                //Марка не найдена
                if (eTag == null)
                {
                    // The warning appears once for each target whose category has no existing tag,
                    // and the loop then moves on to the next target.
                    TaskDialog taskDialog1 = new TaskDialog(Caption)
                    {
                        MainInstruction = "Супер выноска",
                        MainContent = "В модели отсутствует марка выбранной категории",
                        MainIcon = TaskDialogIcon.TaskDialogIconWarning
                    };
                    taskDialog1.Show();
                    continue;
                }
                TagTypeId = eTag.GetTypeId();

                TagOrientation TagOrientation = TagOrientation.Horizontal;

                XYZ TagHeadPosition = null;
                try
                {
                    // The picked point is passed to Create and is also written back to the tag
                    // head after regeneration.
                    TagHeadPosition = uiDoc.Selection.PickPoint("Выберите точку вставки");
                }
                catch
                {
                    // A failed or cancelled pick ends the command; tags placed so far stay.
                    if (Keyboard.IsKeyDown(Key.Escape))
                    {
                        _exit = true;
                        return Result.Succeeded;
                    }
                    return Result.Succeeded;
                }

                IndependentTag newTag = null;
                using (Transaction t = new Transaction(doc, "Создать супер выноску"))
                {
                    t.Start();
                    // The reference is built from the element itself, and true adds a leader.
                    newTag = IndependentTag.Create(doc, TagTypeId, viewId, elemRef, true, TagOrientation, TagHeadPosition);
                    newTag.LeaderEndCondition = LeaderEndCondition.Free;
                    doc.Regenerate();
                    XYZ norm = null;
                    // This is the midpoint of a straight line element, or the insertion point of a
                    // point-based one; other location types leave it null. The value
                    // is not used.
                    try
                    {
                        // Worked example: end points (0,0,0) and (10,4,0) give (5,2,0). A curve
                        // that is not a Line makes the cast null, which throws and falls through
                        // to the LocationPoint attempt.
                        norm = ((((((elem.Location as LocationCurve).Curve as Line).GetEndPoint(0) + (elem.Location as LocationCurve).Curve.GetEndPoint(1))) / 2));
                    }
                    catch
                    {
                        norm = ((elem.Location as LocationPoint)?.Point);

                    }

                    // The head is set again to the picked point after the document has been
                    // regenerated inside the same transaction.
                    newTag.TagHeadPosition = TagHeadPosition;
                    t.Commit();
                }

                //Выход при нажатии на Esc
                if (Keyboard.IsKeyDown(Key.Escape))
                {
                    // Escape is checked after each commit, so holding it stops the command before
                    // the next pick while keeping the tag just created.
                    _exit = true;
                    return Result.Succeeded;
                }
            }
            return Result.Succeeded;
        }


    }
    /// <summary>
    /// Selection filter that accepts only DisplacementElement objects.
    /// </summary>
    internal class FilterFI : ISelectionFilter
    {
        public bool AllowElement(Element elem)
        {
            if (elem is DisplacementElement)
            {
                return true;
            }

            return false;
        }
        public bool AllowReference(Reference reference, XYZ position)
        {
            // Every sub-element reference is refused, so a pick can only return a whole
            // displacement set.
            return false;
        }
    }
}
