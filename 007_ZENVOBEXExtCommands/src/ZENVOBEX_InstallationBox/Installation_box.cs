/*
 * Sets the installation-box type of wall boxes nested in frame families according to the
 * linked-model wall each box sits in. Instbox first finds three box family types by family name
 * and fails with a message if any is missing. It then gathers the nested boxes either from the
 * frames in list_box_id or, when those give no subcomponents, from the whole document. In one
 * transaction it walks each chosen link, maps each box's bounding box into link coordinates with
 * LinkOutline, requires exactly one facing-parallel wall and picks the type from a WallMaterial
 * check on the layer names. Boxes handled for one link are skipped for later links, and the counts
 * and leftover ids are written to the form's text box.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace ZENVOBEX.ExtCommands.ZENVOBEX_InstallationBox

{    [Transaction(TransactionMode.Manual)]

    class Installation_box
    {
        ///<summary>
        ///обработка коробок
        ///
        ///</summary>
        public static Result Instbox(Document doc, List<RevitLinkInstance> link_checked, Command form, List<ElementId> list_box_id)
        {
            // Boxes still waiting for a type. Items are removed once a link assigns them one, and
            // whatever is left is reported as unprocessed.
            List<FamilyInstance> doorbox_without = new List<FamilyInstance>();
            List<FamilyInstance> doorbox_with = new List<FamilyInstance>();
            // Subcomponent ids of the selected frames. When this list is non-empty, the search for
            // boxes is limited to these ids.
            List<ElementId> lst_id = new List<ElementId>();
            string unprocessedIds = "";
            int unprocessedCount = 0;
            int monolithicCount = 0;
            int hollowCount = 0;
            int solidCount = 0;
            ////коллекция коробок в проекте


            ElementId gk_1 = null;
            // First throws when no family type has this family name, and the catch turns that into
            // a message and a Failed result before any transaction starts.
            try
            {
               gk_1 = (from f in new FilteredElementCollector(doc).OfClass(typeof(FamilySymbol)).OfCategory(BuiltInCategory.OST_ElectricalFixtures).Cast<FamilySymbol>()
                                where f.FamilyName.Equals("CYNENIA_Коробка_установочная_КУ1301_для_установки_в_стену")
                                select f).First().Id;
}
            catch
            {
                TaskDialog.Show("Ошибка", "Не загружено семейство CYNENIA_Коробка_установочная_КУ1301_для_установки_в_стену");
                return Result.Failed;
            }

            ElementId doorbox_1 = null;
            try
            {
                doorbox_1 = (from f in new FilteredElementCollector(doc).OfClass(typeof(FamilySymbol)).OfCategory(BuiltInCategory.OST_ElectricalFixtures).Cast<FamilySymbol>()
                                   where f.FamilyName.Equals("CYNENIA_EF_о_КУ_C_пл")
                                   select f).First().Id;
            }
            catch
            {
                TaskDialog.Show("Ошибка", "Не загружено семейство CYNENIA_EF_о_КУ_C_пл");
                return Result.Failed;
            }


            ElementId doorbox_2 = null;
            try
            {

                doorbox_2 = (from f in new FilteredElementCollector(doc).OfClass(typeof(FamilySymbol)).OfCategory(BuiltInCategory.OST_ElectricalFixtures).Cast<FamilySymbol >()
                                   where f.FamilyName.Equals("CYNENIA_EF_о_КУ_C_сп")
                                   select f).First().Id;
            }
            catch
            {
                TaskDialog.Show("Ошибка", "Не загружено семейство CYNENIA_EF_о_КУ_C_сп");
                return Result.Failed;
            }


            ///сравниваем все коробки с элементами из проекта

            foreach (ElementId b in list_box_id)
            {
                ////сравнение коробок в проекте с выделеными элементами                         

                if (doc.GetElement(b) is FamilyInstance)
                {
                    // Only instances whose name contains "Рамка" and that report subcomponents add
                    // their nested ids; other selected instances are ignored.
                    if ((doc.GetElement(b) as FamilyInstance).GetSubComponentIds() != null && doc.GetElement(b).Name.Contains("Рамка"))

                    {
                        lst_id.AddRange((doc.GetElement(b) as FamilyInstance).GetSubComponentIds());
                    }
                }
                else {
                    continue;
                }
            }

           // If no frame supplied subcomponents, every matching box in the document is processed
           // instead of only the selected ones.
           if (lst_id.Count > 0)
            {
                // A box qualifies when its family is one of the three box families and its
                // parent's name contains "Рамка".
                doorbox_without = (from f in new FilteredElementCollector(doc, lst_id)

                               .OfClass(typeof(FamilyInstance)).OfCategory(BuiltInCategory.OST_ElectricalFixtures).Cast<FamilyInstance>()
                               .Where(k => (k.Symbol.FamilyName.Equals("CYNENIA_EF_о_КУ_C_пл") ||
                               k.Symbol.FamilyName.Equals("CYNENIA_EF_о_КУ_C_сп") ||
                               k.Symbol.FamilyName.Equals("CYNENIA_Коробка_установочная_КУ1301_для_установки_в_стену")) && k.SuperComponent.Name.Contains("Рамка"))
                               select f).ToList();
            }
            else
            {
                // In the whole-document branch, any exception from the query is reported as
                // missing frames and ends the command with Failed.
                try
                {
                    doorbox_without = (from f in new FilteredElementCollector(doc).OfClass(typeof(FamilyInstance)).OfCategory(BuiltInCategory.OST_ElectricalFixtures).Cast<FamilyInstance>()

                                  .Where(k => (k.Symbol.FamilyName.Equals("CYNENIA_EF_о_КУ_C_пл") ||
                                  k.Symbol.FamilyName.Equals("CYNENIA_EF_о_КУ_C_сп") ||
                                    k.Symbol.FamilyName.Equals("CYNENIA_Коробка_установочная_КУ1301_для_установки_в_стену")) && k.SuperComponent.Name.Contains("Рамка"))
                           select f).ToList();
                }
                catch
                { 
                    TaskDialog.Show("Ошибка", "Не размещены семейства рамок с коробками");
                    return Result.Failed;
                }
            }
           
                    //перебор связей
                    using (Transaction _tranaction = new Transaction(doc))
            {
                _tranaction.Start("Плагин установочные коробки");
                // Links are processed in the order given, and a box typed by an earlier link is
                // removed before the next link is searched.
                foreach (RevitLinkInstance link in link_checked)

                {

                    Document link_document = link.GetLinkDocument();
                    // The box bounding box and wall orientations are mapped through the full link
                    // transform below.
                    Transform link_transform = link.GetTotalTransform();


                    foreach (FamilyInstance f in doorbox_without)
                    {

                        ///выбрал стены по коробке в связи
                        BoundingBoxXYZ box_bb = f.get_BoundingBox(doc.ActiveView) ?? f.get_BoundingBox(null);
                        if (box_bb == null) { continue; }
                        // Candidate walls must intersect the box's outline in link coordinates and
                        // have a compound structure, which WallMaterial needs. The wall's
                        // orientation, mapped to host coordinates, must be within about 8 degrees
                        // of the box's facing in plan, either way, since the absolute value of the
                        // dot product is compared with 0.99.
                        List<Wall> ws = (from w in (from w1 in new FilteredElementCollector(link_document).OfClass(typeof(Wall)).OfCategory(BuiltInCategory.OST_Walls)
                                                                .WherePasses(new BoundingBoxIntersectsFilter(LinkOutline(box_bb, link_transform.Inverse))).Cast<Wall>()
                                                    where w1.WallType.GetCompoundStructure() != null
                                                    select w1)
                                         let wo = link_transform.OfVector(w.Orientation)
                                         where Math.Abs(f.FacingOrientation.X * wo.X + f.FacingOrientation.Y * wo.Y) > 0.99
                                         select w).ToList();

                        // Zero walls or more than one matching wall leave the box untyped for this
                        // link, so a later link may still handle it.
                        if (ws.Count != 1) { continue; }

                        foreach (Wall w in ws)
                        {
                            // The checks run in order, so a wall with both a "Бетон" layer and a
                            // "ГКЛ" layer gets the first type and counts as monolithic.
                            if (WallMaterial(link_document, w, "Бетон"))
                            {
                                // The type is written to the parent frame's "Тип установочной
                                // коробки" parameter, not to the nested box itself.
                                f.SuperComponent.LookupParameter("Тип установочной коробки").Set(gk_1);

                                doorbox_with.Add(f);
                                monolithicCount = monolithicCount + 1;
                            }



                            else if (WallMaterial(link_document, w, "ГКЛ"))
                            {
                                f.SuperComponent.LookupParameter("Тип установочной коробки").Set(doorbox_1);


                                doorbox_with.Add(f);
                                hollowCount = hollowCount + 1;
                            }

                            else
                            {
                                // Any wall whose layers match neither name gets the third type and
                                // is counted as solid.
                                f.SuperComponent.LookupParameter("Тип установочной коробки").Set(doorbox_2);
                                doorbox_with.Add(f);
                                solidCount = solidCount + 1;
                            }

                        }
                    }


                    // doorbox_with collects boxes over all links, so this removal makes later
                    // links look only at boxes that still have no type.
                    foreach (FamilyInstance d in doorbox_with)
                    {
                        if (doorbox_without.Contains(d))
                        {
                            doorbox_without.Remove(d);
                        }
                        else
                        {
                            continue;
                        }
                    }
                }

                // Boxes still in the list after every link are the ones no link could type; their
                // ids are joined with trailing commas.
                foreach (FamilyInstance f in doorbox_without)
                {

                    unprocessedIds = unprocessedIds + f.Id.ToString() + ",";
                    unprocessedCount = unprocessedCount + 1;
                }

                _tranaction.Commit();
                // The summary reports each of the three counts under its own label, followed by
                // the number and the ids of the unprocessed boxes.
                form.richTextBox_instbox.Text = "Монолитные: " + monolithicCount + "\n" + "Сплошные: " + solidCount + "\n" + "Полые: " + hollowCount + "\n" + "Не обработано " + unprocessedCount + " элементов.\nСписок необработанных: " + unprocessedIds;
            }
         
            return Result.Succeeded;
        }


        /// <summary>
        /// All eight corners are transformed and their minimum and maximum are taken, because a
        /// rotated box's min and max corners alone would not bound it. For example, with min
        /// (0,0,0), max (1,2,3) and an inverse that shifts by (-10,0,0), the outline is (-10,0,0)
        /// to (-9,2,3).
        /// </summary>
        private static Outline LinkOutline(BoundingBoxXYZ bb, Transform inv)
        {
            XYZ min = null;
            XYZ max = null;
            foreach (double x in new[] { bb.Min.X, bb.Max.X })
                foreach (double y in new[] { bb.Min.Y, bb.Max.Y })
                    foreach (double z in new[] { bb.Min.Z, bb.Max.Z })
                    {
                        XYZ p = inv.OfPoint(new XYZ(x, y, z));
                        min = min == null ? p : new XYZ(Math.Min(min.X, p.X), Math.Min(min.Y, p.Y), Math.Min(min.Z, p.Z));
                        max = max == null ? p : new XYZ(Math.Max(max.X, p.X), Math.Max(max.Y, p.Y), Math.Max(max.Z, p.Z));
                    }
            return new Outline(min, max);
        }

        ///<summary>
        ///// определение материала стены
        /// </summary>
        public static Boolean WallMaterial( Document doc, Wall w, string material_name)
        {
           

            // Counts layers whose material name contains the given text; a single match is enough
            // for true.
            Int32 numMateial = 0;


            IList<CompoundStructureLayer> cs_Layers_host = w.WallType.GetCompoundStructure().GetLayers();
            foreach (CompoundStructureLayer e in cs_Layers_host)
            {
                // Layers whose material id resolves to no element, such as layers with no
                // material, are skipped.
                if (doc.GetElement(e.MaterialId) == null ) { continue; }
                else if (doc.GetElement(e.MaterialId).Name.Contains(material_name)) { numMateial++; }

                else { continue; }
            }


            if (numMateial == 0)
                return false;
            else
                return true;

        }
    }

}
