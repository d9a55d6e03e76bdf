/*
 * Reassigns model elements to the highest level whose elevation is at or below their actual height
 * and rewrites their offset to compensate. Levels are collected and sorted by elevation first.
 * Elements come from the current selection or, when nothing is selected, from a dialog offering
 * either every level-based element with geometry or a fresh pick. Each element then goes through a
 * parameter lookup with fallbacks, a height calculation, the level search and the write, and a
 * count of processed elements is reported at the end.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Forms;


namespace ZENVOBEX.ExtCommands.ZENVOBEX_SetParameter
{
    [Transaction(TransactionMode.Manual), Regeneration(RegenerationOption.Manual)]
    class SetAutoChangeLev
    {
        /// <summary>
        /// Moves elements to the highest level lying at or below their Z while adding the old
        /// level difference to the offset, so the element stays at the same height.
        /// </summary>
        public Result SetAutoChangeL(ExternalCommandData commandData, Command form)
        {

            UIDocument uidoc = commandData.Application.ActiveUIDocument;
            Document Doc = uidoc.Document;
            Selection selection = uidoc.Selection;
            List<Level> LevelCollector = new FilteredElementCollector(Doc).OfClass(typeof(Level)).Cast<Level>().ToList();
            // Ascending order matters: the level loop below appends matching levels in this order,
            // so the last entry it collects is the highest level not above the element.
            LevelCollector.Sort((x, y) => x.get_Parameter(BuiltInParameter.LEVEL_ELEV).AsDouble().CompareTo(
                        y.get_Parameter(BuiltInParameter.LEVEL_ELEV).AsDouble()));
            // Unless the form closed with OK and the auto-level option is checked, nothing is read
            // from the selection and the result is Cancelled.
            if (form.DialogResult == DialogResult.OK && form.chekautolevel == true)
            {
                List<Element> selectedElements = new List<Element>();
                List<ElementId> selectedElementIds = selection.GetElementIds().ToList();
                foreach (ElementId selectedElementId in selectedElementIds)
                {
                    if (Doc.GetElement(selectedElementId) != null || Doc.GetElement(selectedElementId) is Group)
                    {
                        Element selectedElement = Doc.GetElement(selectedElementId);
                        selectedElements.Add(selectedElement);
                    }
                    else
                    {
                        continue;
                    }
                }
                // The test is on the raw selection ids, so the choice dialog appears only when
                // nothing at all was preselected.
                if (selectedElementIds.Count == 0)
                {
                    try
                    {
                        TaskDialogResult tResult = new TaskDialogResult();
                        TaskDialog taskDialog =
                            new TaskDialog("Параметризация уровней элементов")
                            {
                                CommonButtons = TaskDialogCommonButtons.Cancel
                            };
                        taskDialog.AddCommandLink(TaskDialogCommandLinkId.CommandLink1, "Обработать все элементы",
                            "Уровень будет записан у всех элементов");
                        taskDialog.AddCommandLink(TaskDialogCommandLinkId.CommandLink2, "Выбрать элементы",
                            "Уровень будет записан только у выбранных элементов");
                        tResult = taskDialog.Show();
                        if (tResult == TaskDialogResult.Cancel)
                        {
                            return Result.Cancelled;
                        }
                        if (tResult == TaskDialogResult.CommandLink1)
                        {
                            // The document-wide option takes every non-type, view-independent
                            // element that has a category, a location, a level id and geometry for
                            // default options.
                            selectedElements = new FilteredElementCollector(Doc)
                                .WhereElementIsNotElementType().WhereElementIsViewIndependent()
                                .ToElements().Where(e =>
                                    e.Category != null && e.Location != null
                                                       && e.LevelId != null && e.get_Geometry(new Options()) != null)
                                .ToList();
                        }
                        else if (tResult == TaskDialogResult.CommandLink2)
                        {
                            // Cancelling the pick throws an OperationCanceledException in Revit,
                            // which the catch below turns into a Cancelled result.
                            List<Reference> References = selection.PickObjects(ObjectType.Element).ToList();
                            foreach (var reference in References)
                            {
                                selectedElements.Add(Doc.GetElement(reference));
                            }
                        }
                    }
                    catch (Exception)
                    {
                        return Result.Cancelled;
                    }

                }

                // This scratch list of candidate levels is shared across elements, so it must be
                // emptied after each one for its last entry to belong to the current element.
                List<Level> levels = new List<Level>();
                // Counts elements that reach the end of processing, including ones already on the
                // right level and left unchanged.
                var count = 0;
                using (var transaction = new Transaction(Doc))
                {
                    // One transaction covers all elements, so every change is committed together
                    // at the end.
                    transaction.Start("Записать уровни");
                    foreach (Element element in selectedElements)
                    {

                        // Any exception not handled inside, such as a missing offset or level
                        // parameter or an element that is neither point-based nor an MEP curve,
                        // goes to the outer catch: the element is skipped and not counted.
                        try
                        {
                            Parameter level_offset_parameter = null;
                            Parameter level_key_parameter = null;
                            // The offset lookup tries the instance elevation, then the family base
                            // level offset, then the MEP offset parameter, and uses the first that
                            // exists.
                            level_offset_parameter =
                                element.get_Parameter(BuiltInParameter.INSTANCE_ELEVATION_PARAM);

                            if (level_offset_parameter == null)
                            {
                                level_offset_parameter =
                                    element.get_Parameter(BuiltInParameter.FAMILY_BASE_LEVEL_OFFSET_PARAM);
                                if (level_offset_parameter == null)
                                {
                                    level_offset_parameter =
                                        element.get_Parameter(BuiltInParameter.RBS_OFFSET_PARAM);
                                }
                            }

                            // The level lookup follows the same pattern: instance reference level,
                            // then family level, then MEP start level.
                            level_key_parameter = element.get_Parameter(BuiltInParameter.INSTANCE_REFERENCE_LEVEL_PARAM);

                            if (level_key_parameter == null)
                            {
                                level_key_parameter =
                                    element.get_Parameter(BuiltInParameter.FAMILY_LEVEL_PARAM);
                                if (level_key_parameter == null)
                                {
                                    level_key_parameter =
                                        element.get_Parameter(BuiltInParameter.RBS_START_LEVEL_PARAM);
                                }
                            }

                            LocationPoint locationPoint = null;

                            var elementZ_Location = 0.0;
                            try
                            {
                                // For elements without a point location the cast yields null and
                                // reading Point throws, which sends control to the catch.
                                locationPoint = element.Location as LocationPoint;
                                elementZ_Location = locationPoint.Point.Z;
                            }
                            catch
                            {
                                // MEP curves get their height as reference level elevation plus
                                // level offset; any other element type fails the cast here and is
                                // skipped by the outer catch.
                                elementZ_Location = (element as MEPCurve).ReferenceLevel.Elevation +
                                                    (element as MEPCurve).LevelOffset;
                            }

                            // The current level comes from LevelId, with a fallback to the family
                            // level parameter when LevelId does not resolve to a Level.
                            Level key_level = Doc.GetElement(element.LevelId) as Level;
                            if (key_level == null)
                            {
                                key_level = Doc.GetElement(element.get_Parameter(BuiltInParameter.FAMILY_LEVEL_PARAM).AsElementId()) as Level;    
                            }
                            var keylevelelevation = key_level.get_Parameter(BuiltInParameter.LEVEL_ELEV).AsDouble();

                            var elementElevation_beforechange_param =
                                level_offset_parameter.AsDouble();

                            // Collects every level at or below the element's height; for Z = 12
                            // with levels at 0, 10 and 20, levels 0 and 10 are collected and 10
                            // becomes the target.
                            foreach (Level level in LevelCollector)
                            {
                                var elevationLevel =
                                    level.get_Parameter(BuiltInParameter.LEVEL_ELEV)
                                        .AsDouble(); // считаем высоту с перебором бсех уровней 
                                // At or above, so an element exactly at a level's elevation
                                // stays on that level.
                                if (elementZ_Location >= elevationLevel)
                                {
                                    levels.Add(level);
                                }                            
                            }

                            try
                            {
                                // Compares display names, so an element already on the target
                                // level is left untouched but still counted.
                                if (level_key_parameter.AsValueString() != levels[levels.Count - 1].Name) // если новый уровень не равен старому уровне
                            {
                                    // Both branches compute old offset + current level elevation -
                                    // target level elevation, because Math.Abs does not change a
                                    // non-negative value. Example: offset 12 on a level at 0 with
                                    // the target level at 10 gives a new offset of 12 + 0 - 10 =
                                    // 2, keeping the element at 12.
                                    if (keylevelelevation >= 0)
                                    {
                                        level_key_parameter.Set(levels[levels.Count - 1].Id);
                                        level_offset_parameter.Set(elementElevation_beforechange_param + Math.Abs(keylevelelevation) - levels[levels.Count - 1].get_Parameter(BuiltInParameter.LEVEL_ELEV).AsDouble());

                                    }

                                    else if (0 > keylevelelevation)
                                    {
                                        level_key_parameter.Set(levels[levels.Count - 1].Id);
                                        level_offset_parameter.Set(elementElevation_beforechange_param + keylevelelevation - levels[levels.Count - 1].get_Parameter(BuiltInParameter.LEVEL_ELEV).AsDouble());
                                    }
                                }
                            }
                            catch
                            {
                                // An empty list, say an element below every level, makes the index
                                // throw; the list is cleared before continuing to the next element.
                                levels.Clear();
                                continue;
                            }

                            levels.Clear();
                            count++;
                        }
                        catch
                        {
                        }

                    }

                    transaction.Commit();
                }

                // Chooses the wording by count: a no-elements message for zero, then separate noun
                // forms for one, for two to four, and for every other count.
                if (count == 0) TaskDialog.Show("info", $"Элементы не выбраны");
                else if (count == 1) TaskDialog.Show("info", $"Обработан {count} элемент");
                else if (count >= 2 && count <= 4) TaskDialog.Show("info", $"Обработано {count} элемента");
                else TaskDialog.Show("info", $"Обработано {count} элементов");
                return Result.Succeeded;
            }
            else
            {
                return Result.Cancelled;
            }
        }
    }
}
