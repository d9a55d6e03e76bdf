/*
 * Fills parameters on opening and intersection family instances in a Revit document and records
 * which linked-model walls the wall openings pass through. The entry method reads the document
 * title to pick a discipline mark, then gathers instances from the current selection, the whole
 * model, the active view or an interactive pick. It also finds loaded links that contain walls.
 * Inside one transaction it writes level and offset values and the mark to three groups of
 * instances and clears the host-wall field on wall-opening instances. It then tests those openings
 * against the link walls to refill that field, using WallMaterial to name a wall's first layer
 * material and TransformPoint to map link coordinates into the host.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Miratia.Common;

namespace ZENVOBEX.ExtCommands.ZENVOBEX_SetParameter
{
    /// <summary>
    /// Manual mode means Revit opens no transaction for this code, so the method starts and commits
    /// its own Transaction around every parameter write.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    class SetOffsetFromNull
    {
        /// <summary>
        /// Pick filter for the interactive selection branch; it admits the same family-name groups
        /// that the lists below are built from.
        /// </summary>
        private class FilterFI : ISelectionFilter
        {
            public bool AllowElement(Element elem)
            {
                // Any family whose name contains one of these four substrings passes; everything
                // else, including non-FamilyInstance elements, is rejected.
                if (elem is FamilyInstance && ((((elem as FamilyInstance).Symbol.Family.Name.Contains("Пересечение_") || (elem as FamilyInstance).Symbol.Family.Name.Contains("КУ1301") || (elem as FamilyInstance).Symbol.Family.Name.Contains("CYNENIA_GM_Подрезка")) || (elem as FamilyInstance).Symbol.Family.Name.Contains("Отв_Задание_"))))
                {
                    return true;
                }
                else return false;
            }

            public bool AllowReference(Reference reference, XYZ position)
            {
                // Returning false blocks picking of faces, edges or points, so only whole elements
                // can be chosen with ObjectType.Element.
                return false;
            }
        }

        /// <summary>
        /// Returns Failed when the form was not confirmed, the title matches no discipline, the
        /// pick is cancelled or a family lacks a required parameter; Succeeded comes only after the
        /// transaction commits.
        /// </summary>
        public static Result Setoffsetfromnull(Selection sel, Document doc, Command form)
        {
            // The work runs only when the dialog closed with OK and its chekwindowshole flag is
            // set; every other case falls through to the Failed return at the end.
            if (form.DialogResult == System.Windows.Forms.DialogResult.OK && form.chekwindowshole)
            {
                // Geometry options tied to the active view, so every bounding box read later comes
                // from that view's visible geometry.
                Options opt = new Options();
                opt.View = doc.ActiveView;
                opt.IncludeNonVisibleObjects = false;
                // Counts instances in the H and D groups whose mark was written; wall-host
                // processing does not add to it.
                int count = 0;
                string title = doc.Title;

                // Shared parameters are looked up by GUID through get_Parameter(Guid); the same
                // GUIDs are reused for every family group.
                Guid guidmarka = new Guid("4b17025f-fb65-4c0b-a685-773e13754187");
                Guid guidbasis = new Guid("6346144d-b1c3-4b05-94c2-038d51331775");
                Guid guidfinish = new Guid("7adf62b0-13da-427d-ac8a-8f531cbb3f8c");
                Guid BuiltInParameterOffsetFromlevel = new Guid("9f5f7e49-616e-436f-9acc-5305f34b6933");
                Guid guidHostWall = new Guid("a85b7661-26b0-412f-979c-66af80b4b2c3");
                string marka = "АР/КР";
                // Branches are tested in order and the first hit wins, so a title containing both
                // "ЭОМ" and "АР" yields "ЭОМ"; a title matching no branch returns Failed before
                // any element is touched.
                if (title.Contains("ЭОМ") || title.Contains("ЭС") || title.Contains("ЭМ")
                    )
                {
                    marka = "ЭОМ";
                }
                else if (title.Contains("ВВ") || title.Contains("ПТ") || title.Contains("ВК") || title.Contains("ВВПТ"))
                {
                    marka = "ВК";
                }
                else if (title.Contains("АР"))
                {
                    marka = "АР";
                }
                else if (title.Contains("КЖ") || title.Contains("КР"))
                {
                    marka = "КР";
                }
                else if (title.Contains("CC") || title.Contains("ПС"))
                {
                    marka = "CC";
                }
                else if (title.Contains("ОВ") || title.Contains("ВДУ") || title.Contains("ОТМ"))
                {
                    marka = "ОВ";
                }
                else return Result.Failed;
                // One instance can land in more than one list: a family named with
                // "Пересечение_Стена" goes into holesH and, if it has the base-level height
                // parameter, also into familyInstancesH.
                List<FamilyInstance> familyInstancesH = new List<FamilyInstance>();
                List<FamilyInstance> familyInstancesD = new List<FamilyInstance>();
                List<FamilyInstance> holesH = new List<FamilyInstance>();
                // A non-empty pre-selection is used as is and the choice dialog is skipped.
                if (sel.GetElementIds().Count != 0)
                {
                    List<ElementId> listId = new List<ElementId>();
                    foreach (ElementId id in sel.GetElementIds())
                    {
                        FamilyInstance elem = doc.GetElement(id) as FamilyInstance;
                        // Selected elements that are not family instances are ignored rather than
                        // failing the command.
                        if (elem == null) continue;
                        if ((elem).Symbol.Family.Name.Contains("Пересечение_Стена") || (elem).Symbol.Family.Name.Contains("Отв_Задание_Стены"))
                        {
                            holesH.Add(elem);
                        }
                        // The "Рзм.ВысотаБазовогоУровня" parameter must exist on the instance;
                        // families matching the name but lacking it get no level values or mark.
                        if (((elem).Symbol.Family.Name.Contains("Пересечение_") || (elem).Symbol.Family.Name.Contains("Отв_Задание_")) && (elem).LookupParameter("Рзм.ВысотаБазовогоУровня") != null)
                        {
                            familyInstancesH.Add(elem);
                        }
                        if ((elem).Symbol.Family.Name.Contains("КУ1301") || (elem).Symbol.Family.Name.Contains("CYNENIA_GM_Подрезка"))
                        {
                            familyInstancesD.Add(elem);
                        }
                    }
                }
                else
                {
                    // If the dialog is closed without choosing a link, all three lists stay empty
                    // and the method still runs, reporting zero processed.
                    TaskDialog dialog1 = new TaskDialog("Northwind Tools");
                    dialog1.MainInstruction = "Параметризировать отверстия";
                    dialog1.Title = "Northwind Tools";
                    dialog1.TitleAutoPrefix = true;
                    dialog1.AllowCancellation = true;
                    dialog1.AddCommandLink(TaskDialogCommandLinkId.CommandLink1, "Обработать все элементы в модели");
                    dialog1.AddCommandLink(TaskDialogCommandLinkId.CommandLink2, "Обработать все элементы на активном виде");
                    dialog1.AddCommandLink(TaskDialogCommandLinkId.CommandLink3, "Выбрать элементы");
                    TaskDialogResult tResult1 = dialog1.Show();
                    if (TaskDialogResult.CommandLink1 == tResult1)
                    {
                        holesH = new FilteredElementCollector(doc, doc.ActiveView.Id).OfClass(typeof(FamilyInstance))
                            .Cast<FamilyInstance>().Where(elem => elem.Symbol.Family.Name.Contains("Пересечение_Стена") || elem.Symbol.Family.Name.Contains("Отв_Задание_Стены")).ToList();
                        // Model-wide collection for the H group is restricted to the Generic Model
                        // category; the D group collector has no category filter.
                        familyInstancesH = new FilteredElementCollector(doc)
                                .OfClass(typeof(FamilyInstance))
                                .OfCategory(BuiltInCategory.OST_GenericModel)
                                .Cast<FamilyInstance>()
                                .Where(f => (f.Symbol.Family.Name.Contains("Пересечение_") || f.Symbol.Family.Name.Contains("Отв_Задание_")) && f.LookupParameter("Рзм.ВысотаБазовогоУровня") != null).ToList();
                        familyInstancesD = new FilteredElementCollector(doc)
                                .OfClass(typeof(FamilyInstance))
                                .Cast<FamilyInstance>()
                                .Where(f => f.Symbol.Family.Name.Contains("КУ1301") || f.Symbol.Family.Name.Contains("CYNENIA_GM_Подрезка")).ToList();
                    }
                    else if (TaskDialogResult.CommandLink2 == tResult1)
                    {
                        // Same three groups as above, but each collector is limited to elements
                        // visible in the active view.
                        holesH = new FilteredElementCollector(doc, doc.ActiveView.Id).OfClass(typeof(FamilyInstance))
                            .Cast<FamilyInstance>().Where(elem => elem.Symbol.Family.Name.Contains("Пересечение_Стена") || elem.Symbol.Family.Name.Contains("Отв_Задание_Стены")).ToList();
                        familyInstancesH = new FilteredElementCollector(doc, doc.ActiveView.Id)
                                .OfClass(typeof(FamilyInstance))
                                .OfCategory(BuiltInCategory.OST_GenericModel)
                                .Cast<FamilyInstance>()
                                .Where(f => (f.Symbol.Family.Name.Contains("Пересечение_") || f.Symbol.Family.Name.Contains("Отв_Задание_")) && f.LookupParameter("Рзм.ВысотаБазовогоУровня") != null).ToList();
                        familyInstancesD = new FilteredElementCollector(doc, doc.ActiveView.Id)
                                .OfClass(typeof(FamilyInstance))
                                .Cast<FamilyInstance>()
                                .Where(f => f.Symbol.Family.Name.Contains("КУ1301") || f.Symbol.Family.Name.Contains("CYNENIA_GM_Подрезка")).ToList();
                    }
                    else if (TaskDialogResult.CommandLink3 == tResult1)
                    {
                        List<Reference> references = new List<Reference>();
                        try
                        {
                            // Cancelling PickObjects throws, and the catch turns that into a
                            // Failed result with nothing changed.
                            references = sel.PickObjects(ObjectType.Element, new FilterFI()).ToList();
                            foreach (Reference refer in references)
                            {
                                FamilyInstance elem = doc.GetElement(refer) as FamilyInstance;
                                if ((elem).Symbol.Family.Name.Contains("Пересечение_Стена") || (elem).Symbol.Family.Name.Contains("Отв_Задание_Стены"))
                                {
                                    holesH.Add(elem);
                                }
                                if (((elem).Symbol.Family.Name.Contains("Пересечение_") || (elem).Symbol.Family.Name.Contains("Отв_Задание_")) && (elem).LookupParameter("Рзм.ВысотаБазовогоУровня") != null)
                                {
                                    familyInstancesH.Add(elem);
                                }
                                if ((elem).Symbol.Family.Name.Contains("КУ1301") || (elem).Symbol.Family.Name.Contains("CYNENIA_GM_Подрезка"))
                                {
                                    familyInstancesD.Add(elem);
                                }
                            }
                        }
                        catch { return Result.Failed; }
                    }
                }
                //обработка стен подгруженных файлов 
                List<Wall> walls = new List<Wall>();
                // Every link instance in the host is examined; only links whose document is loaded
                // and holds at least one wall are kept for the host-wall pass.
                List<RevitLinkInstance> relinkList = new FilteredElementCollector(doc)
                    .OfClass(typeof(RevitLinkInstance))
                    .Cast<RevitLinkInstance>()
                    .ToList();
                List<RevitLinkInstance> relinkListFinish = new List<RevitLinkInstance>();
                foreach (RevitLinkInstance link in relinkList)
                {
                    // An unloaded link has no document, so it is skipped here and never reaches
                    // the wall test.
                    if (link.GetLinkDocument() != null)
                    {
                        Document docRelink = link.GetLinkDocument();

                        List<Wall> wallsInLink = new FilteredElementCollector(docRelink)
                            .OfClass(typeof(Wall))
                            .Cast<Wall>()
                            .ToList();
                        if (wallsInLink.Count > 0)
                        {
                            walls.AddRange(wallsInLink);
                            relinkListFinish.Add(link);
                        }
                    }
                }

                //РАБОТА С ОТВЕРСТИЯМИ
                Transaction t = new Transaction(doc);
                // The try/finally disposes the transaction on every exit; an early return before
                // Commit leaves it uncommitted, so the writes made so far are not kept.
                try
                {
                    t.Start("Параметризация отверстий");
                    foreach (FamilyInstance f in familyInstancesH)
                    {
                        // Instances whose LevelId does not resolve to a Level are skipped and not
                        // counted.
                        Level level = doc.GetElement(f.LevelId) as Level;
                        if (level == null)
                        {
                            continue;
                        }
                        // Both values come back in Revit internal units (feet); ofsethole is the
                        // instance elevation above its level, ofseth the level's own elevation.
                        double ofsethole = f.get_Parameter(BuiltInParameter.INSTANCE_ELEVATION_PARAM).AsDouble();
                        double ofseth = level.get_Parameter(BuiltInParameter.LEVEL_ELEV).AsDouble();
                        // These two shared parameters are written only when both exist, each
                        // scaled by MainConstants.MillimeterMultiplier.
                        if (f.get_Parameter(guidfinish) != null && f.get_Parameter(guidbasis) != null)
                        {
                            f.get_Parameter(guidfinish).Set(ofseth * MainConstants.MillimeterMultiplier);
                            f.get_Parameter(guidbasis).Set(ofsethole * MainConstants.MillimeterMultiplier);
                        }
                        // Unlike the two writes above, this one stores the level elevation
                        // unscaled, in internal units.
                        f.get_Parameter(BuiltInParameterOffsetFromlevel).Set(ofseth);
                        Guid adsk_h = new Guid("515dc061-93ce-40e4-859a-e29224d80a10");
                        // The name lookup is tried first; when that parameter is absent
                        // LookupParameter returns null, Set throws, and the GUID-based parameter
                        // is written instead.
                        try
                        {
                            f.LookupParameter("ADSK_Размер_Смещение от уровня").Set(ofsethole);
                        }
                        catch
                        {
                            f.get_Parameter(adsk_h).Set(ofsethole);
                        }

                        // A missing mark parameter aborts the whole run with a warning, so none of
                        // the values written in this transaction survive.
                        try
                        {
                            f.get_Parameter(guidmarka).Set(marka);
                            count += 1;
                        }
                        catch
                        {
                            TaskDialog td = new TaskDialog("Параметризация")
                            {
                                MainInstruction = "Предупреждение!",
                                MainContent = $"Обновите семейство отверстий",
                                MainIcon = TaskDialogIcon.TaskDialogWarningIcon
                            };
                            td.Show();
                            return Result.Failed;
                        }
                    }
                    // Level-dependent families of the D group receive absolute values rather than
                    // the raw level elevation.
                    foreach (FamilyInstance f in familyInstancesD)
                    {
                        Level level = doc.GetElement(f.LevelId) as Level;
                        if (level == null)
                        {
                            continue;
                        }
                        // Example: level elevation 10 ft and instance elevation 1 ft give basis =
                        // 1·m and finish = 11·m, where m is MillimeterMultiplier.
                        double ofsetd = f.get_Parameter(BuiltInParameter.INSTANCE_ELEVATION_PARAM).AsDouble() * MainConstants.MillimeterMultiplier;
                        double ofset = level.get_Parameter(BuiltInParameter.LEVEL_ELEV).AsDouble() * MainConstants.MillimeterMultiplier + ofsetd;
                        // These writes are not guarded, so the D families are expected to carry
                        // both shared parameters.
                        f.get_Parameter(guidbasis).Set(ofsetd);
                        f.get_Parameter(guidfinish).Set(ofset);
                        try
                        {
                            f.get_Parameter(guidmarka).Set(marka);
                        }
                        catch { continue; }
                        count += 1;
                    }
                    // Clearing the host field first matters because the link pass below appends to
                    // whatever is stored; without it a value from a previous run would be merged
                    // into the new result.
                    foreach (FamilyInstance f in holesH)
                    {
                        try
                        {
                            Parameter p = f.get_Parameter(guidHostWall);
                            p.Set(string.Empty);
                        }
                        catch
                        {
                            TaskDialog td = new TaskDialog("Параметризация")
                            {
                                MainInstruction = "Предупреждение!",
                                MainContent = $"Обновите семейство отверстий",
                                MainIcon = TaskDialogIcon.TaskDialogWarningIcon
                            };
                            td.Show();
                            return Result.Failed;

                        }
                    }

                    // Regeneration makes the geometry reflect the parameter values just written
                    // before any bounding box is read.
                    doc.Regenerate();
                    //с подгруженными файлами
                    foreach (RevitLinkInstance link in relinkListFinish)
                    {
                        Document docRelink = link.GetLinkDocument();
                        Transform transform = link.GetTotalTransform();

                        // Walls lacking a compound structure are dropped here, which WallMaterial
                        // depends on, since it calls GetLayers on that structure without a check;
                        // the name filters exclude further wall types.
                        List<Wall> wallsForHole = new FilteredElementCollector(docRelink)
                                    .OfClass(typeof(Wall))
                                    .Cast<Wall>()
                                    .Where(w => !w.Name.Contains("(Вн_О)_(Кг") && !w.Name.Contains("(Вн_О)_(Шт") && !w.WallType.FamilyName.Contains("Витраж") && w.WallType.GetCompoundStructure() != null)
                                    .ToList();

                        foreach (FamilyInstance f in holesH)
                        {
                            doc.Regenerate();

                            Parameter p = f.get_Parameter(guidHostWall);

                            // The hole's box is in host coordinates; its XY diagonal becomes a
                            // flat line used as a footprint for the overlap test.
                            XYZ minf = f.get_Geometry(opt).GetBoundingBox().Min;
                            XYZ maxf = f.get_Geometry(opt).GetBoundingBox().Max;

                            XYZ minf2d = new XYZ(minf.X, minf.Y, 0);
                            XYZ maxf2d = new XYZ(maxf.X, maxf.Y, 0);
                            Line linef = Line.CreateBound(minf2d, maxf2d);
                            // The hole point is moved into link coordinates with the inverse
                            // transform so distances can be measured against link wall curves.
                            XYZ pointInLink = transform.Inverse.OfPoint((f.Location as LocationPoint).Point);
                            // Sorting nearest-first means the break below settles on the closest
                            // qualifying wall; the list is re-sorted for each hole because the
                            // reference point changes.
                            wallsForHole.Sort((x, y) => (x.Location as LocationCurve).Curve.Distance(pointInLink).CompareTo((y.Location as LocationCurve).Curve.Distance(pointInLink)));
                            foreach (Wall wall in wallsForHole)
                            {
                                // Wall boxes are in link coordinates, so both corners are mapped
                                // into the host before being compared with the hole's box.
                                XYZ min = TransformPoint(wall.get_Geometry(opt).GetBoundingBox().Min, transform);
                                XYZ max = TransformPoint(wall.get_Geometry(opt).GetBoundingBox().Max, transform);

                                XYZ min2d = new XYZ(min.X, min.Y, 0);
                                XYZ max2d = new XYZ(max.X, max.Y, 0);
                                Line line = Line.CreateBound(min2d, max2d);

                                // The hole's bottom must lie within the wall's vertical range
                                // after rounding to two decimals; for a wall spanning 0.00 to
                                // 10.00 a hole bottom of 3.004 rounds to 3.00 and passes.
                                if (Math.Round(min.Z, 2) <= Math.Round(minf.Z, 2) && Math.Round(minf.Z, 2) <= Math.Round(max.Z, 2))
                                {

                                    // Only an Overlap result counts; the two flat diagonals of the
                                    // hole and wall boxes must cross or share points.
                                    if (linef.Intersect(line) == SetComparisonResult.Overlap)
                                    {
                                        string wallMaterial = WallMaterial(docRelink, wall);

                                        // A wall with no resolvable layer material is passed over
                                        // and the next nearest wall is tried.
                                        if (wallMaterial == null)
                                        {
                                            continue;
                                        }
                                        // Matching is by substring, so "M.3" also excludes any
                                        // name containing "M.30"; names with the prefix in neither
                                        // of its two character forms are excluded too.
                                        if (wallMaterial.Contains("M.110") || wallMaterial.Contains("M.115") || wallMaterial.Contains("M.3") || wallMaterial.Contains("M.5") || wallMaterial.Contains("M.9") || (!wallMaterial.Contains("M.") && !wallMaterial.Contains("М.")))
                                        {
                                            continue;
                                        }

                                        string hostWall = p.AsString();
                                        // Example: stored "АР" plus a wall matching M.100 gives
                                        // "АР+КЖ"; an empty field with any other accepted material
                                        // gives "АР".
                                        if (wallMaterial.Contains("M.101") || wallMaterial.Contains("M.100") || wallMaterial.Contains("М.100") || wallMaterial.Contains("М.101"))
                                        {
                                            if (p.AsString().Contains("АР")) { p.Set("АР+КЖ"); }
                                            else { p.Set("КЖ"); }
                                        }
                                        else
                                        {
                                            if (p.AsString().Contains("КЖ")) { p.Set("АР+КЖ"); }
                                            else { p.Set("АР"); }
                                        }
                                        // One wall per hole is accepted in each link, but values
                                        // merge across links, so "АР" from one link and a matching
                                        // "КЖ" wall in another end as "АР+КЖ".
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    // Commit is reached only if every hole and every group finished without an
                    // early return.
                    t.Commit();
                }
                finally { if (t != null) t.Dispose(); }

                // The reported number is the counter from the H and D groups, not the number of
                // wall openings checked.
                TaskDialog.Show("Выполнено", $"Обработано {count} отверстий.");
                return Result.Succeeded;
            }
            else
            {
                return Result.Failed;
            }
        }
        /// <summary>
        /// Returns the name of the first layer whose material element exists in the given document,
        /// or null when no layer has one; the document must be the wall's own link document so
        /// material ids resolve.
        /// </summary>
        public static string WallMaterial(Document doc, Wall w)
        {
            string material = null;
            foreach (CompoundStructureLayer cl in w.WallType.GetCompoundStructure().GetLayers())
            {
                // Layers with an unresolved material id, such as an invalid id, are passed over
                // rather than ending the search.
                if (doc.GetElement(cl.MaterialId) == null)
                {
                }
                else
                {
                    material = doc.GetElement(cl.MaterialId).Name;
                    break;
                }

            }
            return material;
        }
        /// <summary>
        /// Applies the transform as a 3×4 affine matrix to the point; with identity basis and
        /// origin (10,0,0), the point (1,2,3) becomes (11,2,3).
        /// </summary>
        public static XYZ TransformPoint(XYZ point, Transform transform)
        {
            double x = point.X;
            double y = point.Y;
            double z = point.Z;
            XYZ XBasis = transform.BasisX;
            XYZ YBasis = transform.BasisY;
            XYZ ZBasis = transform.BasisZ;
            XYZ Origin = transform.Origin;
            // Columns are the X, Y and Z basis vectors followed by the origin, so each output
            // coordinate is a basis combination plus translation.
            double[,] T = {{XBasis.X, YBasis.X, ZBasis.X, Origin.X},
        {XBasis.Y, YBasis.Y, ZBasis.Y, Origin.Y},
        {XBasis.Z, YBasis.Z, ZBasis.Z, Origin.Z}};
            // The trailing 1 makes the origin column add the translation once during the
            // multiplication.
            double[,] P = { { point.X }, { point.Y }, { point.Z }, { 1 } };
            double[,] A = new double[3, 1];
            for (int i = 0; i < 3; ++i)
                for (int j = 0; j < 1; ++j)
                    for (int k = 0; k < 4; ++k)
                        A[i, j] += T[i, k] * P[k, j];
            double xx = A[0, 0];
            double yy = A[1, 0];
            double zz = A[2, 0];

            return new XYZ(xx, yy, zz);
        }
    }
}
