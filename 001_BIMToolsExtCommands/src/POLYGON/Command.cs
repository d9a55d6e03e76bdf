/*
 * Lets the user pick curve-based elements, reduces them to the end points of their location
 * curves, and groups those points into graph nodes, each counting how many curve ends fall on it.
 * Execute then lists the raw points in a warning dialog and leaves the model unchanged. The same
 * class holds standalone helpers for electrical circuits, for editing the parameters of a family
 * document, and for geometry: routing a point list along axis-aligned steps, replacing and
 * rotating instances, and intersecting two lines. The helpers that change the model open and
 * commit their own Transaction, except ReplaceWithFamilyParameter, RotationKu and RotationKuRev,
 * which run inside a caller's transaction, and ChangeFamilyShared, which opens none. The only
 * state kept between calls is the static pickedObjs query written by ChangeKU.
 */
namespace BIMTools.ExtCommands.POLYGON
{
    using Autodesk.Revit.Attributes;
    using Autodesk.Revit.DB;
    using Autodesk.Revit.DB.Electrical;
    using Autodesk.Revit.DB.Mechanical;
    using Autodesk.Revit.DB.Structure;
    using Autodesk.Revit.UI;
    using Autodesk.Revit.UI.Selection;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Text.RegularExpressions;
    using Miratia.Common;

    /// <summary>
    /// With manual transaction mode Revit opens no transaction around Execute, so every helper that
    /// edits the model must start and commit one itself.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class Command : IExternalCommand
    {
        /// <summary>
        /// Used as the title of the warning dialogs and as the transaction name in Test2 and
        /// ChangeText.
        /// </summary>
        private const string Caption = "Полигон";
        public ElectricalSystem _electricalSystem;
        /// <summary>
        /// Static, so it is shared by every instance of the command; it holds a deferred LINQ query
        /// that is only evaluated when ChangeKU iterates it inside its transaction.
        /// </summary>
        private static IEnumerable<FamilyInstance> pickedObjs;
        /// <summary>
        /// Only reads the model and always reports success once the pick and the dialog complete.
        /// </summary>
        public Result Execute(
          ExternalCommandData commandData,
          ref string message,
          ElementSet elements)
        {
            UIApplication uiapp = commandData.Application;
            UIDocument uidoc = uiapp.ActiveUIDocument;
            Document doc = uidoc.Document;
            Selection sel = uidoc.Selection;


            // Only curve-driven family instances contribute end points. A point-based
            // instance has no location curve and is skipped.
            var relatedList = sel.PickObjects(ObjectType.Element, "Выберите участки для подключения в электрическую цепь")
                .Select(doc.GetElement)
                .OfType<FamilyInstance>()
                .Select(fi => (fi.Location as LocationCurve)?.Curve)
                .Where(c => c != null)
                .SelectMany(c => new XYZ[] { c.GetEndPoint(0), c.GetEndPoint(1) })
                .ToList();

            // Points fall into one group only when GroupBy treats them as equal keys, so the size
            // of each group is the number of picked curve ends that meet at that point.
            var groups = relatedList.GroupBy(p => p).ToList();

            List<GraphNode> graphNodes = new List<GraphNode>();
            GraphNode node;

            foreach (var group in groups)
            {
                node = new GraphNode();
                node.Point = group.Key;
                // For example, two picked conduits sharing one end give a node with count 2 at the
                // shared point and nodes with count 1 at each free end.
                node.EdgesNumber = group.Count();
                graphNodes.Add(node);
            }

            // Each end point goes on its own line, and the commas of the coordinate text are
            // stripped before display.
            MessageUtils.ShowWarningClose(Caption, string.Join("\n", relatedList).Replace(",", string.Empty), null);

            return Result.Succeeded;
        }

        /// <summary>
        /// Gathers electrical fixtures and all electrical systems, keeps the fixtures at which
        /// exactly one conduit or cable tray connection ends, then writes circuit number and panel
        /// name onto each track's elements and a cable length onto the matching systems.
        /// </summary>
        private void SetElectricalCircuit(Document doc, Autodesk.Revit.UI.Selection.Selection sel)
        {
            List<FamilyInstance> fiList = new FilteredElementCollector(doc)
                .OfCategory(BuiltInCategory.OST_ElectricalFixtures)
                .OfType<FamilyInstance>()
                .ToList();


            List<ElectricalSystem> elSystems = new FilteredElementCollector(doc)
                .OfClass(typeof(ElectricalSystem))
                .OfType<ElectricalSystem>()
                .ToList();


            List<FamilyInstance> filterList = new List<FamilyInstance>();

            foreach (var fi in fiList)
            {
                // Fixtures without a connector manager cannot be connected and are skipped.
                if (fi.MEPModel.ConnectorManager == null)
                {
                    continue;
                }

                var connectors = fi.MEPModel.ConnectorManager.Connectors;

                int counter = 0;
                foreach (Connector c in connectors)
                {
                    // Only cable tray and conduit connectors are counted; a connector with a
                    // non-empty AllRefs set is connected to something.
                    if (c.Domain != Domain.DomainCableTrayConduit)
                    {
                        continue;
                    }

                    if (c.AllRefs.Size != 0)
                    {
                        counter++;
                    }
                }

                // A fixture with zero connected conduit connectors, or with two or more, is left
                // out.
                if (counter == 1)
                {
                    filterList.Add(fi);
                }
            }

            if (filterList.Any())
            {
                List<Track> trackList = new List<Track>();

                // A single transaction covers both passes, so the parameter writes and the length
                // writes commit or roll back together; elements lacking a parameter are skipped by
                // the null-conditional Set.
                using (Transaction tx = new Transaction(doc))
                {
                    tx.Start("Записать номер цепи и имя панели");
                    foreach (Track t in trackList)
                    {
                        foreach (Element el in t.Elements)
                        {
                            el.LookupParameter("EL_Номер цепи")?.Set(t.CircuitName);
                            el.LookupParameter("EL_Панель")?.Set(t.PanelName);
                        }
                    }

                    foreach (ElectricalSystem es in elSystems)
                    {
                        foreach (Track el in trackList)
                        {
                            if (es.Name == el.CircuitName)
                            {
                                // Length is in Revit internal units; converting to millimetres and
                                // dividing by 1000 gives metres, e.g. 32.8084 internal units gives
                                // 10000 mm and then 10.
                                double length = UnitUtils.ConvertFromInternalUnits(
                                  el.Length,
                                  UnitTypeId.Millimeters) / 1000;
                                // Math.Round uses banker's rounding here, so 2.5 m is stored as 2
                                // and 3.5 m as 4.
                                es.LookupParameter("EL_Длина кабеля")?.Set(Math.Round(length));
                            }
                        }
                    }

                    tx.Commit();
                }
            }
            else
            {
                // Reached when no fixture passed the connector test; no transaction is opened in
                // that case.
                MessageUtils.ShowWarningClose(
                  "ee",
                  "Выполнение прервано!",
                  "Отсутствуют элементы для обработки.");
            }
        }

        /// <summary>
        /// Lists the ids of electrical fixtures whose comment contains the marker "ОВ", whose type
        /// name contains a hyphen, and which have no tag depending on them.
        /// </summary>
        private void FindUnmarkedItems(Document doc)
        {
            ElementClassFilter tagFilter = new ElementClassFilter(typeof(IndependentTag));

            List<string> ids = new List<string>();

            List<Element> allDevices = new FilteredElementCollector(doc)
                .OfCategory(BuiltInCategory.OST_ElectricalFixtures)
                .ToList();

            foreach (Element instance in allDevices)
            {
                // The class filter limits the dependent elements to IndependentTag objects, so a
                // non-empty list means the fixture is already tagged.
                IList<ElementId> tagIds = instance.GetDependentElements(tagFilter);

                if (instance is FamilyInstance)
                {
                    FamilyInstance fi = instance as FamilyInstance;
                    // A missing parameter or an unset comment is treated as not containing the
                    // marker.
                    if (fi.LookupParameter("Комментарии")?.AsString()?.Contains("ОВ") == true)
                    {
                        if ((fi.get_Parameter(BuiltInParameter.SYMBOL_NAME_PARAM)?.AsValueString())
                          .Contains("-"))
                        {
                            // Tagged fixtures are skipped; only untagged matches are collected.
                            if (tagIds.Count > 0)
                            {
                                continue;
                            }

                            ids.Add(instance.Id.ToString());
                        }

                        continue;
                    }

                    continue;
                }

                continue;
            }

            // With no matches the dialog shows an empty string.
            TaskDialog.Show("Сообщение", string.Join("; ", ids));
        }

        private static void AddParamsInFamilies(Document doc)
        {
        }

        /// <summary>
        /// Works on a family document through its FamilyManager, turning the shared parameters
        /// whose names contain either of two phrases into ordinary family parameters.
        /// </summary>
        private void ReplaceFamilyParam1(Document doc)
        {
            FamilyManager fm = doc.FamilyManager;
            // The parameter list is read before the transaction starts, so the loop walks this
            // snapshot while parameters are being replaced.
            IList<FamilyParameter> oldSparams = fm.GetParameters();

            DefinitionFile definitionFile = doc.Application.OpenSharedParameterFile();
            using (var ts = new Transaction(doc))
            {
                ts.Start("444");

                foreach (FamilyParameter par in oldSparams)
                {
                    if (par.IsShared)
                    {
                        string parName = par.Definition.Name;

                        if (parName.Contains("Степень защиты IP"))
                        {
                            ReplaceWithFamilyParameter(doc, par);
                        }

                        if (parName.Contains("Тип установки"))
                        {
                            ReplaceWithFamilyParameter(doc, par);
                        }
                    }
                }
                ts.Commit();
            }
        }

        /// <summary>
        /// Edits the non-shared parameters of a family document by name: one rename by substring,
        /// one value assignment, one removal and two exact-name renames.
        /// </summary>
        private void ReplaceFamilyParam(Document doc)
        {
            FamilyManager fm = doc.FamilyManager;
            IList<FamilyParameter> oldSparams = fm.GetParameters();

            DefinitionFile definitionFile = doc.Application.OpenSharedParameterFile();
            using (var ts = new Transaction(doc))
            {
                ts.Start("111");

                foreach (FamilyParameter par in oldSparams)
                {
                    if (!par.IsShared)
                    {
                        string parName = par.Definition.Name;

                        // parName is reassigned after the rename, so the later checks in this
                        // iteration test the new name.
                        if (parName.Contains("Комплект"))
                        {
                            parName = parName.Replace("Комплект", "Комплектация");
                            doc.FamilyManager.RenameParameter(par, parName);
                        }

                        if (parName.Contains("Глубина рамки"))
                        {
                            // FamilyManager.Set writes the value for the family's current type
                            // only, in internal units.
                            doc.FamilyManager.Set(par, 0.03280839895013123);
                        }

                        if (parName.Contains("Количество модулей"))
                        {
                            doc.FamilyManager.RemoveParameter(par);
                        }

                        // These two renames need an exact name match, unlike the substring checks
                        // above.
                        if (parName == "Верх")
                        {
                            parName = parName.Replace("Верх", "Линия_Верх");
                            doc.FamilyManager.RenameParameter(par, parName);
                        }
                        if (parName == "Низ")
                        {
                            parName = parName.Replace("Низ", "Линия_Низ");
                            doc.FamilyManager.RenameParameter(par, parName);
                        }

                    }

                }
                ts.Commit();
            }


        }

        /// <summary>
        /// Turns a polyline into a route whose steps change either the horizontal position or the
        /// height, never both at once; each original segment becomes two to four points. The result
        /// always starts with points[0], a single input point comes back alone, and an empty list
        /// throws on points[0].
        /// </summary>
        public static List<XYZ> SortingPoints(List<XYZ> points, double minLength = 0.01640419947506562)
        {
            List<XYZ> result = new List<XYZ>();
            XYZ pt;

            result.Add(points[0]);

            double lengthXY = 0;
            double lengthZ = 0;

            for (int i = 0; i < points.Count - 1; i++)
            {
                // Consecutive points closer than minLength add nothing, so near-duplicate inputs
                // collapse into the previous step.
                if (points[i].DistanceTo(points[i + 1]) < minLength)
                {
                    continue;
                }

                lengthXY = new XYZ(points[i].X, points[i].Y, 0).DistanceTo(
                  new XYZ(points[i + 1].X, points[i + 1].Y, 0));
                lengthZ = Math.Abs(points[i].Z - points[i + 1].Z);

                // Сначала вначале проверяем координаты точек X,Y, если расстояние между ними больше, то
                // сначала изменяем координаты X и Y, если меньше по Z, то ...
                if (lengthXY < lengthZ)
                {
                    // When the vertical gap dominates, the route moves horizontally at the old
                    // height first, then rises. E.g. (0,0,0) to (1,0,3): lengthXY 1 < lengthZ 3,
                    // giving (1,0,0) and then (1,0,3).
                    if (lengthXY < minLength)
                    {
                        // An almost vertical segment gets an extra jog shifted by minLength in
                        // both X and Y, so the route keeps a visible horizontal step.
                        pt = new XYZ(points[i + 1].X + minLength, points[i + 1].Y + minLength, points[i].Z);
                        result.Add(pt);
                    }

                    pt = new XYZ(points[i + 1].X, points[i + 1].Y, points[i].Z);
                    result.Add(pt);

                    if (lengthZ < minLength)
                    {
                        pt = new XYZ(points[i + 1].X, points[i + 1].Y, points[i + 1].Z + minLength);
                        result.Add(pt);
                    }

                    pt = new XYZ(points[i + 1].X, points[i + 1].Y, points[i + 1].Z);
                    result.Add(pt);
                }
                else
                {
                    // When the horizontal gap is at least the vertical one, the height changes
                    // first. E.g. (0,0,0) to (4,0,1): lengthXY 4 >= lengthZ 1, giving (0,0,1) and
                    // then (4,0,1).
                    if (lengthZ < minLength)
                    {
                        // An almost level segment gets an extra point raised by minLength, so the
                        // route still has a vertical step.
                        pt = new XYZ(points[i].X, points[i].Y, points[i + 1].Z + minLength);
                        result.Add(pt);
                    }

                    pt = new XYZ(points[i].X, points[i].Y, points[i + 1].Z);
                    result.Add(pt);

                    if (lengthXY < minLength)
                    {
                        pt = new XYZ(points[i + 1].X + minLength, points[i + 1].Y + minLength, points[i + 1].Z);
                        result.Add(pt);
                    }

                    pt = new XYZ(points[i + 1].X, points[i + 1].Y, points[i + 1].Z);
                    result.Add(pt);
                }
            }

            return result;
        }

        /// <summary>
        /// Converts a shared family parameter into a family parameter with the same name, group and
        /// instance flag; if Revit rejects this with an ArgumentException, it retries under the
        /// name with a leading underscore. A second failure propagates to the caller, whose
        /// uncommitted transaction is then rolled back on dispose.
        /// </summary>
        private static void ReplaceWithFamilyParameter(Document doc, FamilyParameter par)
        {

            try
            {
                doc.FamilyManager.ReplaceParameter(par, par.Definition.Name, par.Definition.GetGroupTypeId(), par.IsInstance);
            }
            catch (Autodesk.Revit.Exceptions.ArgumentException)
            {
                doc.FamilyManager.ReplaceParameter(par, "_" + par.Definition.Name, par.Definition.GetGroupTypeId(), par.IsInstance);
            }
        }

        /// <summary>
        /// Replaces each family parameter whose name contains "CYNENIA_Номер модуля" with the
        /// shared definition "CYNENIA_Номер поста" read from the shared parameter file currently
        /// set in the application.
        /// </summary>
        private void ChangeFamilyParamToSharedParam(Document doc)
        {
            FamilyManager fm = doc.FamilyManager;
            IList<FamilyParameter> oldSparams = fm.GetParameters();

            DefinitionFile definitionFile = doc.Application.OpenSharedParameterFile();
            using (var ts = new Transaction(doc))
            {
                ts.Start("333");

                foreach (FamilyParameter par in oldSparams)
                {
                    string parName = par.Definition.Name;

                    if (parName.Contains("CYNENIA_Номер модуля"))
                    {
                        // Picks the first shared-parameter group that defines "CYNENIA_Номер
                        // поста". First throws when no group has it.
                        var res = definitionFile.Groups.Select(x => x.Definitions["CYNENIA_Номер поста"]).First(g => g != null);
                        // The cast is needed because this ReplaceParameter overload takes an
                        // ExternalDefinition; the group and instance flag of the old parameter are
                        // kept.
                        doc.FamilyManager.ReplaceParameter(par, (ExternalDefinition)res, par.Definition.GetGroupTypeId(), par.IsInstance);
                    }
                }
                ts.Commit();
            }
        }

        /// <summary>
        /// Clears the shared flag of the family being edited; it starts no transaction, so the
        /// caller must have one open, and the null-conditional skips families lacking the
        /// parameter.
        /// </summary>
        public static void ChangeFamilyShared(Document doc)
        {
            Family myFamily = doc.OwnerFamily;

            myFamily.get_Parameter(BuiltInParameter.FAMILY_SHARED)?.Set(0);
        }

        /// <summary>
        /// Turns the shared parameters of a family document into family parameters, stripping the
        /// BS_, EL_, MEP_ and LT_ prefixes from their names.
        /// </summary>
        private void ChangeSharedParam(Document doc)
        {
            FamilyManager fm = doc.FamilyManager;
            IList<FamilyParameter> oldSparams = fm.GetParameters();

            using (var ts = new Transaction(doc))
            {
                ts.Start("111");

                foreach (FamilyParameter par in oldSparams)
                {
                    // Parameters whose names contain "ADSK_" or "CYNENIA_" are left untouched.
                    // Every other shared parameter is converted by replacing it under its stripped
                    // name.
                    if (par.IsShared && !par.Definition.Name.Contains("ADSK_") && !par.Definition.Name.Contains("CYNENIA_"))
                    {
                        string parName = par.Definition.Name;

                        // Replace removes every occurrence, and the prefixes are stripped in this
                        // order, e.g. "EL_BS_Мощность" loses BS_ and then EL_, becoming
                        // "Мощность".
                        if (parName.Contains("BS_"))
                        {
                            parName = parName.Replace("BS_", string.Empty);
                        }

                        if (parName.Contains("EL_"))
                        {
                            parName = parName.Replace("EL_", string.Empty);
                        }

                        if (parName.Contains("MEP_"))
                        {
                            parName = parName.Replace("MEP_", string.Empty);
                        }

                        if (parName.Contains("LT_"))
                        {
                            parName = parName.Replace("LT_", string.Empty);
                        }

                        // If the stripped name is rejected, for example because a family parameter
                        // already uses it, the underscore-prefixed name is tried instead.
                        try
                        {
                            doc.FamilyManager.ReplaceParameter(par, parName, par.Definition.GetGroupTypeId(), par.IsInstance);
                        }
                        catch (Autodesk.Revit.Exceptions.ArgumentException)
                        {
                            doc.FamilyManager.ReplaceParameter(par, "_" + parName, par.Definition.GetGroupTypeId(), par.IsInstance);
                        }
                    }
                }

                ts.Commit();
            }
        }

        /// <summary>
        /// Copies the string value of the parameter "PIC_" into the parameter named by par1Name on
        /// every non-type element, counting the elements where the copy went through and where it
        /// threw.
        /// </summary>
        public static void CopyValueParameter(Document doc)
        {
            string par1Name = "CYNENIA_   ";
            List<Element> elements = new FilteredElementCollector(doc)
                .WhereElementIsNotElementType()
                .ToElements()
                .ToList();

            int notNull = 0;
            int nullPar = 0;

            using (Transaction tx = new Transaction(doc))
            {
                // The transaction name embeds the element count, so the undo entry shows how many
                // elements were considered.
                tx.Start($"ID {elements.Count} ");
                foreach (Element element in elements)
                {
                    // Groups are skipped before any parameter is read.
                    if (element is Autodesk.Revit.DB.Group)
                    {
                        continue;
                    }

                    // Any exception, such as a null LookupParameter result when either parameter
                    // is absent, lands in the catch and counts as a miss; a Set call that returns
                    // false without throwing still counts as a success.
                    try
                    {
                        string valueOfPar2 = element.LookupParameter("PIC_").AsString();
                        element.LookupParameter(par1Name).Set(valueOfPar2);
                        notNull++;
                    }
                    catch
                    {
                        nullPar++;
                    }
                }
                tx.Commit();
            }

            // Reports the success count followed by the miss count.
            TaskDialog.Show(string.Empty, $" : {notNull}, : {nullPar}");
        }

        /// <summary>
        /// Replaces the location curve of a picked detail line with a fixed bound line between two
        /// hard-coded points in internal units.
        /// </summary>
        public static void MoveElement(UIDocument uidoc, Document doc)
        {
            Selection sel = uidoc.Selection;
            Reference reff = sel.PickObject(ObjectType.Element);
            Element element = uidoc.Document.GetElement(reff);
            DetailLine curveElement = element as DetailLine;
            LocationCurve curve = curveElement.Location as LocationCurve;

            XYZ point1 = new XYZ(500, 20, 0);
            XYZ point2 = new XYZ(100, 100, 0);
            Line line = Line.CreateBound(point1, point2);
            using (var tr = new Transaction(doc, "move"))
            {
                tr.Start();
                curve.Curve = line;
                tr.Commit();
            }
        }

        /// <summary>
        /// Sets the room number of the first picked space inside a transaction and turns any
        /// failure into an IndexOutOfRangeException whose message gives the space id.
        /// </summary>
        private void Test2(Document doc, Autodesk.Revit.UI.Selection.Selection sel)
        {
            var newSpaces = sel.PickObjects(ObjectType.Element, "Выберите пространства для экспорта.")
                .Select(doc.GetElement).Cast<Space>().ToList();

            try
            {
                using (Transaction tx = new Transaction(doc))
                {
                    tx.Start(Caption);
                    newSpaces[0].get_Parameter(BuiltInParameter.ROOM_NUMBER).Set("ww");
                    tx.Commit();
                }
            }
            catch (Exception)
            {
                string msg = $"id {newSpaces[0].Id}. Пространство не находится в правильно закрытой области. " +
                  $"Пожалуйста удалите это пространство или восстановите его внутри граничных стен.";
                throw new IndexOutOfRangeException(msg);
            }
        }

        /// <summary>
        /// Reads a text file whose lines look like bracketed, quoted lists and joins them into one
        /// string using "&amp;&amp;??&amp;&amp;" between fields and "@@!!@@" between rows.
        /// </summary>
        private void CreateListEquipment()
        {
            string pathFile = MainService.SelectFile("Текстовый файл ", "txt");
            ArrayList res = MainService.ReadTxt(pathFile);
            string newData = string.Empty;

            // Trace for "['A', 'empty']": dropping "['" gives "A', 'empty']", the field separator
            // gives "A&&??&&empty']", removing "empty" gives "A&&??&&']", and the closing bracket
            // becomes "@@!!@@", or nothing on the last row.
            for (int i = 0; i < res.Count; i++)
            {
                string row = res[i].ToString();
                row = row.Replace("['", string.Empty);
                row = row.Replace("', '", "&&??&&");
                row = row.Replace("empty", string.Empty);
                row = row.Replace("']", i == res.Count - 1 ? string.Empty : "@@!!@@");
                newData = newData + row;
            }

            // The output file is chosen by whether the input path contains "Eq", and an existing
            // file at that path is overwritten.
            string newPath = pathFile.Contains("Eq") ? "C:\\Work\\EqNew.txt" : "C:\\Work\\AvNew.txt";

            // Encoding.UTF8 makes the StreamWriter write a byte order mark before the text.
            using (var sw = new StreamWriter(newPath, false, Encoding.UTF8))
            {
                sw.WriteLine(newData);
                sw.Close();
            }
        }

        /// <summary>
        /// Widens the selection so that each picked family instance brings along its electrical
        /// circuits, every element on those circuits and each circuit's panel, then applies the
        /// merged selection.
        /// </summary>
        internal void SelectElementsWithElectricalCircuits(Document doc, Autodesk.Revit.UI.Selection.Selection sel)
        {
            List<ElectricalSystem> systems = new List<ElectricalSystem>();
            List<ElementId> collection = new List<ElementId>();

            // An existing selection is used as is; the user is only asked to pick when nothing is
            // selected.
            ICollection<ElementId> pickedElems = sel.GetElementIds();

            if (pickedElems.Count == 0)
            {
                pickedElems = sel.PickObjects(ObjectType.Element, "Выберите элементы")
                    .Select(x => x.ElementId)
                    .ToList();
            }

            foreach (ElementId pickedElem in pickedElems)
            {
                Element element = doc.GetElement(pickedElem);

                if (element is FamilyInstance)
                {
                    FamilyInstance fi = element as FamilyInstance;

                    MEPModel mepModel = fi.MEPModel;
                    ISet<ElectricalSystem> elSystems = mepModel.GetElectricalSystems();

                    // Only instances that have a connector manager with at least one connector
                    // contribute their circuits.
                    if (mepModel.ConnectorManager != null)
                    {
                        if (!mepModel.ConnectorManager.Connectors.IsEmpty && elSystems != null)
                        {
                            foreach (ElectricalSystem system in elSystems)
                            {
                                systems.Add(system);
                                collection.Add(system.Id);
                            }
                        }
                    }
                }
            }

            if (systems.Any())
            {
                foreach (ElectricalSystem electricalSystem in systems)
                {
                    // Each circuit adds all of its member elements, so fixtures that were not
                    // picked become selected too.
                    foreach (Element circuitEl in electricalSystem.Elements)
                    {
                        collection.Add(circuitEl.Id);
                    }

                    // Circuits with no panel have a null BaseEquipment and add no panel here.
                    if (electricalSystem.BaseEquipment != null)
                    {
                        collection.Add(electricalSystem.BaseEquipment.Id);
                    }
                }
            }

            if (collection.Any())
            {
                foreach (ElementId id in collection)
                {
                    pickedElems.Add(id);
                }
            }

            // A circuit shared by several picked elements is added once per element, so duplicates
            // are removed before the selection is set.
            pickedElems = pickedElems.Distinct().ToList();

            sel.SetElementIds(pickedElems);

            systems[0].GetCircuitPath();
        }

        /// <summary>
        /// Splits the text of a picked text note into chunks at whitespace and rejoins them with
        /// carriage returns, inserting longer runs of carriage returns after chosen chunks.
        /// </summary>
        private void ChangeText(Document doc, Autodesk.Revit.UI.Selection.Selection sel)
        {
            Reference reff = sel.PickObject(ObjectType.Element, " ");
            Element element = doc.GetElement(reff);
            TextNote textNote = element as TextNote;
            string text = textNote.Text;
            string newText = string.Empty;
            string oldText = text;

            // Each match is the longest run of up to 105 characters, other than carriage returns,
            // that ends just before a whitespace character and does not start at a line break; the
            // whitespace itself is not consumed.
            Regex regex = new Regex(@"(?!\r|\n)[^\r]{0,105}(?=\s)", RegexOptions.Multiline);
            var matches = regex.Matches(oldText);

            // Chunk 45 is followed by 16 carriage returns; chunk 98 and every 53rd chunk after it,
            // i.e. 151, 204 and so on, are followed by 9; all other chunks get one.
            int firstSeam = 45;
            int twoSeam = 98;
            int treeSeam = 53;
            string singleTab = "\r\r\r\r\r\r\r\r\r\r\r\r\r\r\r\r";
            string singleTab2 = "\r\r\r\r\r\r\r\r\r";
            int n = -1;

            for (int i = 0; i < matches.Count; i++)
            {
                if (i == firstSeam)
                {
                    newText = newText + matches[i]?.ToString() + singleTab;
                }
                else if (i == twoSeam)
                {
                    newText = newText + matches[i]?.ToString() + singleTab2;
                    // n starts at -1, which no index equals, so the repeating seam only comes into
                    // play after chunk 98 sets it to 151.
                    n = twoSeam + treeSeam;
                }
                else if (i == n)
                {
                    newText = newText + matches[i]?.ToString() + singleTab2;
                    n = n + treeSeam;
                }
                else
                {
                    newText = newText + matches[i]?.ToString() + "\r";
                }
            }

            using (Transaction tx = new Transaction(doc))
            {
                tx.Start(Caption);
                textNote.Text = newText;
                tx.Commit();
            }
        }

        /// <summary>
        /// Turns the new instance about a vertical axis through the location point by the angle
        /// between the two facing vectors; Math.Acos returns that angle in the range 0 to π.
        /// </summary>
        private static void RotationKu(Document doc, LocationPoint locationPoint, FamilyInstance ku, XYZ faceOr, XYZ faceOrKu)
        {
            double dotProduct = (faceOr.X * faceOrKu.X) + (faceOr.Y * faceOrKu.Y) + (faceOr.Z * faceOrKu.Z);
            double lengthFaceOr = Math.Sqrt(Math.Pow(faceOr.X, 2) + Math.Pow(faceOr.Y, 2) + Math.Pow(faceOr.Z, 2));
            double lengthFaceOrKu = Math.Sqrt(Math.Pow(faceOrKu.X, 2) + Math.Pow(faceOrKu.Y, 2) + Math.Pow(faceOrKu.Z, 2));

            double cosine = dotProduct / lengthFaceOr * lengthFaceOrKu;

            // E.g. facings (1,0,0) and (0,1,0) give a dot product of 0 and an angle of π/2.
            double acos = Math.Acos(cosine);

            XYZ p1 = locationPoint.Point;
            // The second point lies 10 units straight above the first, so the axis points up and a
            // positive angle turns counter-clockwise when seen from above.
            XYZ p2 = new XYZ(locationPoint.Point.X, locationPoint.Point.Y, locationPoint.Point.Z + 10);
            Line axis = Line.CreateBound(p1, p2);

            ElementTransformUtils.RotateElement(doc, ku.Id, axis, acos);
        }

        /// <summary>
        /// Same angle calculation as RotationKu, but the element turns the opposite way.
        /// </summary>
        private static void RotationKuRev(Document doc, LocationPoint locationPoint, FamilyInstance ku, XYZ faceOr, XYZ faceOrKu)
        {
            double dotProduct = (faceOr.X * faceOrKu.X) + (faceOr.Y * faceOrKu.Y) + (faceOr.Z * faceOrKu.Z);
            double lengthFaceOr = Math.Sqrt(Math.Pow(faceOr.X, 2) + Math.Pow(faceOr.Y, 2) + Math.Pow(faceOr.Z, 2));
            double lengthFaceOrKu = Math.Sqrt(Math.Pow(faceOrKu.X, 2) + Math.Pow(faceOrKu.Y, 2) + Math.Pow(faceOrKu.Z, 2));

            double cosine = dotProduct / lengthFaceOr * lengthFaceOrKu;

            double acos = Math.Acos(cosine);

            XYZ p1 = locationPoint.Point;
            XYZ p2 = new XYZ(locationPoint.Point.X, locationPoint.Point.Y, locationPoint.Point.Z + 10);
            Line axis = Line.CreateBound(p1, p2);

            // acos - 2 * acos equals -acos, so e.g. π/2 becomes a clockwise quarter turn.
            ElementTransformUtils.RotateElement(doc, ku.Id, axis, acos - (acos * 2));
        }


        /// <summary>
        /// For each selected or picked instance with a point location, places an instance of the
        /// matching type of a named family at the same point and turns it to match the original
        /// facing; the original instance is left where it is.
        /// </summary>
        private void ChangeKU(Document doc, Autodesk.Revit.UI.Selection.Selection sel)
        {
            // Runs only in floor plan, section and detail views; any other view shows a warning
            // and returns before anything changes.
            if (doc.ActiveView.ViewType != ViewType.FloorPlan
                && doc.ActiveView.ViewType != ViewType.Section
                && doc.ActiveView.ViewType != ViewType.Detail)
            {
                MessageUtils.ShowWarningClose(Caption,
                  "Выполнение прервано!",
                  "Необходимо перейти на чертёжный вид.");
                return;
            }

            FamilySelectionByNameFilter selFilter = new FamilySelectionByNameFilter(
              new List<string> { @"235_  1301" });

            // A current selection is used without the family filter; the pick prompt appears only
            // when nothing is selected, and there only elements passing
            // FamilySelectionByNameFilter can be picked.
            ICollection<ElementId> selected = sel.GetElementIds();

            if (selected.Count == 0)
            {
                pickedObjs = sel.PickObjects(ObjectType.Element, selFilter, " ")
                    .Select(doc.GetElement)
                    .OfType<FamilyInstance>();
            }
            else
            {
                pickedObjs = selected.Select(doc.GetElement).OfType<FamilyInstance>();
            }

            // Collects the project's Family elements whose name matches the one target family
            // name.
            List<Element> families = new FilteredElementCollector(doc)
                .OfClass(typeof(Family))
                .Where(s => s.Name == @"235_  1301")
                .ToList();

            // Convert collector elements to a List<Family>
            List<Family> lstFamily = families.OfType<Family>().ToList();

            FamilySymbol familySymbolFinal = null;

            using (Transaction ts = new Transaction(doc))
            {
                ts.Start("ggg1");

                foreach (FamilyInstance pickedObj in pickedObjs)
                {
                    XYZ face1 = pickedObj.FacingOrientation;
                    Level currentLevel = doc.ActiveView.GenLevel ?? (doc.GetElement(pickedObj.LevelId) as Level);

                    LocationPoint locationPoint = pickedObj.Location as LocationPoint;
                    if (locationPoint != null)
                    {
                        Family f = lstFamily.FirstOrDefault(fam => fam.Name == @"235_  1301");

                        // When the family is not loaded in the project, f is null and no types are found.
                        ISet<ElementId> familyTypeIds = f?.GetFamilySymbolIds() ?? new HashSet<ElementId>();

                        // A type is taken only when its name equals the picked instance's type
                        // name, and only for the two type names checked below.
                        foreach (ElementId typeId in familyTypeIds)
                        {
                            if (doc.GetElement(typeId).Name == "  1301"
                                && pickedObj.Symbol.Name == "  1301")
                            {
                                familySymbolFinal = doc.GetElement(typeId) as FamilySymbol;
                                // A type must be activated, with a regeneration, before instances
                                // of it can be placed.
                                familySymbolFinal.Activate();
                                doc.Regenerate();
                            }
                            else
                            {
                                if (doc.GetElement(typeId).Name == "  1301   5301"
                                    && pickedObj.Symbol.Name == "  1301   5301")
                                {
                                    familySymbolFinal = doc.GetElement(typeId) as FamilySymbol;
                                    familySymbolFinal.Activate();
                                    doc.Regenerate();
                                }
                            }
                        }

                        if (familySymbolFinal != null)
                        {
                            familySymbolFinal.Activate();
                            doc.Regenerate();

                            // The new instance is placed at the picked instance's point on the
                            // view's level. GenLevel is null for section and detail views, so the
                            // picked instance's level is used there.
                            FamilyInstance familyInstance =
                              doc.Create?.NewFamilyInstance(
                                locationPoint.Point, familySymbolFinal, currentLevel, StructuralType.NonStructural);

                            // Facings pointing to +X rotate clockwise and all others rotate
                            // counter-clockwise.
                            if (face1.X > 0)
                            {
                                // familyInstance.FacingOrientation is read after placement, so the
                                // rotation angle is measured from the new instance's initial
                                // facing to the picked instance's facing.
                                RotationKuRev(doc, locationPoint, familyInstance, face1, familyInstance.FacingOrientation);
                            }
                            else
                            {
                                if (face1.X <= 0)
                                {
                                    RotationKu(doc, locationPoint, familyInstance, face1, familyInstance.FacingOrientation);
                                }
                            }
                        }
                    }
                }
                ts.Commit();
            }
        }

        /// <summary>
        /// Asks for two elements whose location curves are lines and shows their intersection
        /// result.
        /// </summary>
        private void GetIntersection(Document doc, Autodesk.Revit.UI.Selection.Selection sel)
        {
            Reference reff = sel.PickObject(ObjectType.Element, " ");
            Element element = doc.GetElement(reff);
            LocationCurve curve1 = element.Location as LocationCurve;
            Line line1 = curve1.Curve as Line;

            Reference reff2 = sel.PickObject(ObjectType.Element, " ");
            Element element2 = doc.GetElement(reff2);
            LocationCurve curve2 = element2.Location as LocationCurve;
            Line line2 = curve2.Curve as Line;

            IntersectionResultArray resultArray;
            // Crossing lines are reported as Overlap, with the intersection point in resultArray;
            // any other comparison result throws.
            var result = line1.Intersect(line2, out resultArray);
            if (result != SetComparisonResult.Overlap)
            {
                throw new InvalidOperationException("Input lines did not intersect.");
            }

            // A single intersection result is required, so a missing array or several results also
            // throw.
            if (resultArray == null || resultArray.Size != 1)
            {
                throw new InvalidOperationException("Could not extract line intersection point.");
            }

            IntersectionResult iResult = resultArray[0];

            TaskDialog.Show("rr", iResult.ToString());
        }
    }
}
