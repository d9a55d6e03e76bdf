/*
 * Turns an element id string into a padded bounding box in the active view by trying a fixed
 * sequence of element classes, plus one category, until one lookup succeeds. Both Find_element
 * overloads walk the same nested try/catch chain of twenty lookups. Each lookup collects one
 * class, keeps the elements that have a view box and whose id text matches, takes the first, and
 * widens its box by one unit per axis through point_wider and point_below. An empty match makes
 * First throw, and the catch moves on to the next lookup. If every lookup fails, an error dialog
 * appears and a fixed unit box is returned.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB.Structure;

namespace ZENVOBEX.ExtCommands.ZENVOBEX_ViewLinkElement
{
    /// <summary>
    /// Holds only static helpers and no fields. Every call builds new collectors against the given
    /// document, so each result reflects the document and its active view at the moment of the
    /// call.
    /// </summary>
    class FilterElement_ID
    {
        /// <summary>
        /// Returns the element's active-view box, padded by one unit on each side and then
        /// translated by origin. id_string must equal ElementId.ToString() exactly, for example
        /// "123456"; text with spaces or leading zeros matches nothing. Example: a box from
        /// (10,20,0) to (12,25,3) with origin (100,0,0) becomes Min (109,19,-1) and Max (113,26,4).
        /// </summary>
        public static BoundingBoxXYZ Find_element(Document doc, string id_string, XYZ origin)
        {
            // One result object is shared by all branches of the chain. Each successful branch
            // writes both Max and Min before it returns, so any value left by a branch that threw
            // partway is overwritten. Only the corners are set; the Transform of the element's own
            // box is never copied into result.
            BoundingBoxXYZ result = new BoundingBoxXYZ();
            // Exceptions choose the branch here. Any exception inside a try, not only the one
            // First throws on an empty list, sends control to the next class in the chain. The
            // first class that yields a match wins, so the order of the nested blocks is the
            // search order.
            try
            {//фильтр для FamilyInstance
                // The predicate computes the active-view box before it compares ids, so a box is
                // requested for every FamilyInstance in the document, not just the matching one.
                // Elements whose view box is null are dropped, and such an element is treated here
                // as not found. The id test is an ordinal, case-sensitive string comparison.
                List<FamilyInstance> elements = new FilteredElementCollector(doc).OfClass(typeof(FamilyInstance)).Cast<FamilyInstance>().Where(e => e.get_BoundingBox(doc.ActiveView) != null && e.Id.ToString().Equals(id_string)).ToList();
                // First throws InvalidOperationException when the list is empty, which is how a
                // miss reaches the Wall attempt below. Element ids are unique within a document,
                // so at most one element can match.
                FamilyInstance element = elements.First();
                // The box is requested again instead of being reused from the filter, and the
                // padding is applied before the shift. Example: Max (12,25,3) becomes (13,26,4)
                // through point_wider, then (113,26,4) after adding origin (100,0,0).
                result.Max = point_wider(element.get_BoundingBox(doc.ActiveView).Max) + origin;
                // Min goes through the mirror step, so the box grows by two units along each axis
                // in total. Revit's internal length unit is the foot, so that is one foot of
                // margin on every side. Example: Min (10,20,0) becomes (9,19,-1), then (109,19,-1)
                // with origin (100,0,0).
                result.Min = point_below(element.get_BoundingBox(doc.ActiveView).Min) + origin;
                return result;
            }
            catch (Exception)
            {//фильтр для Wall
                try
                {
                    // This is reached only after the FamilyInstance lookup threw. Each attempt
                    // creates a new collector, so every miss costs a full scan of that class. An
                    // id that matches nothing therefore scans the document twenty times before the
                    // dialog appears.
                    List<Wall> elements = new FilteredElementCollector(doc).OfClass(typeof(Wall)).Cast<Wall>().Where(e => e.get_BoundingBox(doc.ActiveView) != null && e.Id.ToString().Equals(id_string)).ToList();
                    // An empty Wall list throws here and control passes to the Conduit attempt.
                    Wall element = elements.First();
                    result.Max = point_wider(element.get_BoundingBox(doc.ActiveView).Max) + origin;
                    result.Min = point_below(element.get_BoundingBox(doc.ActiveView).Min) + origin;
                    return result;
                }
                catch (Exception)
                {//фильтр для Conduit
                    try
                    {
                        // The predicate and corner handling are the same as in the branches above;
                        // only the class passed to OfClass and Cast changes. To support another
                        // class, add one more try/catch at this nesting pattern before the final
                        // fallback, and make the same change in the overload without origin.
                        List<Conduit> elements = new FilteredElementCollector(doc).OfClass(typeof(Conduit)).Cast<Conduit>().Where(e => e.get_BoundingBox(doc.ActiveView) != null && e.Id.ToString().Equals(id_string)).ToList();
                        Conduit element = elements.First();
                        result.Max = point_wider(element.get_BoundingBox(doc.ActiveView).Max) + origin;
                        result.Min = point_below(element.get_BoundingBox(doc.ActiveView).Min) + origin;
                        return result;
                    }
                    catch (Exception)
                    {//фильтр для CableTray
                        try
                        {
                            // Cable trays are queried with the same id-and-box test. A tray that
                            // has no box in the active view falls through to the later classes
                            // even though its id matches.
                            List<CableTray> elements = new FilteredElementCollector(doc).OfClass(typeof(CableTray)).Cast<CableTray>().Where(e => e.get_BoundingBox(doc.ActiveView) != null && e.Id.ToString().Equals(id_string)).ToList();
                            CableTray element = elements.First();
                            result.Max = point_wider(element.get_BoundingBox(doc.ActiveView).Max) + origin;
                            result.Min = point_below(element.get_BoundingBox(doc.ActiveView).Min) + origin;
                            return result;
                        }
                        catch (Exception)
                        {//фильтр для Pipe
                            try
                            {
                                // Pipes follow the same rule: the first element of the list is
                                // padded and shifted, and an empty list throws into the Duct
                                // attempt.
                                List<Pipe> elements = new FilteredElementCollector(doc).OfClass(typeof(Pipe)).Cast<Pipe>().Where(e => e.get_BoundingBox(doc.ActiveView) != null && e.Id.ToString().Equals(id_string)).ToList();
                                Pipe element = elements.First();
                                result.Max = point_wider(element.get_BoundingBox(doc.ActiveView).Max) + origin;
                                result.Min = point_below(element.get_BoundingBox(doc.ActiveView).Min) + origin;
                                return result;
                            }
                            catch (Exception)
                            {//фильтр для Duct
                                try
                                {
                                    // Ducts use the same test. Any exception thrown while reading
                                    // the box, not just an empty list, also moves the search on to
                                    // the next class.
                                    List<Duct> elements = new FilteredElementCollector(doc).OfClass(typeof(Duct)).Cast<Duct>().Where(e => e.get_BoundingBox(doc.ActiveView) != null && e.Id.ToString().Equals(id_string)).ToList();
                                    Duct element = elements.First();
                                    result.Max = point_wider(element.get_BoundingBox(doc.ActiveView).Max) + origin;
                                    result.Min = point_below(element.get_BoundingBox(doc.ActiveView).Min) + origin;
                                    return result;
                                }
                                catch (Exception)
                                {//фильтр для RoofBase
                                    try
                                    {
                                        // Roofs are queried with RoofBase as the class filter,
                                        // using the same null-box and id checks as the branches
                                        // above.
                                        List<RoofBase> elements = new FilteredElementCollector(doc).OfClass(typeof(RoofBase)).Cast<RoofBase>().Where(e => e.get_BoundingBox(doc.ActiveView) != null && e.Id.ToString().Equals(id_string)).ToList();
                                        RoofBase element = elements.First();
                                        result.Max = point_wider(element.get_BoundingBox(doc.ActiveView).Max) + origin;
                                        result.Min = point_below(element.get_BoundingBox(doc.ActiveView).Min) + origin;
                                        return result;
                                    }
                                    catch (Exception)
                                    {//фильтр для Ceiling
                                        try
                                        {
                                            // Ceilings use the same test; a miss moves on to
                                            // FlexPipe.
                                            List<Ceiling> elements = new FilteredElementCollector(doc).OfClass(typeof(Ceiling)).Cast<Ceiling>().Where(e => e.get_BoundingBox(doc.ActiveView) != null && e.Id.ToString().Equals(id_string)).ToList();
                                            Ceiling element = elements.First();
                                            result.Max = point_wider(element.get_BoundingBox(doc.ActiveView).Max) + origin;
                                            result.Min = point_below(element.get_BoundingBox(doc.ActiveView).Min) + origin;
                                            return result;
                                        }
                                        catch (Exception)
                                        {//фильтр для FlexPipe
                                            try
                                            {
                                                // Flexible pipes use the same pattern; the element
                                                // found is padded by one unit per axis and
                                                // translated by origin.
                                                List<FlexPipe> elements = new FilteredElementCollector(doc).OfClass(typeof(FlexPipe)).Cast<FlexPipe>().Where(e => e.get_BoundingBox(doc.ActiveView) != null && e.Id.ToString().Equals(id_string)).ToList();
                                                FlexPipe element = elements.First();
                                                result.Max = point_wider(element.get_BoundingBox(doc.ActiveView).Max) + origin;
                                                result.Min = point_below(element.get_BoundingBox(doc.ActiveView).Min) + origin;
                                                return result;
                                            }
                                            catch (Exception)
                                            {//фильтр для FlexDuct
                                                try
                                                {
                                                    // Flexible ducts use the same pattern. This is the
                                                    // tenth lookup, so an id reaching this point has
                                                    // already missed nine class scans.
                                                    List<FlexDuct> elements = new FilteredElementCollector(doc).OfClass(typeof(FlexDuct)).Cast<FlexDuct>().Where(e => e.get_BoundingBox(doc.ActiveView) != null && e.Id.ToString().Equals(id_string)).ToList();
                                                    FlexDuct element = elements.First();
                                                    result.Max = point_wider(element.get_BoundingBox(doc.ActiveView).Max) + origin;
                                                    result.Min = point_below(element.get_BoundingBox(doc.ActiveView).Min) + origin;
                                                    return result;
                                                }
                                                catch (Exception)
                                                {//фильтр для Stairs

                                                    try
                                                    {
                                                        // Stairs use the same test. The separate StairsRun
                                                        // attempt further down is reached only if nothing of
                                                        // this class, or of any class in between, matches.
                                                        List<Stairs> elements = new FilteredElementCollector(doc).OfClass(typeof(Stairs)).Cast<Stairs>().Where(e => e.get_BoundingBox(doc.ActiveView) != null && e.Id.ToString().Equals(id_string)).ToList();
                                                        Stairs element = elements.First();
                                                        result.Max = point_wider(element.get_BoundingBox(doc.ActiveView).Max) + origin;
                                                        result.Min = point_below(element.get_BoundingBox(doc.ActiveView).Min) + origin;
                                                        return result;
                                                    }
                                                    catch (Exception)
                                                    {//фильтр для RailingType
                                                        try
                                                        {
                                                            // The class filter here is RailingType, with the
                                                            // same null-box and id checks; any exception in this
                                                            // block continues to Floor.
                                                            List<RailingType> elements = new FilteredElementCollector(doc).OfClass(typeof(RailingType)).Cast<RailingType>().Where(e => e.get_BoundingBox(doc.ActiveView) != null && e.Id.ToString().Equals(id_string)).ToList();
                                                            RailingType element = elements.First();
                                                            result.Max = point_wider(element.get_BoundingBox(doc.ActiveView).Max) + origin;
                                                            result.Min = point_below(element.get_BoundingBox(doc.ActiveView).Min) + origin;
                                                            return result;
                                                        }
                                                        catch (Exception)
                                                        {//фильтр для Floor
                                                            try
                                                            {
                                                                // Floors use the same pattern. Because the Ceiling
                                                                // lookup comes earlier in the chain, an element
                                                                // matched there never gets here.
                                                                List<Floor> elements = new FilteredElementCollector(doc).OfClass(typeof(Floor)).Cast<Floor>().Where(e => e.get_BoundingBox(doc.ActiveView) != null && e.Id.ToString().Equals(id_string)).ToList();
                                                                Floor element = elements.First();
                                                                result.Max = point_wider(element.get_BoundingBox(doc.ActiveView).Max) + origin;
                                                                result.Min = point_below(element.get_BoundingBox(doc.ActiveView).Min) + origin;
                                                                return result;
                                                            }
                                                            catch (Exception)
                                                            {//фильтр для Beam   
                                                                try
                                                                {
                                                                    // The class queried here is BeamSystem. The result
                                                                    // is padded and translated like every other branch.
                                                                    List<BeamSystem> elements = new FilteredElementCollector(doc).OfClass(typeof(BeamSystem)).Cast<BeamSystem>().Where(e => e.get_BoundingBox(doc.ActiveView) != null && e.Id.ToString().Equals(id_string)).ToList();
                                                                    BeamSystem element = elements.First();
                                                                    result.Max = point_wider(element.get_BoundingBox(doc.ActiveView).Max) + origin;
                                                                    result.Min = point_below(element.get_BoundingBox(doc.ActiveView).Min) + origin;
                                                                    return result;
                                                                }
                                                                catch (Exception)
                                                                {//фильтр для Ramps
                                                                    try
                                                                    {
                                                                        // This is the only lookup that filters by built-in
                                                                        // category instead of class, so any element in the
                                                                        // Ramps category can match, whatever its class,
                                                                        // provided it passes the same box and id test. The
                                                                        // collector already yields Element, so no Cast is
                                                                        // needed.
                                                                        List<Element> elements = new FilteredElementCollector(doc).OfCategory(BuiltInCategory.OST_Ramps).Where(e => e.get_BoundingBox(doc.ActiveView) != null && e.Id.ToString().Equals(id_string)).ToList();
                                                                        // With a category filter the list can still be
                                                                        // empty; First then throws and the search moves on
                                                                        // to groups.
                                                                        Element element = elements.First();
                                                                        result.Max = point_wider(element.get_BoundingBox(doc.ActiveView).Max) + origin;
                                                                        result.Min = point_below(element.get_BoundingBox(doc.ActiveView).Min) + origin;
                                                                        return result;
                                                                    }
                                                                    catch (Exception)
                                                                    {//фильтр для Groups
                                                                        try
                                                                        {
                                                                            // Groups use the same test; the box comes from the
                                                                            // group element as a whole.
                                                                            List<Group> elements = new FilteredElementCollector(doc).OfClass(typeof(Group)).Cast<Group>().Where(e => e.get_BoundingBox(doc.ActiveView) != null && e.Id.ToString().Equals(id_string)).ToList();
                                                                            Group element = elements.First();
                                                                            result.Max = point_wider(element.get_BoundingBox(doc.ActiveView).Max) + origin;
                                                                            result.Min = point_below(element.get_BoundingBox(doc.ActiveView).Min) + origin;
                                                                            return result;
                                                                        }
                                                                        catch (Exception)
                                                                        {//фильтр для StairsRun

                                                                            try
                                                                            {
                                                                                // Stair runs use the same pattern and are reached
                                                                                // only after the Stairs lookup above missed.
                                                                                List<StairsRun> elements = new FilteredElementCollector(doc).OfClass(typeof(StairsRun)).Cast<StairsRun>().Where(e => e.get_BoundingBox(doc.ActiveView) != null && e.Id.ToString().Equals(id_string)).ToList();
                                                                                StairsRun element = elements.First();
                                                                                result.Max = point_wider(element.get_BoundingBox(doc.ActiveView).Max) + origin;
                                                                                result.Min = point_below(element.get_BoundingBox(doc.ActiveView).Min) + origin;
                                                                                return result;
                                                                            }
                                                                            catch (Exception)
                                                                            {//фильтр для Railing

                                                                                try
                                                                                {
                                                                                    // Railings use the same pattern; the earlier
                                                                                    // RailingType lookup does not stop this one from
                                                                                    // running on a miss.
                                                                                    List<Railing> elements = new FilteredElementCollector(doc).OfClass(typeof(Railing)).Cast<Railing>().Where(e => e.get_BoundingBox(doc.ActiveView) != null && e.Id.ToString().Equals(id_string)).ToList();
                                                                                    Railing element = elements.First();
                                                                                    result.Max = point_wider(element.get_BoundingBox(doc.ActiveView).Max) + origin;
                                                                                    result.Min = point_below(element.get_BoundingBox(doc.ActiveView).Min) + origin;
                                                                                    return result;
                                                                                }
                                                                                catch (Exception)
                                                                                {//фильтр для DuctInsulation

                                                                                    try
                                                                                    {
                                                                                        // Duct insulation uses the same test. A match is
                                                                                        // padded and translated exactly like the host
                                                                                        // classes above.
                                                                                        List<DuctInsulation> elements = new FilteredElementCollector(doc).OfClass(typeof(DuctInsulation)).Cast<DuctInsulation>().Where(e => e.get_BoundingBox(doc.ActiveView) != null && e.Id.ToString().Equals(id_string)).ToList();
                                                                                        DuctInsulation element = elements.First();
                                                                                        result.Max = point_wider(element.get_BoundingBox(doc.ActiveView).Max) + origin;
                                                                                        result.Min = point_below(element.get_BoundingBox(doc.ActiveView).Min) + origin;
                                                                                        return result;
                                                                                    }
                                                                                    catch (Exception)
                                                                                    {//фильтр для PipeInsulation

                                                                                        try
                                                                                        {
                                                                                            // This is the last class tried. Any exception here
                                                                                            // drops to the fallback dialog.
                                                                                            List<PipeInsulation> elements = new FilteredElementCollector(doc).OfClass(typeof(PipeInsulation)).Cast<PipeInsulation>().Where(e => e.get_BoundingBox(doc.ActiveView) != null && e.Id.ToString().Equals(id_string)).ToList();
                                                                                            PipeInsulation element = elements.First();
                                                                                            result.Max = point_wider(element.get_BoundingBox(doc.ActiveView).Max) + origin;
                                                                                            result.Min = point_below(element.get_BoundingBox(doc.ActiveView).Min) + origin;
                                                                                            return result;
                                                                                        }
                                                                                        catch (Exception)
                                                                                        { 
                                                                                            // A modal Revit task dialog with the title "Error"
                                                                                            // and the message "Element cannot be shown" blocks
                                                                                            // until the user closes it. Execution continues only
                                                                                            // after that, and the method still returns a box
                                                                                            // instead of throwing.
                                                                                            Autodesk.Revit.UI.TaskDialog.Show("Ошибка", "Элемент не может быть показан ");
                                                                                            // The fallback box runs from (0,0,0) to (1,1,1). It
                                                                                            // is neither padded nor translated by origin, so the
                                                                                            // caller gets the same unit cube whatever origin was
                                                                                            // passed, and it can tell this outcome apart only by
                                                                                            // those corners.
                                                                                            result.Max = new XYZ(1, 1, 1);
                                                                                            result.Min = new XYZ(0, 0, 0);
                                                                                            return result;
                                                                                        }
                                                                                    }
                                                                                }
                                                                            }

                                                                        }
                                                                    }
                                                                }

                                                            }

                                                        }
                                                    }
                                                }
                                            }
                                        }

                                    }
                                }

                            }
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Runs the same twenty-step chain as the overload above, with the same order, filters and
        /// fallback, but leaves the padded corners in the coordinates that get_BoundingBox returns.
        /// Example: a box from (10,20,0) to (12,25,3) becomes Min (9,19,-1) and Max (13,26,4). Any
        /// change to the class list or the padding must be repeated in both overloads to keep their
        /// results consistent.
        /// </summary>
        public static BoundingBoxXYZ Find_element(Document doc, string id_string)
        {
            // This is a shared result object, as in the other overload. Only Max and Min are
            // written, so the returned box keeps its default Transform, whatever transform the
            // element's own box carries.
            BoundingBoxXYZ result = new BoundingBoxXYZ();
            try
            {//фильтр для FamilyInstance
                // This is the same predicate as the first overload: null view boxes are skipped,
                // and the id must equal ElementId.ToString() ordinally. A box is computed for
                // every FamilyInstance before the id comparison runs.
                List<FamilyInstance> elements = new FilteredElementCollector(doc).OfClass(typeof(FamilyInstance)).Cast<FamilyInstance>().Where(e => e.get_BoundingBox(doc.ActiveView) != null && e.Id.ToString().Equals(id_string)).ToList();
                // An empty list throws here, and the catch below starts the Wall attempt. Any
                // other exception in this block takes the same route.
                FamilyInstance element = elements.First();
                // Only the one-unit padding is applied here. Example: Max (12,25,3) becomes
                // (13,26,4).
                result.Max = point_wider(element.get_BoundingBox(doc.ActiveView).Max);
                // Min is lowered by one unit on each axis. Example: Min (10,20,0) becomes
                // (9,19,-1).
                result.Min = point_below(element.get_BoundingBox(doc.ActiveView).Min);
                return result;
            }
            catch (Exception)
            {//фильтр для Wall
                try
                {
                    // This is reached only after the FamilyInstance lookup threw. Each attempt
                    // creates a new collector, so misses cost one full class scan each.
                    List<Wall> elements = new FilteredElementCollector(doc).OfClass(typeof(Wall)).Cast<Wall>().Where(e => e.get_BoundingBox(doc.ActiveView) != null && e.Id.ToString().Equals(id_string)).ToList();
                    Wall element = elements.First();
                    result.Max = point_wider(element.get_BoundingBox(doc.ActiveView).Max);
                    result.Min = point_below(element.get_BoundingBox(doc.ActiveView).Min);
                    return result;
                }
                catch (Exception)
                {//фильтр для Conduit
                    try
                    {
                        List<Conduit> elements = new FilteredElementCollector(doc).OfClass(typeof(Conduit)).Cast<Conduit>().Where(e => e.get_BoundingBox(doc.ActiveView) != null && e.Id.ToString().Equals(id_string)).ToList();
                        Conduit element = elements.First();
                        result.Max = point_wider(element.get_BoundingBox(doc.ActiveView).Max);
                        result.Min = point_below(element.get_BoundingBox(doc.ActiveView).Min);
                        return result;
                    }
                    catch (Exception)
                    {//фильтр для CableTray
                        try
                        {
                            List<CableTray> elements = new FilteredElementCollector(doc).OfClass(typeof(CableTray)).Cast<CableTray>().Where(e => e.get_BoundingBox(doc.ActiveView) != null && e.Id.ToString().Equals(id_string)).ToList();
                            CableTray element = elements.First();
                            result.Max = point_wider(element.get_BoundingBox(doc.ActiveView).Max);
                            result.Min = point_below(element.get_BoundingBox(doc.ActiveView).Min);
                            return result;
                        }
                        catch (Exception)
                        {//фильтр для Pipe
                            try
                            {
                                List<Pipe> elements = new FilteredElementCollector(doc).OfClass(typeof(Pipe)).Cast<Pipe>().Where(e => e.get_BoundingBox(doc.ActiveView) != null && e.Id.ToString().Equals(id_string)).ToList();
                                Pipe element = elements.First();
                                result.Max = point_wider(element.get_BoundingBox(doc.ActiveView).Max);
                                result.Min = point_below(element.get_BoundingBox(doc.ActiveView).Min);
                                return result;
                            }
                            catch (Exception)
                            {//фильтр для Duct
                                try
                                {
                                    // Ducts are tried before RoofBase, the same order as in the
                                    // first overload, so both overloads resolve a given id through
                                    // the same branch.
                                    List<Duct> elements = new FilteredElementCollector(doc).OfClass(typeof(Duct)).Cast<Duct>().Where(e => e.get_BoundingBox(doc.ActiveView) != null && e.Id.ToString().Equals(id_string)).ToList();
                                    Duct element = elements.First();
                                    result.Max = point_wider(element.get_BoundingBox(doc.ActiveView).Max);
                                    result.Min = point_below(element.get_BoundingBox(doc.ActiveView).Min);
                                    return result;
                                }
                                catch (Exception)
                                {//фильтр для RoofBase
                                    try
                                    {
                                        List<RoofBase> elements = new FilteredElementCollector(doc).OfClass(typeof(RoofBase)).Cast<RoofBase>().Where(e => e.get_BoundingBox(doc.ActiveView) != null && e.Id.ToString().Equals(id_string)).ToList();
                                        RoofBase element = elements.First();
                                        result.Max = point_wider(element.get_BoundingBox(doc.ActiveView).Max);
                                        result.Min = point_below(element.get_BoundingBox(doc.ActiveView).Min);
                                        return result;
                                    }
                                    catch (Exception)
                                    {//фильтр для Ceiling
                                        try
                                        {
                                            List<Ceiling> elements = new FilteredElementCollector(doc).OfClass(typeof(Ceiling)).Cast<Ceiling>().Where(e => e.get_BoundingBox(doc.ActiveView) != null && e.Id.ToString().Equals(id_string)).ToList();
                                            Ceiling element = elements.First();
                                            result.Max = point_wider(element.get_BoundingBox(doc.ActiveView).Max);
                                            result.Min = point_below(element.get_BoundingBox(doc.ActiveView).Min);
                                            return result;
                                        }
                                        catch (Exception)
                                        {//фильтр для FlexPipe
                                            try
                                            {
                                                List<FlexPipe> elements = new FilteredElementCollector(doc).OfClass(typeof(FlexPipe)).Cast<FlexPipe>().Where(e => e.get_BoundingBox(doc.ActiveView) != null && e.Id.ToString().Equals(id_string)).ToList();
                                                FlexPipe element = elements.First();
                                                result.Max = point_wider(element.get_BoundingBox(doc.ActiveView).Max);
                                                result.Min = point_below(element.get_BoundingBox(doc.ActiveView).Min);
                                                return result;
                                            }
                                            catch (Exception)
                                            {//фильтр для FlexDuct
                                                try
                                                {
                                                    List<FlexDuct> elements = new FilteredElementCollector(doc).OfClass(typeof(FlexDuct)).Cast<FlexDuct>().Where(e => e.get_BoundingBox(doc.ActiveView) != null && e.Id.ToString().Equals(id_string)).ToList();
                                                    FlexDuct element = elements.First();
                                                    result.Max = point_wider(element.get_BoundingBox(doc.ActiveView).Max);
                                                    result.Min = point_below(element.get_BoundingBox(doc.ActiveView).Min);
                                                    return result;
                                                }
                                                catch (Exception)
                                                {//фильтр для Stairs

                                                    try
                                                    {
                                                        List<Stairs> elements = new FilteredElementCollector(doc).OfClass(typeof(Stairs)).Cast<Stairs>().Where(e => e.get_BoundingBox(doc.ActiveView) != null && e.Id.ToString().Equals(id_string)).ToList();
                                                        Stairs element = elements.First();
                                                        result.Max = point_wider(element.get_BoundingBox(doc.ActiveView).Max);
                                                        result.Min = point_below(element.get_BoundingBox(doc.ActiveView).Min);
                                                        return result;
                                                    }
                                                    catch (Exception)
                                                    {//фильтр для RailingType
                                                        try
                                                        {
                                                            List<RailingType> elements = new FilteredElementCollector(doc).OfClass(typeof(RailingType)).Cast<RailingType>().Where(e => e.get_BoundingBox(doc.ActiveView) != null && e.Id.ToString().Equals(id_string)).ToList();
                                                            RailingType element = elements.First();
                                                            result.Max = point_wider(element.get_BoundingBox(doc.ActiveView).Max);
                                                            result.Min = point_below(element.get_BoundingBox(doc.ActiveView).Min);
                                                            return result;
                                                        }
                                                        catch (Exception)
                                                        {//фильтр для Floor
                                                            try
                                                            {
                                                                List<Floor> elements = new FilteredElementCollector(doc).OfClass(typeof(Floor)).Cast<Floor>().Where(e => e.get_BoundingBox(doc.ActiveView) != null && e.Id.ToString().Equals(id_string)).ToList();
                                                                Floor element = elements.First();
                                                                result.Max = point_wider(element.get_BoundingBox(doc.ActiveView).Max);
                                                                result.Min = point_below(element.get_BoundingBox(doc.ActiveView).Min);
                                                                return result;
                                                            }
                                                            catch (Exception)
                                                            {//фильтр для Beam   
                                                                try
                                                                {
                                                                    // The class queried here is BeamSystem, matching the
                                                                    // first overload.
                                                                    List<BeamSystem> elements = new FilteredElementCollector(doc).OfClass(typeof(BeamSystem)).Cast<BeamSystem>().Where(e => e.get_BoundingBox(doc.ActiveView) != null && e.Id.ToString().Equals(id_string)).ToList();
                                                                    BeamSystem element = elements.First();
                                                                    result.Max = point_wider(element.get_BoundingBox(doc.ActiveView).Max);
                                                                    result.Min = point_below(element.get_BoundingBox(doc.ActiveView).Min);
                                                                    return result;
                                                                }
                                                                catch (Exception)
                                                                {//фильтр для Ramps
                                                                    try
                                                                    {
                                                                        // This is the category-based Ramps lookup. It
                                                                        // accepts any element class in that category that
                                                                        // has a view box and the matching id.
                                                                        List<Element> elements = new FilteredElementCollector(doc).OfCategory(BuiltInCategory.OST_Ramps).Where(e => e.get_BoundingBox(doc.ActiveView) != null && e.Id.ToString().Equals(id_string)).ToList();
                                                                        Element element = elements.First();
                                                                        result.Max = point_wider(element.get_BoundingBox(doc.ActiveView).Max);
                                                                        result.Min = point_below(element.get_BoundingBox(doc.ActiveView).Min);
                                                                        return result;
                                                                    }
                                                                    catch (Exception)
                                                                    {//фильтр для Groups
                                                                        try
                                                                        {
                                                                            List<Group> elements = new FilteredElementCollector(doc).OfClass(typeof(Group)).Cast<Group>().Where(e => e.get_BoundingBox(doc.ActiveView) != null && e.Id.ToString().Equals(id_string)).ToList();
                                                                            Group element = elements.First();
                                                                            result.Max = point_wider(element.get_BoundingBox(doc.ActiveView).Max);
                                                                            result.Min = point_below(element.get_BoundingBox(doc.ActiveView).Min);
                                                                            return result;
                                                                        }
                                                                        catch (Exception)
                                                                        {//фильтр для StairsRun

                                                                            try
                                                                            {
                                                                                List<StairsRun> elements = new FilteredElementCollector(doc).OfClass(typeof(StairsRun)).Cast<StairsRun>().Where(e => e.get_BoundingBox(doc.ActiveView) != null && e.Id.ToString().Equals(id_string)).ToList();
                                                                                StairsRun element = elements.First();
                                                                                result.Max = point_wider(element.get_BoundingBox(doc.ActiveView).Max);
                                                                                result.Min = point_below(element.get_BoundingBox(doc.ActiveView).Min);
                                                                                return result;
                                                                            }
                                                                            catch (Exception)
                                                                            {//фильтр для Railing

                                                                                try
                                                                                {
                                                                                    List<Railing> elements = new FilteredElementCollector(doc).OfClass(typeof(Railing)).Cast<Railing>().Where(e => e.get_BoundingBox(doc.ActiveView) != null && e.Id.ToString().Equals(id_string)).ToList();
                                                                                    Railing element = elements.First();
                                                                                    result.Max = point_wider(element.get_BoundingBox(doc.ActiveView).Max);
                                                                                    result.Min = point_below(element.get_BoundingBox(doc.ActiveView).Min);
                                                                                    return result;
                                                                                }
                                                                                catch (Exception)
                                                                                {//фильтр для DuctInsulation

                                                                                    try
                                                                                    {
                                                                                        List<DuctInsulation> elements = new FilteredElementCollector(doc).OfClass(typeof(DuctInsulation)).Cast<DuctInsulation>().Where(e => e.get_BoundingBox(doc.ActiveView) != null && e.Id.ToString().Equals(id_string)).ToList();
                                                                                        DuctInsulation element = elements.First();
                                                                                        result.Max = point_wider(element.get_BoundingBox(doc.ActiveView).Max);
                                                                                        result.Min = point_below(element.get_BoundingBox(doc.ActiveView).Min);
                                                                                        return result;
                                                                                    }
                                                                                    catch (Exception)
                                                                                    {//фильтр для PipeInsulation

                                                                                        try
                                                                                        {
                                                                                            // This is the last lookup. Any exception here leads
                                                                                            // to the dialog and the unit box.
                                                                                            List<PipeInsulation> elements = new FilteredElementCollector(doc).OfClass(typeof(PipeInsulation)).Cast<PipeInsulation>().Where(e => e.get_BoundingBox(doc.ActiveView) != null && e.Id.ToString().Equals(id_string)).ToList();
                                                                                            PipeInsulation element = elements.First();
                                                                                            result.Max = point_wider(element.get_BoundingBox(doc.ActiveView).Max);
                                                                                            result.Min = point_below(element.get_BoundingBox(doc.ActiveView).Min);
                                                                                            return result;
                                                                                        }
                                                                                        catch (Exception)
                                                                                        {
                                                                                            // The same blocking error dialog as in the first
                                                                                            // overload. The method then returns normally.
                                                                                            Autodesk.Revit.UI.TaskDialog.Show("Ошибка", "Элемент не может быть показан ");
                                                                                            // The fallback corners are fixed at (0,0,0) and
                                                                                            // (1,1,1), with no padding applied, the same as the
                                                                                            // first overload's fallback.
                                                                                            result.Max = new XYZ (1, 1, 1);
                                                                                            result.Min = new XYZ(0, 0, 0);
                                                                                            return result;
                                                                                        }
                                                                                    }
                                                                                }
                                                                            }

                                                                        }
                                                                    }
                                                                }

                                                            }

                                                        }
                                                    }
                                                }
                                            }
                                        }

                                    }
                                }

                            }
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Builds a new point one unit larger on each axis; the Revit XYZ passed in is immutable
        /// and stays unchanged. Both Find_element overloads apply it only to Max corners, so the
        /// box grows. Applied to a Min corner it would shrink that side instead. Example: (12,25,3)
        /// becomes (13,26,4).
        /// </summary>
        public static XYZ point_wider(XYZ tochka)
        {
            return new XYZ(tochka.X + 1, tochka.Y + 1, tochka.Z + 1);
        }

        /// <summary>
        /// Builds a new point one unit smaller on each axis. Together with point_wider on the Max
        /// corner, it widens every axis by two units around the element's box. Example: (10,20,0)
        /// becomes (9,19,-1).
        /// </summary>
        public static XYZ point_below(XYZ tochka)
        {
            return new XYZ(tochka.X - 1, tochka.Y - 1, tochka.Z - 1);
        }
    }



}
