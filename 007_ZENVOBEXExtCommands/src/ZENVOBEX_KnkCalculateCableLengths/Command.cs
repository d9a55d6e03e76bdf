/*
 * Computes, for chosen electrical circuits, the cable length from each circuit's source equipment
 * to its loads along connected conduits, cable trays and their fittings, then writes the total, a
 * layout text and circuit numbers into the model. For each circuit, GetElementInMEPSystem walks
 * the connected network from the segment nearest the source, and AddVertexEdges turns its
 * connectors into a QuikGraph adjacency graph. AdditionalLength or AdditionalLengthNearly then
 * adds orthogonal legs from the source and each load to a clone of that graph. GetPathCircuit runs
 * A* on the clone and sorts each path edge into a cable tray length or one of up to six
 * conduit-type slots, deducting overlap with tray and conduit edges already counted. Instance
 * fields carry this state between the helpers: the graph and its element maps persist while
 * consecutive circuits start in the same network, and the per-circuit lists and totals are cleared
 * after each circuit's values are written.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using QuikGraph;
using QuikGraph.Algorithms;
using Miratia.Common;
using ZENVOBEX.ExtCommands.ZENVOBEX_KnkCalculateCableLengths.Models;

namespace ZENVOBEX.ExtCommands.ZENVOBEX_KnkCalculateCableLengths
{
    /// <summary>
    /// Manual transaction mode means the command opens its own TransactionGroup and Transactions;
    /// the per-circuit write transactions below are merged by the group's Assimilate into one undo
    /// step.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class Command : IExternalCommand
    {
        /// <summary>
        /// Wrappers for every element GetElementInMEPSystem reached from the current start element,
        /// the start element first. Execute searches its conduits and cable trays for the segment
        /// nearest each load, and clears it only when a circuit starts outside the network already
        /// walked.
        /// </summary>
        private readonly List<ElementWrapper> _graphList = new List<ElementWrapper>();
        /// <summary>
        /// Maps each conduit in the walked network to its location line; GetPathCircuit matches
        /// path edges against these lines and takes the conduit type ids from the keys to fill the
        /// type slots.
        /// </summary>
        private readonly Dictionary<ElementWrapper, Line> _graphConduitList = new Dictionary<ElementWrapper, Line>();
        /// <summary>
        /// Maps each cable tray in the walked network to its location line; a path edge that
        /// Intersect reports Equal to one of these lines is credited to LengthInCableTray.
        /// </summary>
        private readonly Dictionary<ElementWrapper, Line> _graphCableTrayList = new Dictionary<ElementWrapper, Line>();
        /// <summary>
        /// Keyed by a line between two connected connectors of a conduit fitting or a listed device
        /// or equipment category. GetLine yields one line for each ordered pair, so a fitting with
        /// two connected connectors has two entries pointing at wrappers of the same element.
        /// </summary>
        private readonly Dictionary<Line, ElementWrapper> _graphConduitFittingList = new Dictionary<Line, ElementWrapper>();
        /// <summary>
        /// Same layout as _graphConduitFittingList but for cable tray fittings; GetPathCircuit
        /// checks these lines first, before conduit fittings, trays and conduits.
        /// </summary>
        private readonly Dictionary<Line, ElementWrapper> _graphIdCableTrayFittingList = new Dictionary<Line, ElementWrapper>();
        /// <summary>
        /// Ids of elements already reached in the walk; GetElementInMEPSystem skips ids found here
        /// so it does not revisit them, and Execute reuses the graph when the next circuit's start
        /// element id is listed.
        /// </summary>
        private readonly List<ElementId> _graphIdList = new List<ElementId>();
        /// <summary>
        /// String keys of directed path edges already credited in the current circuit, so an edge
        /// shared by the paths of two loads adds length once; the key includes direction, so the
        /// reverse edge is a separate key.
        /// </summary>
        private readonly List<string> _checkConnectors = new List<string>();
        /// <summary>
        /// Lines already credited to cable tray length in the current circuit; SubtractionLength
        /// compares each new tray edge with them so an overlap is not counted twice.
        /// </summary>
        private readonly List<Line> _linesCableTray = new List<Line>();
        /// <summary>
        /// One list per conduit type slot, in the same role as _linesCableTray: _linesConduitN
        /// collects the lines credited to LengthInConduitN during the current circuit.
        /// </summary>
        private readonly List<Line> _linesConduit1 = new List<Line>();
        private readonly List<Line> _linesConduit2 = new List<Line>();
        private readonly List<Line> _linesConduit3 = new List<Line>();
        private readonly List<Line> _linesConduit4 = new List<Line>();
        private readonly List<Line> _linesConduit5 = new List<Line>();
        private readonly List<Line> _linesConduit6 = new List<Line>();
        /// <summary>
        /// Origin strings of conduit fitting lines already credited in the current circuit, so each
        /// fitting line adds its length once even when several loads route through it.
        /// </summary>
        private readonly List<string> _linesConduitFittings = new List<string>();
        /// <summary>
        /// Leg lines built by AdditionalLengthNearly for loads wired directly; for later loads
        /// Execute lets the distance to these lines lower the nearest-route distance that decides
        /// between the direct and routed cases.
        /// </summary>
        private readonly List<Line> _linesConduitNear = new List<Line>();
        /// <summary>
        /// Elements deleted in each circuit's write transaction and then taken out of _graphList
        /// and _graphConduitList; cleared after every circuit.
        /// </summary>
        public readonly List<ElementWrapper> _listDeleteConduit = new List<ElementWrapper>();
        /// <summary>
        /// Ids of elements credited along the paths of all loads processed so far in the current
        /// circuit; SetCircuitNumbers writes the circuit number to them, and GetPathCircuit skips
        /// cable tray and conduit fittings already in it.
        /// </summary>
        public readonly List<ElementId> _iListElementId = new List<ElementId>();

        List<Connector> _addConnectorsStart = new List<Connector>();
        Dictionary<Connector, Element> _addConnectorsFinish = new Dictionary<Connector, Element>();

        /// <summary>
        /// Routing graph of the walked network: vertices are connector points and every link is
        /// stored as a pair of opposite directed edges, so A* can traverse it both ways. It is kept
        /// across circuits while they start in the same network.
        /// </summary>
        private AdjacencyGraph<XYZ, Edge<XYZ>> _graph = new AdjacencyGraph<XYZ, Edge<XYZ>>();
        /// <summary>
        /// Working copy of _graph that receives the leg vertices and edges from AdditionalLength.
        /// It is cloned afresh for each circuit, so the legs of one circuit's loads stay available
        /// to its later loads but not to the next circuit.
        /// </summary>
        private AdjacencyGraph<XYZ, Edge<XYZ>> _graphClone = new AdjacencyGraph<XYZ, Edge<XYZ>>();

        /// <summary>
        /// String forms of edges added to _graph; the chaining loop in AddVertexEdges checks them
        /// so a connector pair is linked once even when an element is processed twice.
        /// </summary>
        private List<string> _edgeNames = new List<string>();

        /// <summary>
        /// Title used for dialogs, the transaction group and the transactions, and passed to
        /// MetricService.SendMetrics.
        /// </summary>
        private const string Caption = "Рассчитать длины кабелей";

        /// <summary>
        /// Route endpoints for the current load, set by AdditionalLength and read by Execute;
        /// _connectorEnd is cleared after each load and _connectorStart after each circuit.
        /// </summary>
        private XYZ _connectorStart;
        private XYZ _connectorEnd;

        /// <summary>
        /// Leg lines with the conduit type id of their leg. AdditionalLength lets a closer leg line
        /// of an earlier load stand in for the start or finish curve, so later loads can join an
        /// existing leg. Cleared after each circuit.
        /// </summary>
        private Dictionary<Line, ElementId> _legLines = new Dictionary<Line, ElementId>();

        /// <summary>
        /// Points on finish elements keyed to the element id: connector origins of each finish
        /// element and, when start and finish are one element, the source entry point.
        /// AdditionalLength links a load's projected point to every point registered for its finish
        /// element.
        /// </summary>
        private Dictionary<XYZ, ElementId> _listFinish = new Dictionary<XYZ, ElementId>();

        private Element _lastStartElement;

        private Element _lastEndElement;

        /// <summary>
        /// Meters of cable for the current circuit: the route lengths of every load plus the
        /// credited legs. It is written to the CableLength parameter and reset after the circuit.
        /// </summary>
        private double _totalLength;

        /// <summary>
        /// Per-slot sums for the current circuit in meters; slots 1 to 6 follow
        /// PathCircuit.ConduitType1..6, and slot 7 collects leg lengths whose type or description
        /// matched none of them.
        /// </summary>
        private double _totalLengthCableTray = 0.0;
        private double _totalLengthConduit1 = 0.0;
        private double _totalLengthConduit2 = 0.0;
        private double _totalLengthConduit3 = 0.0;
        private double _totalLengthConduit4 = 0.0;
        private double _totalLengthConduit5 = 0.0;
        private double _totalLengthConduit6 = 0.0;
        private double _totalLengthConduit7 = 0.0;

        /// <summary>
        /// Type id of the last leg credited to slot 7; the layout text also falls back to its
        /// description when a slot's own type gives none.
        /// </summary>
        private ElementId _elementIdConduit7;

        /// <summary>
        /// Set once the source leg length has been credited in the current circuit, so later loads
        /// of the same circuit add only their finish legs.
        /// </summary>
        bool _checkLenghtBase = false;

        /// <summary>
        /// Resolves the circuits to process from the preselection or a dialog. Inside one
        /// transaction group it then strips their numbers from route elements, finds route
        /// candidates and, for each circuit in name order, builds or reuses the network graph,
        /// routes every load, sums lengths by cable tray and conduit type and writes the results.
        /// Returns Cancelled when the model has no circuits, no circuit is resolved, the user
        /// cancels, there are no trays or conduits, a leg type is missing or there are too many
        /// conduit types.
        /// </summary>
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            var uiApplication = commandData.Application;
            var uiDocument = commandData.Application.ActiveUIDocument;
            var document = uiDocument.Document;
            Selection selection = uiDocument.Selection;

            // Metrics are sent on every start, before any check can cancel the command.
            MetricService.SendMetrics(Caption, "ZENVOBEX_KnkCalculateCableLengths", uiApplication.Application.VersionNumber);

            // Параметры
            var element = new FilteredElementCollector(document)
                .OfCategory(BuiltInCategory.OST_ProjectInformation)
                .ToElements()
                .First();

            // Parameter names used for writing (CableLength, LayoutMethod, KnkCircuitNumber) are
            // obtained from the project information element; First throws if the collector finds
            // none.
            FamilyParameterData parameterNames = MainService.GetParameterNamesFromExtensibleStorage(element);

            // All circuits in the model, needed both for the empty-model check and for the
            // process-all option.
            var allElectricalSystemsElements = new FilteredElementCollector(document)
                .OfClass(typeof(ElectricalSystem))
                .OfType<ElectricalSystem>()
                .ToList();

            var electricalSystemsElements = new List<ElectricalSystem>();

            // Stays None when a preselection drives the run, so the later CommandLink1 checks
            // treat a preselection like a pick rather than like process-all.
            var prompt = TaskDialogResult.None;

            // Checked before DeleteCableRoute runs, so a model without circuits is left as it is.
            if (allElectricalSystemsElements.Count == 0)
            {
                TaskDialog.Show(Caption, $"Выполнение прервано!\n\nВ данном файле отсутствуют электрические цепи.");

                return Result.Cancelled;
            }

            // Runs before the circuits are resolved and outside the transaction group opened
            // below, so Assimilate does not merge it with this run's writes.
            KnkService.DeleteCableRoute(document);

            // Ids of circuits already queued; each resolution path checks it, so a circuit reached
            // through several selected elements is processed once.
            var processedSystems = new List<ElementId>();

            // Preselected elements are used without showing the dialog; annotation symbols, family
            // instances and circuits are each mapped to circuits, and anything else is ignored.
            if (selection.GetElementIds().Any())
            {
                // The ids are copied once; each id is matched in turn against annotation symbol,
                // family instance and circuit, in that order.
                var otherElements = selection.GetElementIds().ToList();

                foreach (ElementId elementId in otherElements)
                {
                    AnnotationSymbol annotationSymbol = document.GetElement(elementId) as AnnotationSymbol;

                    if (annotationSymbol != null)
                    {
                        // An annotation symbol leads to the first circuit whose Name equals its
                        // string parameter; symbols without the parameter, or whose value matches
                        // no circuit name, are skipped.
                        var parameter = annotationSymbol.LookupParameter("Номер цепи");

                        if (parameter == null) { continue; }

                        var circuit = new FilteredElementCollector(document)
                            .OfClass(typeof(ElectricalSystem))
                            .Where(es => es.Name.Equals(parameter.AsString()))
                            .OfType<ElectricalSystem>()
                            .FirstOrDefault();

                        if (circuit == null)
                        {
                            continue;
                        }

                        if (!processedSystems.Contains(circuit.Id))
                        {
                            processedSystems.Add(circuit.Id);
                            electricalSystemsElements.Add(circuit);
                        }
                    }
                    else if (document.GetElement(elementId) is FamilyInstance familyInstance)
                    {
                        // A family instance contributes every circuit the helper returns for it;
                        // an empty result means the element is skipped.
                        var circuits = MainService.GetElectricalSystemsFromFamilyInstances(familyInstance);

                        if (!circuits.Any()) { continue; }

                        foreach (ElectricalSystem circuit in circuits)
                        {
                            if (!processedSystems.Contains(circuit.Id))
                            {
                                processedSystems.Add(circuit.Id);
                                electricalSystemsElements.Add(circuit);
                            }
                        }
                    }
                    else if (document.GetElement(elementId) is ElectricalSystem electricalSystem)
                    {
                        // A selected circuit is queued directly.
                        if (!processedSystems.Contains(electricalSystem.Id))
                        {
                            processedSystems.Add(electricalSystem.Id);
                            electricalSystemsElements.Add(electricalSystem);
                        }
                    }

                    else
                    {
                        continue;
                    }
                }

                // Preselected elements that map to no circuit cancel the command rather than
                // falling through to the dialog.
                if (electricalSystemsElements.Count == 0)
                {
                    TaskDialog.Show(Caption, $"Выполнение прервано!\n\nНе выбраны элементы подключенные в цепи.");

                    return Result.Cancelled;
                }
            }
            else
            {
                // Only shown without a preselection: the first link queues every circuit, the
                // second lets the user pick elements, and Cancel ends the command.
                var dialog = new TaskDialog(Caption) { CommonButtons = TaskDialogCommonButtons.Cancel };

                dialog.AddCommandLink(TaskDialogCommandLinkId.CommandLink1, "Обработать все элементы",
                    "Будет рассчитана длина для всех электрических цепей в модели с учётом прокладки по кабеленесущим конструкциям.");

                dialog.AddCommandLink(TaskDialogCommandLinkId.CommandLink2, "Выбрать элементы",
                    "Будет рассчитана длина для одной электрической цепи с учётом прокладки по кабеленесущим конструкциям.");

                // Show blocks until the user chooses; the result drives the switch below and the
                // later CommandLink1 checks.
                prompt = dialog.Show();

                switch (prompt)
                {
                    case TaskDialogResult.CommandLink1:
                        // Every circuit in the model is queued.
                        electricalSystemsElements.AddRange(allElectricalSystemsElements);
                        break;

                    case TaskDialogResult.CommandLink2:
                        try
                        {
                            var builtInCategories = new List<BuiltInCategory>()
                            {
                                BuiltInCategory.OST_ElectricalEquipment,
                                BuiltInCategory.OST_ElectricalFixtures,
                                BuiltInCategory.OST_LightingDevices,
                                BuiltInCategory.OST_LightingFixtures,
                                BuiltInCategory.OST_DataDevices,
                                BuiltInCategory.OST_GenericAnnotation,
                            };

                            // Pressing Esc during PickObjects throws, which the catch below turns
                            // into the error dialog and a cancelled result; the filter decides
                            // which elements can be picked.
                            var pickedReferences = selection.PickObjects(ObjectType.Element,
                                new FamilySelectionByElectricalSystemFilter(), "Выберите элементы электрической цепи.");

                            foreach (Reference reference in pickedReferences)
                            {
                                // Picked elements are mapped like the preselection, except that
                                // there is no case for a picked circuit itself.
                                AnnotationSymbol annotationSymbol = document.GetElement(reference) as AnnotationSymbol;

                                if (annotationSymbol != null)
                                {
                                    var parameter = annotationSymbol.LookupParameter("Номер цепи");

                                    if (parameter == null) { continue; }

                                    var circuit = new FilteredElementCollector(document)
                                        .OfClass(typeof(ElectricalSystem))
                                        .Where(es => es.Name.Equals(parameter.AsString()))
                                        .OfType<ElectricalSystem>()
                                        .FirstOrDefault();

                                    if (circuit == null)
                                    {
                                        continue;
                                    }

                                    if (!processedSystems.Contains(circuit.Id))
                                    {
                                        processedSystems.Add(circuit.Id);
                                        electricalSystemsElements.Add(circuit);
                                    }
                                }
                                else if (document.GetElement(reference) is FamilyInstance familyInstance)
                                {
                                    var circuits = MainService.GetElectricalSystemsFromFamilyInstances(familyInstance);

                                    if (!circuits.Any()) { continue; }

                                    foreach (ElectricalSystem circuit in circuits)
                                    {
                                        if (!processedSystems.Contains(circuit.Id))
                                        {
                                            processedSystems.Add(circuit.Id);
                                            electricalSystemsElements.Add(circuit);
                                        }
                                    }
                                }
                                else
                                {
                                    continue;
                                }
                            }
                        }
                        catch
                        {
                            // The same message covers a cancelled pick and any failure while
                            // mapping picked elements to circuits.
                            TaskDialog.Show(Caption, $"Выполнение прервано!\n\nОшибка получения цепей из элементов.");

                            return Result.Cancelled;
                        }

                        // A pick that yields no circuit cancels the command.
                        if (electricalSystemsElements.Count == 0)
                        {
                            TaskDialog.Show(Caption, $"Выполнение прервано!\n\nНе выбраны элементы подключенные в цепи.");

                            return Result.Cancelled;
                        }
                        break;

                    case TaskDialogResult.Cancel:
                        return Result.Cancelled;
                }
            }

            // Groups the number clearing and every per-circuit write transaction; Assimilate at
            // the end merges them into one undo step. Returning from inside, as the error paths
            // do, leaves the group unfinished when it is disposed.
            using (var tg = new TransactionGroup(document, Caption))
            {
                tg.Start();

                // Only the process-all option calls KnkClearPaths; with a preselection or a pick,
                // prompt is not CommandLink1 and the selected circuits' numbers are handled
                // individually below.
                if (prompt == TaskDialogResult.CommandLink1)
                {
                    KnkClearPaths(commandData);
                }

                // Host conduits, cable trays and fittings; this list is used only to strip old
                // circuit numbers, not for routing.
                var knkElements = new List<ElementWrapper>();

                var knkConduits = new FilteredElementCollector(document)
                    .OfCategory(BuiltInCategory.OST_Conduit)
                    .WhereElementIsNotElementType()
                    .OfType<Conduit>()
                    .Select(e => new ElementWrapper(e))
                    .ToList();

                var knkCableTrays = new FilteredElementCollector(document)
                    .OfCategory(BuiltInCategory.OST_CableTray)
                    .WhereElementIsNotElementType()
                    .OfType<CableTray>()
                    .Select(e => new ElementWrapper(e))
                    .ToList();

                // Fittings without a ConnectorManager are left out.
                var knkConduitFittings = new FilteredElementCollector(document)
                    .OfCategory(BuiltInCategory.OST_ConduitFitting)
                    .WhereElementIsNotElementType()
                    .OfType<FamilyInstance>()
                    .Where(c => c.MEPModel.ConnectorManager != null)
                    .Select(e => new ElementWrapper(e))
                    .ToList();

                var knkCableTrayFittings = new FilteredElementCollector(document)
                    .OfCategory(BuiltInCategory.OST_CableTrayFitting)
                    .WhereElementIsNotElementType()
                    .OfType<FamilyInstance>()
                    .Where(c => c.MEPModel.ConnectorManager != null)
                    .Select(e => new ElementWrapper(e))
                    .ToList();

                knkElements.AddRange(knkConduits);
                knkElements.AddRange(knkCableTrays);
                knkElements.AddRange(knkConduitFittings);
                knkElements.AddRange(knkCableTrayFittings);

                // For selected circuits, each circuit's number is removed from the elements it was
                // written on before, as a whole line.
                if (prompt != TaskDialogResult.CommandLink1 || selection.GetElementIds().Any())
                {
                    // Committed before routing starts, so SetCircuitNumbers later adds each
                    // circuit's number only to the elements on its new path.
                    using (var t = new Transaction(document, Caption))
                    {
                        t.Start();

                        foreach (ElectricalSystem es in electricalSystemsElements)
                        {
                            // A circuit without a number yields an empty string, so only empty
                            // lines would be removed from the elements.
                            string selectedCircuitNumber = es.CircuitNumber ?? "";

                            var guid = new Guid("16c8a923-bc3a-46ef-86c0-c703dd3ae7f8");

                            foreach (ElementWrapper el in knkElements)
                            {
                                string circuitNumbers = null;

                                try
                                {
                                    // Elements whose ParamCircuitNumbers cannot be read throw here
                                    // and are skipped.
                                    circuitNumbers = el.ParamCircuitNumbers.AsString();
                                }
                                catch
                                {
                                    continue;
                                }

                                if (string.IsNullOrEmpty(circuitNumbers)) { continue; }

                                var lines = circuitNumbers.Split('\n').ToList();

                                // RemoveAll returns the number of lines removed; zero means the
                                // circuit was not listed, and the parameter is left unwritten.
                                if (lines.RemoveAll(n => n == selectedCircuitNumber) == 0)
                                {
                                    continue;
                                }

                                el.ParamCircuitNumbers.Set(string.Join("\n", lines));
                            }
                        }

                        t.Commit();
                    }
                }

                // Route candidates for finding each circuit's start element: host conduits and
                // cable trays plus those of every loaded link, all gathered into kKonduitElements
                // whatever their category.
                var kKonduitElements = new FilteredElementCollector(document)
                    .OfCategory(BuiltInCategory.OST_Conduit)
                    .WhereElementIsNotElementType()
                    .OfType<Conduit>()
                    .Select(e => new ElementWrapper(e))
                    .ToList();

                var kKableTrayElements = new FilteredElementCollector(document)
                    .OfCategory(BuiltInCategory.OST_CableTray)
                    .WhereElementIsNotElementType()
                    .OfType<CableTray>()
                    .Select(e => new ElementWrapper(e))
                    .ToList();

                var allRevitLinkInstances = new FilteredElementCollector(document)
                    .OfClass(typeof(RevitLinkInstance))
                    .OfType<RevitLinkInstance>()
                    .ToList();

                var kKonduitRevitLinkInstancesElements = new List<ElementWrapper>();
                var kKableTrayRevitLinkInstancesElements = new List<ElementWrapper>();

                foreach (RevitLinkInstance rli in allRevitLinkInstances)
                {
                    // A link that is not loaded has no document and adds nothing.
                    var rliDocument = rli.GetLinkDocument();

                    if (rliDocument == null) { continue; }

                    // These two lists are rebuilt for each link and appended right away, so every
                    // loaded link contributes its own conduits and cable trays.
                    kKonduitRevitLinkInstancesElements = new FilteredElementCollector(rliDocument)
                        .OfCategory(BuiltInCategory.OST_Conduit)
                        .WhereElementIsNotElementType()
                        .OfType<Conduit>()
                        .Select(e => new ElementWrapper(e))
                        .ToList();

                    kKableTrayRevitLinkInstancesElements = new FilteredElementCollector(rliDocument)
                        .OfCategory(BuiltInCategory.OST_CableTray)
                        .WhereElementIsNotElementType()
                        .OfType<CableTray>()
                        .Select(e => new ElementWrapper(e))
                        .ToList();

                    kKonduitElements.AddRange(kKonduitRevitLinkInstancesElements);
                    kKonduitElements.AddRange(kKableTrayRevitLinkInstancesElements);
                }

                // Host cable trays are appended last, so on an equal distance GetStartElement
                // keeps the conduits and linked elements listed before them.
                kKonduitElements.AddRange(kKableTrayElements);

                // Without any conduit or tray there is nothing to route along, so the command
                // stops inside the unfinished group.
                if (!kKonduitElements.Any())
                {
                    TaskDialog.Show(Caption, $"Выполнение прервано!\n\nВ модели отсутствуют лотки и короба.");

                    return Result.Cancelled;
                }

                // Circuits are processed in the order NaturalStringComparer gives their names, and
                // their results are written in this order.
                var orderedCircuits = electricalSystemsElements.OrderBy(es => es.Name, new NaturalStringComparer()).ToList();

                // Kept outside the loop because AdditionalLength and AdditionalLengthNearly take
                // it as the source element for every load of the current circuit.
                FamilyInstance baseEq = null;

                for (var j = 0; j < orderedCircuits.Count; j++) /* все электрические цепи в файле */
                {
                    XYZ xyzSource = null;

                    try
                    {
                        // A circuit without base equipment, or whose equipment has no point
                        // location, throws here and is skipped; it is still counted in the final
                        // processed-circuits message.
                        baseEq = orderedCircuits[j].BaseEquipment;

                        xyzSource = (baseEq.Location as LocationPoint).Point;
                    }
                    catch
                    {
                        continue;
                    }

                    // The start element is the route candidate whose curve passes closest to the
                    // source point; the network is walked from it.
                    ElementWrapper startElement = GetStartElement(xyzSource, kKonduitElements);

                    // If the start element lies in the network walked for a previous circuit, the
                    // graph is reused and only the working copy is renewed, discarding that
                    // circuit's leg vertices; otherwise all network state is cleared so it is
                    // rebuilt below.
                    if (_graphIdList.Contains(startElement.Id))
                    {
                        _graphClone = _graph.Clone();
                    }
                    else
                    {
                        _graphList.Clear();
                        _graphConduitList.Clear();
                        _graphCableTrayList.Clear();
                        _graphConduitFittingList.Clear();
                        _graphIdCableTrayFittingList.Clear();
                        _graphIdList.Clear();
                        _graph.Clear();
                        _edgeNames.Clear();
                        _graphClone.Clear();
                    }

                    // An empty _graphList means the network must be built: walk it from the start
                    // element, then add its vertices and edges.
                    if (_graphList.Count == 0)
                    {
                        GetElementInMEPSystem(startElement);

                        // Fittings and devices go first, then conduits, cable tray fittings and
                        // cable trays; later elements attach to vertices already added, so the
                        // order decides which point objects the graph keeps. A fitting appears
                        // once per connector line in these Values lists, and on its second pass
                        // the chaining step skips the pairs already recorded in _edgeNames.
                        AddVertexEdges(_graphConduitFittingList.Values.ToList());
                        AddVertexEdges(_graphConduitList.Keys.ToList());
                        AddVertexEdges(_graphIdCableTrayFittingList.Values.ToList());
                        AddVertexEdges(_graphCableTrayList.Keys.ToList());
                        // The working copy starts as an exact copy of the freshly built graph.
                        _graphClone = _graph.Clone();
                    }

                    // Replaced by the result of GetPathCircuit for routed loads; the one left
                    // after the last load supplies the conduit types used in the layout text.
                    var pathCircuit = new PathCircuit();

                    // Loads are the circuit's family instances that have a point location.
                    var connectedFromSystem = orderedCircuits[j].Elements.OfType<FamilyInstance>()
                        .Where(fi => fi.Location is LocationPoint).ToList();

                    // Loads nearest the source come first, so their legs are already in _legLines
                    // and _linesConduitNear when farther loads are routed and can be shared by
                    // them.
                    connectedFromSystem.Sort((x, y) =>
                        ((x.Location as LocationPoint).Point.DistanceTo(xyzSource)).CompareTo(
                            (y.Location as LocationPoint).Point.DistanceTo(xyzSource)));

                    // Each load is routed separately; the lengths of all loads add up in the
                    // circuit totals, while _checkConnectors and the subtraction lists keep shared
                    // stretches from counting twice.
                    foreach (FamilyInstance fi in connectedFromSystem)
                    {
                        XYZ xyzTarget = (fi.Location as LocationPoint)?.Point;

                        // Starts from the first conduit or tray in the network and keeps the one
                        // whose curve is closest to the load; curves whose distance cannot be
                        // computed are skipped, and ties keep the earlier element.
                        var nearestSegment = _graphList.FirstOrDefault(f => f.Element is Conduit || f.Element is CableTray);
                        var minCurveDistance = nearestSegment.Curve.Distance(xyzTarget);

                        foreach (ElementWrapper elementWrapper in _graphList)
                        {
                            // Only conduits and cable trays count as route segments in this
                            // search; fittings and devices in the network are passed over.
                            if (!(elementWrapper.Element is Conduit || elementWrapper.Element is CableTray))
                            {
                                continue;
                            }

                            double newDistance = 0.0;

                            try
                            {
                                newDistance = elementWrapper.Curve.Distance(xyzTarget);
                            }
                            catch
                            {
                                continue;
                            }

                            if (newDistance >= minCurveDistance) { continue; }

                            minCurveDistance = newDistance;
                            nearestSegment = elementWrapper;
                        }

                        ConnectorSet connectorSetStartElement = null;
                        ConnectorSet connectorSetEndElement = null;

                        // Connector sets of the start element and the nearest segment; cable trays
                        // are read through their ConnectorManager.
                        if (startElement.Element is CableTray cableTrayStart)
                        {
                            connectorSetStartElement = cableTrayStart.ConnectorManager.Connectors;
                        }
                        else
                        {
                            connectorSetStartElement = startElement.ConnectorSet;
                        }

                        // The nearest segment is read as a conduit when it is not a cable tray,
                        // which holds because only these two kinds pass the search above.
                        if (nearestSegment.Element is CableTray cableTrayEnd)
                        {
                            connectorSetEndElement = cableTrayEnd.ConnectorManager.Connectors;
                        }
                        else
                        {
                            connectorSetEndElement = (nearestSegment.Element as Conduit).ConnectorManager.Connectors;
                        }

                        // Picks the start element connector nearest the source and the segment
                        // connector nearest the load, keeping the first on ties.
                        var connectorStart = connectorSetStartElement.OfType<Connector>().First();
                        var nearlyStartDistance = xyzSource.DistanceTo(connectorStart.Origin);

                        foreach (Connector connector in connectorSetStartElement)
                        {
                            var newStarDistance = xyzSource.DistanceTo(connector.Origin);

                            if (newStarDistance >= nearlyStartDistance) { continue; }

                            nearlyStartDistance = newStarDistance;
                            connectorStart = connector;
                        }

                        var connectorEnd = connectorSetEndElement.OfType<Connector>().First();
                        var nearlyEndDistance = xyzTarget.DistanceTo(connectorEnd.Origin);

                        foreach (Connector connector in connectorSetEndElement)
                        {
                            var newEndDistance = xyzTarget.DistanceTo(connector.Origin);

                            if (newEndDistance >= nearlyEndDistance) { continue; }

                            nearlyEndDistance = newEndDistance;
                            connectorEnd = connector;
                        }

                        // Leg lines built for earlier direct loads may be closer to this load than
                        // any tray or conduit; they lower minCurveDistance for the
                        // direct-or-routed decision below but do not change nearestSegment.
                        foreach (Line line in _linesConduitNear)
                        {
                            double valueLine = 0.0;

                            try
                            {
                                valueLine = line.Distance(xyzTarget);
                            }
                            catch
                            {
                                continue;
                            }

                            if (valueLine >= minCurveDistance) { continue; }

                            minCurveDistance = valueLine;
                        }

                        _lastStartElement = startElement.Element;
                        _lastEndElement = nearestSegment.Element;

                        (bool additionalLengthExecute, double outherLength, ElementId typeObjectAdd, string errorMessage, ElementId typeObjectAdd2, double outherLength2) = (false, 0.0, null, string.Empty, null, 0.0);

                        // A load at least as close to the source as to any route segment or direct
                        // leg is wired directly. For example a source 2 ft from the load with the
                        // nearest conduit 5 ft away takes this branch; with the conduit 1 ft away
                        // the load is routed through the network.
                        if (xyzSource.DistanceTo(xyzTarget) <= minCurveDistance)
                        {
                            (additionalLengthExecute, outherLength, typeObjectAdd, errorMessage, typeObjectAdd2, outherLength2) = 
                                AdditionalLengthNearly(document, baseEq, baseEq, fi, fi);
                            // A direct load has no route length; its whole length is the Manhattan
                            // distance from source to load, put in slot 1 under the leg type found
                            // by AdditionalLengthNearly.
                            pathCircuit.LengthInCableTray = 0.0;
                            pathCircuit.LengthInConduit1 = 0.0;
                            pathCircuit.LengthInConduit2 = 0.0;
                            pathCircuit.LengthInConduit3 = 0.0;
                            pathCircuit.LengthInConduit4 = 0.0;
                            pathCircuit.LengthInConduit5 = 0.0;
                            pathCircuit.LengthInConduit6 = 0.0;

                            if (additionalLengthExecute)
                            {
                                // ConduitType1 is set here and LengthInConduit1 is replaced, not
                                // added to.
                                pathCircuit.ConduitType1 = typeObjectAdd;
                                pathCircuit.LengthInConduit1 = outherLength;
                            }
                            else
                            {
                                // A failed leg type lookup shows its message and stops the whole
                                // command, leaving earlier circuits' writes in the unfinished
                                // group.
                                TaskDialog.Show(Caption, errorMessage);

                                return Result.Cancelled;
                            }
                        }

                        else
                        {
                            (additionalLengthExecute, outherLength, typeObjectAdd, errorMessage, typeObjectAdd2, outherLength2) = 
                                AdditionalLength(document, baseEq, startElement.Element, fi, nearestSegment.Element);

                            // AdditionalLength adds legs from the source and the load to the
                            // working graph and sets _connectorStart and _connectorEnd; on failure
                            // its message is shown and the command stops.
                            if (!additionalLengthExecute)
                            {
                                TaskDialog.Show(Caption, errorMessage);

                                return Result.Cancelled;
                            }

                            if (_connectorStart != null && _connectorEnd != null)
                            {
                                // Endpoints are compared by their string form, so points that
                                // print the same are treated as one; then no route is searched and
                                // the direct Manhattan length is added to slot 1 instead.
                                if (!_connectorStart.ToString().Equals(_connectorEnd.ToString()))
                                {
                                    // Routes from the source entry point to the load's entry point
                                    // on _graphClone and returns this load's lengths sorted by
                                    // cable tray and conduit type slot.
                                    pathCircuit = GetPathCircuit(
                                        document,
                                        _connectorStart, _connectorEnd,
                                        // Both legs are credited by the leg accounting below, so
                                        // the route adds none of its own.
                                        0.0,
                                        typeObjectAdd,
                                        typeObjectAdd2,
                                        out bool checlTypeConduitNumber);

                                    // GetPathCircuit has already shown the warning about too many
                                    // conduit types, so the command just stops.
                                    if (checlTypeConduitNumber)
                                    {
                                        return Result.Cancelled;
                                    }
                                }
                                else
                                {
                                    (additionalLengthExecute, outherLength, typeObjectAdd, errorMessage, typeObjectAdd2, outherLength2) = AdditionalLengthNearly(document, baseEq, baseEq, fi, fi);

                                    // Unlike the direct branch above, this adds to slot 1 of the
                                    // current pathCircuit rather than replacing it.
                                    if (additionalLengthExecute)
                                    {
                                        pathCircuit.ConduitType1 = typeObjectAdd;
                                        pathCircuit.LengthInConduit1 += outherLength;
                                    }
                                    else
                                    {
                                        TaskDialog.Show(Caption, errorMessage);

                                        return Result.Cancelled;
                                    }
                                }
                            }
                        }

                        // This load's route lengths are added to the circuit totals; both are in
                        // meters.
                        _totalLengthCableTray += pathCircuit.LengthInCableTray;
                        _totalLengthConduit1 += pathCircuit.LengthInConduit1;
                        _totalLengthConduit2 += pathCircuit.LengthInConduit2;
                        _totalLengthConduit3 += pathCircuit.LengthInConduit3;
                        _totalLengthConduit4 += pathCircuit.LengthInConduit4;
                        _totalLengthConduit5 += pathCircuit.LengthInConduit5;
                        _totalLengthConduit6 += pathCircuit.LengthInConduit6;

                        // _totalLength sums the tray and six slot lengths; slot 7 grows only
                        // through the leg credits below, which add to _totalLength themselves.
                        _totalLength += pathCircuit.LengthInCableTray + pathCircuit.LengthInConduit1 +
                                        pathCircuit.LengthInConduit2 + pathCircuit.LengthInConduit3 +
                                        pathCircuit.LengthInConduit4 + pathCircuit.LengthInConduit5 +
                                        pathCircuit.LengthInConduit6;

                        // Leg lengths are credited only for routed loads; a direct load already
                        // carries its length in LengthInConduit1.
                        if (xyzSource.DistanceTo(xyzTarget) > minCurveDistance)
                        {
                            string resultString1 = string.Empty;
                            string resultString2 = string.Empty;
                            string resultString3 = string.Empty;
                            string resultString4 = string.Empty;
                            string resultString5 = string.Empty;
                            string resultString6 = string.Empty;

                            // Descriptions of the six slot types, with empty strings for unset
                            // slots or types without a description; the leg types below are
                            // matched to slots by id or by this description.
                            if (pathCircuit.ConduitType1 != null)
                            {
                                resultString1 = (document.GetElement(pathCircuit.ConduitType1) as ConduitType)?
                                    .get_Parameter(BuiltInParameter.ALL_MODEL_DESCRIPTION)
                                    .AsString();

                                if (resultString1 == null)
                                {
                                    resultString1 = string.Empty;
                                }
                            }
                            if (pathCircuit.ConduitType2 != null)
                            {
                                resultString2 = (document.GetElement(pathCircuit.ConduitType2) as ConduitType)?
                                    .get_Parameter(BuiltInParameter.ALL_MODEL_DESCRIPTION)
                                    .AsString();

                                if (resultString2 == null)
                                {
                                    resultString2 = string.Empty;
                                }
                            }
                            if (pathCircuit.ConduitType3 != null)
                            {
                                resultString3 = (document.GetElement(pathCircuit.ConduitType3) as ConduitType)?
                                    .get_Parameter(BuiltInParameter.ALL_MODEL_DESCRIPTION)
                                    .AsString();

                                if (resultString3 == null)
                                {
                                    resultString3 = string.Empty;
                                }
                            }
                            if (pathCircuit.ConduitType4 != null)
                            {
                                resultString4 = (document.GetElement(pathCircuit.ConduitType4) as ConduitType)?
                                    .get_Parameter(BuiltInParameter.ALL_MODEL_DESCRIPTION)
                                    .AsString();

                                if (resultString4 == null)
                                {
                                    resultString4 = string.Empty;
                                }
                            }
                            if (pathCircuit.ConduitType5 != null)
                            {
                                resultString5 = (document.GetElement(pathCircuit.ConduitType5) as ConduitType)?
                                    .get_Parameter(BuiltInParameter.ALL_MODEL_DESCRIPTION)
                                    .AsString();

                                if (resultString5 == null)
                                {
                                    resultString5 = string.Empty;
                                }
                            }
                            if (pathCircuit.ConduitType6 != null)
                            {
                                resultString6 = (document.GetElement(pathCircuit.ConduitType6) as ConduitType)?
                                    .get_Parameter(BuiltInParameter.ALL_MODEL_DESCRIPTION)
                                    .AsString();

                                if (resultString6 == null)
                                {
                                    resultString6 = string.Empty;
                                }
                            }

                            // The source leg is credited to the first slot whose type id or
                            // description matches the leg type, once per circuit. Matching by
                            // description lets an empty description match an unset slot: with slot
                            // 1 described and slot 2 unset, a leg type without description lands
                            // in slot 2.
                            if (outherLength != 0.0 && !_checkLenghtBase)
                            {
                                string resultStringBase = (document.GetElement(typeObjectAdd) as ConduitType)?
                                        .get_Parameter(BuiltInParameter.ALL_MODEL_DESCRIPTION)
                                        .AsString();

                                if (resultStringBase == null)
                                {
                                    resultStringBase = string.Empty;
                                }

                                if (typeObjectAdd.Equals(pathCircuit.ConduitType1) || resultStringBase.Equals(resultString1))
                                {
                                    _totalLengthConduit1 += outherLength;

                                    _totalLength += outherLength;
                                }
                                else if (typeObjectAdd.Equals(pathCircuit.ConduitType2) || resultStringBase.Equals(resultString2))
                                {
                                    _totalLengthConduit2 += outherLength;

                                    _totalLength += outherLength;
                                }
                                else if (typeObjectAdd.Equals(pathCircuit.ConduitType3) || resultStringBase.Equals(resultString3))
                                {
                                    _totalLengthConduit3 += outherLength;

                                    _totalLength += outherLength;
                                }
                                else if (typeObjectAdd.Equals(pathCircuit.ConduitType4) || resultStringBase.Equals(resultString4))
                                {
                                    _totalLengthConduit4 += outherLength;

                                    _totalLength += outherLength;
                                }
                                else if (typeObjectAdd.Equals(pathCircuit.ConduitType5) || resultStringBase.Equals(resultString5))
                                {
                                    _totalLengthConduit5 += outherLength;

                                    _totalLength += outherLength;
                                }
                                else if (typeObjectAdd.Equals(pathCircuit.ConduitType6) || resultStringBase.Equals(resultString6))
                                {
                                    _totalLengthConduit6 += outherLength;

                                    _totalLength += outherLength;
                                }
                                else
                                {
                                    // No slot matched: the leg goes to slot 7, whose type is
                                    // remembered for the layout text.
                                    _elementIdConduit7 = typeObjectAdd;

                                    _totalLengthConduit7 += outherLength;

                                    _totalLength += outherLength;
                                }

                                    // Set even when slot 7 took the length, so no later load of
                                    // this circuit adds the source leg again.
                                    _checkLenghtBase = true;
                            }

                            // The finish leg from the route to this load is credited for every
                            // routed load, with the same slot matching as the source leg.
                            if (outherLength2 != 0.0)
                            {
                                string resultStringBase = (document.GetElement(typeObjectAdd2) as ConduitType)?
                                        .get_Parameter(BuiltInParameter.ALL_MODEL_DESCRIPTION)
                                        .AsString();

                                if (resultStringBase == null)
                                {
                                    resultStringBase = string.Empty;
                                }

                                if (typeObjectAdd2.Equals(pathCircuit.ConduitType1) || resultStringBase.Equals(resultString1))
                                {
                                    _totalLengthConduit1 += outherLength2;

                                    _totalLength += outherLength2;
                                }
                                else if (typeObjectAdd2.Equals(pathCircuit.ConduitType2) || resultStringBase.Equals(resultString2))
                                {
                                    _totalLengthConduit2 += outherLength2;

                                    _totalLength += outherLength2;
                                }
                                else if (typeObjectAdd2.Equals(pathCircuit.ConduitType3) || resultStringBase.Equals(resultString3))
                                {
                                    _totalLengthConduit3 += outherLength2;

                                    _totalLength += outherLength2;
                                }
                                else if (typeObjectAdd2.Equals(pathCircuit.ConduitType4) || resultStringBase.Equals(resultString4))
                                {
                                    _totalLengthConduit4 += outherLength2;

                                    _totalLength += outherLength2;
                                }
                                else if (typeObjectAdd2.Equals(pathCircuit.ConduitType5) || resultStringBase.Equals(resultString5))
                                {
                                    _totalLengthConduit5 += outherLength2;

                                    _totalLength += outherLength2;
                                }
                                else if (typeObjectAdd2.Equals(pathCircuit.ConduitType6) || resultStringBase.Equals(resultString6))
                                {
                                    _totalLengthConduit6 += outherLength2;

                                    _totalLength += outherLength2;
                                }
                                else
                                {
                                    _elementIdConduit7 = typeObjectAdd2;

                                    _totalLengthConduit7 += outherLength2;

                                    _totalLength += outherLength2;
                                }
                            }
                        }
                        // This load's path elements join the circuit's list before the next load,
                        // so fittings credited now are skipped by GetPathCircuit for later loads.
                        _iListElementId.AddRange(pathCircuit.Elements);

                        // Cleared so the next load cannot see this load's route end.
                        _connectorEnd = null;
                    }

                    // Descriptions, matched exactly and case-sensitively, that get no suffix in
                    // the layout text.
                    var filters = new List<string>
                    {
                        "лоток",
                        "открыто",
                        "скрыто",
                        "штраба",
                        "в штрабе",
                        "к/к",
                        "кк",
                        "Кабельная трасса",
                    };

                    // One transaction per circuit writes the numbers, the length and the layout
                    // text.
                    using (var t = new Transaction(document, "Записать значения параметров"))
                    {
                        t.Start();

                        // The number written to path elements comes from CircuitNumber, while the
                        // ordering above used Name.
                        var circuitNumber = orderedCircuits[j].CircuitNumber;

                        // Circuit numbers are written only when the start element belongs to the
                        // host document.
                        if (!startElement.Element.Document.IsLinked)
                        {
                            SetCircuitNumbers(document, circuitNumber, _iListElementId, parameterNames);
                        }

                        // Suffix appended to each conduit description in the layout text; each
                        // slot block resets it to 16 and clears it for the default description or
                        // a description in filters.
                        var kKnkUnitsOfMeasurement = "16";

                        var circuitLayout = new List<string>();

                        // The cable tray entry appears only above 1 m, rounded with Math.Round,
                        // which rounds halves to even: 12.5 m gives an entry ending in -12 and
                        // 13.5 m one ending in -14.
                        if (_totalLengthCableTray > 1)
                        {
                            circuitLayout.Add($"лоток-{Math.Round(_totalLengthCableTray)}");
                            kKnkUnitsOfMeasurement = "16";
                        }

                        string conduitType1 = string.Empty;
                        string conduitType2 = string.Empty;
                        string conduitType3 = string.Empty;
                        string conduitType4 = string.Empty;
                        string conduitType5 = string.Empty;
                        string conduitType6 = string.Empty;
                        string conduitType7 = string.Empty;

                        // Slot 1 is listed once its total exceeds 0.1 m, and totals up to 1 m are
                        // shown as 1. For example 0.5 m of a type described as A gives A16-1, and
                        // 3.4 m gives A16-3.
                        if (_totalLengthConduit1 > 0.1)
                        {
                            kKnkUnitsOfMeasurement = "16";

                            if (pathCircuit.ConduitType1 != null)
                            {
                                // The description comes from the slot type of the last load's
                                // pathCircuit.
                                conduitType1 = (document.GetElement(pathCircuit.ConduitType1) as
                                        ConduitType)?
                                    .get_Parameter(BuiltInParameter.ALL_MODEL_DESCRIPTION)
                                    .AsString();
                            }

                            // Without a description, the slot-7 type's description is used, or, if
                            // none was remembered, the default text with no suffix.
                            if (string.IsNullOrEmpty(conduitType1))
                            {
                                if (_elementIdConduit7 != null)
                                {
                                    conduitType1 = (document.GetElement(_elementIdConduit7) as
                                            ConduitType)?
                                        .get_Parameter(BuiltInParameter.ALL_MODEL_DESCRIPTION)
                                        .AsString();
                                }
                                else
                                {
                                    conduitType1 = "открыто";
                                    kKnkUnitsOfMeasurement = string.Empty;
                                }

                            }
                            if (filters.Contains(conduitType1))
                            {
                                kKnkUnitsOfMeasurement = string.Empty;
                            }
                            
                            if (_totalLengthConduit1 > 1)
                            {
                                circuitLayout.Add($"{conduitType1}{kKnkUnitsOfMeasurement}-{Math.Round(_totalLengthConduit1)}");
                            }
                            else
                            {
                                circuitLayout.Add($"{conduitType1}{kKnkUnitsOfMeasurement}-{1}");
                            }
                        }

                        if (_totalLengthConduit2 > 0.1)
                        {
                            kKnkUnitsOfMeasurement = "16";

                            if (pathCircuit.ConduitType2 != null)
                            {
                                conduitType2 = (document.GetElement(pathCircuit.ConduitType2) as
                                        ConduitType)?
                                    .get_Parameter(BuiltInParameter.ALL_MODEL_DESCRIPTION)
                                    .AsString();
                            }

                            if (string.IsNullOrEmpty(conduitType2))
                            {
                                if (_elementIdConduit7 != null)
                                {
                                    conduitType2 = (document.GetElement(_elementIdConduit7) as
                                            ConduitType)?
                                        .get_Parameter(BuiltInParameter.ALL_MODEL_DESCRIPTION)
                                        .AsString();
                                }
                                else
                                {
                                    conduitType2 = "открыто";
                                    kKnkUnitsOfMeasurement = string.Empty;
                                }
                            }
                            if (filters.Contains(conduitType2))
                            {
                                kKnkUnitsOfMeasurement = string.Empty;
                            }
                            // A second slot with the same description is merged into the first:
                            // the first list entry containing that description is removed and
                            // re-added with the summed total and the later slot's suffix. For
                            // example A at 3.2 m and A at 0.6 m replace A16-3 with A16-4, while
                            // 0.6 m and 0.3 m give A16-1.
                            if (conduitType2.Equals(conduitType1))
                            {
                                circuitLayout.Remove(circuitLayout[
                                    circuitLayout.IndexOf(
                                        circuitLayout.Where(el => el.Contains(conduitType1)).FirstOrDefault())]);

                                if (_totalLengthConduit1 + _totalLengthConduit2 > 1)
                                {
                                    // Slot 1's total now includes slot 2, so a later slot merging
                                    // into slot 1 adds onto this sum.
                                    _totalLengthConduit1 = _totalLengthConduit1 + _totalLengthConduit2;
                                    circuitLayout.Add($"{conduitType1}{kKnkUnitsOfMeasurement}-{Math.Round(_totalLengthConduit1)}");
                                }
                                else
                                {
                                    circuitLayout.Add($"{conduitType1}{kKnkUnitsOfMeasurement}-{1}");
                                }
                            }
                            else
                            {
                                if (_totalLengthConduit2 > 1)
                                {
                                    circuitLayout.Add($"{conduitType2}{kKnkUnitsOfMeasurement}-{Math.Round(_totalLengthConduit2)}");

                                }
                                else
                                {
                                    circuitLayout.Add($"{conduitType2}{kKnkUnitsOfMeasurement}-{1}");
                                }
                            }
                        }

                        // Slot 3 merges into slot 1 or 2 by description, checked in that order;
                        // otherwise it gets its own entry.
                        if (_totalLengthConduit3 > 0.1)
                        {
                            kKnkUnitsOfMeasurement = "16";

                            if (pathCircuit.ConduitType3 != null)
                            {
                                conduitType3 = (document.GetElement(pathCircuit.ConduitType3) as
                                        ConduitType)?
                                    .get_Parameter(BuiltInParameter.ALL_MODEL_DESCRIPTION)
                                    .AsString();
                            }

                            if (string.IsNullOrEmpty(conduitType3))
                            {
                                if (_elementIdConduit7 != null)
                                {
                                    conduitType3 = (document.GetElement(_elementIdConduit7) as
                                            ConduitType)?
                                        .get_Parameter(BuiltInParameter.ALL_MODEL_DESCRIPTION)
                                        .AsString();
                                }
                                else
                                {
                                    conduitType3 = "открыто";
                                    kKnkUnitsOfMeasurement = string.Empty;
                                }
                            }
                            if (filters.Contains(conduitType3))
                            {
                                kKnkUnitsOfMeasurement = string.Empty;
                            }
                            if (conduitType3.Equals(conduitType1))
                            {
                                circuitLayout.Remove(circuitLayout[
                                    circuitLayout.IndexOf(
                                        circuitLayout.Where(el => el.Contains(conduitType1)).FirstOrDefault())]);

                                if (_totalLengthConduit3 + _totalLengthConduit1 > 1)
                                {
                                    _totalLengthConduit1 = _totalLengthConduit3 + _totalLengthConduit1;
                                    circuitLayout.Add($"{conduitType1}{kKnkUnitsOfMeasurement}-{Math.Round(_totalLengthConduit1)}");
                                }
                                else
                                {
                                    circuitLayout.Add($"{conduitType1}{kKnkUnitsOfMeasurement}-{1}");
                                }
                            }
                            else if (conduitType3.Equals(conduitType2))
                            {
                                circuitLayout.Remove(circuitLayout[
                                    circuitLayout.IndexOf(
                                        circuitLayout.Where(el => el.Contains(conduitType2)).FirstOrDefault())]);

                                if (_totalLengthConduit3 + _totalLengthConduit2 > 1)
                                {
                                    _totalLengthConduit2 = _totalLengthConduit3 + _totalLengthConduit2;
                                    circuitLayout.Add($"{conduitType2}{kKnkUnitsOfMeasurement}-{Math.Round(_totalLengthConduit2)}");
                                }
                                else
                                {
                                    circuitLayout.Add($"{conduitType2}{kKnkUnitsOfMeasurement}-{1}");
                                }
                            }
                            else
                            {
                                if (_totalLengthConduit3 > 1)
                                {
                                    circuitLayout.Add($"{conduitType3}{kKnkUnitsOfMeasurement}-{Math.Round(_totalLengthConduit3)}");
                                }
                                else
                                {
                                    circuitLayout.Add($"{conduitType3}{kKnkUnitsOfMeasurement}-{1}");
                                }
                            }
                        }

                        // Slot 4 checks slots 1 to 3 for a matching description before adding its
                        // own entry.
                        if (_totalLengthConduit4 > 0.1)
                        {
                            kKnkUnitsOfMeasurement = "16";

                            if (pathCircuit.ConduitType4 != null)
                            {
                                conduitType4 = (document.GetElement(pathCircuit.ConduitType4) as
                                        ConduitType)?
                                    .get_Parameter(BuiltInParameter.ALL_MODEL_DESCRIPTION)
                                    .AsString();
                            }

                            if (string.IsNullOrEmpty(conduitType4))
                            {
                                if (_elementIdConduit7 != null)
                                {
                                    conduitType4 = (document.GetElement(_elementIdConduit7) as
                                            ConduitType)?
                                        .get_Parameter(BuiltInParameter.ALL_MODEL_DESCRIPTION)
                                        .AsString();
                                }
                                else
                                {
                                    conduitType4 = "открыто";
                                    kKnkUnitsOfMeasurement = string.Empty;
                                }
                            }
                            if (filters.Contains(conduitType4))
                            {
                                kKnkUnitsOfMeasurement = string.Empty;
                            }
                            if (conduitType4.Equals(conduitType1))
                            {
                                circuitLayout.Remove(circuitLayout[
                                    circuitLayout.IndexOf(
                                        circuitLayout.Where(el => el.Contains(conduitType1)).FirstOrDefault())]);

                                if (_totalLengthConduit4 + _totalLengthConduit1 > 1)
                                {
                                    _totalLengthConduit1 = _totalLengthConduit4 + _totalLengthConduit1;
                                    circuitLayout.Add($"{conduitType1}{kKnkUnitsOfMeasurement}-{Math.Round(_totalLengthConduit1)}");
                                }
                                else
                                {
                                    circuitLayout.Add($"{conduitType1}{kKnkUnitsOfMeasurement}-{1}");
                                }
                            }
                            else if (conduitType4.Equals(conduitType2))
                            {
                                circuitLayout.Remove(circuitLayout[
                                    circuitLayout.IndexOf(
                                        circuitLayout.Where(el => el.Contains(conduitType2)).FirstOrDefault())]);

                                if (_totalLengthConduit4 + _totalLengthConduit2 > 1)
                                {
                                    _totalLengthConduit2 = _totalLengthConduit4 + _totalLengthConduit2;
                                    circuitLayout.Add($"{conduitType2}{kKnkUnitsOfMeasurement}-{Math.Round(_totalLengthConduit2)}");
                                }
                                else
                                {
                                    circuitLayout.Add($"{conduitType2}{kKnkUnitsOfMeasurement}-{1}");
                                }
                            }
                            else if (conduitType4.Equals(conduitType3))
                            {
                                circuitLayout.Remove(circuitLayout[
                                    circuitLayout.IndexOf(
                                        circuitLayout.Where(el => el.Contains(conduitType3)).FirstOrDefault())]);

                                if (_totalLengthConduit4 + _totalLengthConduit3 > 1)
                                {
                                    _totalLengthConduit3 = _totalLengthConduit4 + _totalLengthConduit3;
                                    circuitLayout.Add($"{conduitType3}{kKnkUnitsOfMeasurement}-{Math.Round(_totalLengthConduit3)}");
                                }
                                else
                                {
                                    circuitLayout.Add($"{conduitType3}{kKnkUnitsOfMeasurement}-{1}");
                                }
                            }
                            else
                            {


                                if (_totalLengthConduit4 > 1)
                                {
                                    circuitLayout.Add($"{conduitType4}{kKnkUnitsOfMeasurement}-{Math.Round(_totalLengthConduit4)}");
                                }
                                else
                                {
                                    circuitLayout.Add($"{conduitType4}{kKnkUnitsOfMeasurement}-{1}");
                                }
                            }
                        }

                        // Slot 5 checks slots 1 to 4 the same way.
                        if (_totalLengthConduit5 > 0.1)
                        {
                            kKnkUnitsOfMeasurement = "16";

                            if (pathCircuit.ConduitType5 != null)
                            {
                                conduitType5 = (document.GetElement(pathCircuit.ConduitType5) as
                                        ConduitType)?
                                    .get_Parameter(BuiltInParameter.ALL_MODEL_DESCRIPTION)
                                    .AsString();
                            }

                            if (string.IsNullOrEmpty(conduitType5))
                            {
                                if (_elementIdConduit7 != null)
                                {
                                    conduitType5 = (document.GetElement(_elementIdConduit7) as
                                            ConduitType)?
                                        .get_Parameter(BuiltInParameter.ALL_MODEL_DESCRIPTION)
                                        .AsString();
                                }
                                else
                                {
                                    conduitType5 = "открыто";
                                    kKnkUnitsOfMeasurement = string.Empty;
                                }
                            }
                            if (filters.Contains(conduitType5))
                            {
                                kKnkUnitsOfMeasurement = string.Empty;
                            }
                            if (conduitType5.Equals(conduitType1))
                            {
                                circuitLayout.Remove(circuitLayout[
                                    circuitLayout.IndexOf(
                                        circuitLayout.Where(el => el.Contains(conduitType1)).FirstOrDefault())]);

                                if (_totalLengthConduit5 + _totalLengthConduit1 > 1)
                                {
                                    _totalLengthConduit1 = _totalLengthConduit5 + _totalLengthConduit1;
                                    circuitLayout.Add($"{conduitType1}{kKnkUnitsOfMeasurement}-{Math.Round(_totalLengthConduit1)}");
                                }
                                else
                                {
                                    circuitLayout.Add($"{conduitType1}{kKnkUnitsOfMeasurement}-{1}");
                                }
                            }
                            else if (conduitType5.Equals(conduitType2))
                            {
                                circuitLayout.Remove(circuitLayout[
                                    circuitLayout.IndexOf(
                                        circuitLayout.Where(el => el.Contains(conduitType2)).FirstOrDefault())]);

                                if (_totalLengthConduit5 + _totalLengthConduit2 > 1)
                                {
                                    _totalLengthConduit2 = _totalLengthConduit5 + _totalLengthConduit2;
                                    circuitLayout.Add($"{conduitType2}{kKnkUnitsOfMeasurement}-{Math.Round(_totalLengthConduit2)}");
                                }
                                else
                                {
                                    circuitLayout.Add($"{conduitType2}{kKnkUnitsOfMeasurement}-{1}");
                                }
                            }
                            else if (conduitType5.Equals(conduitType3))
                            {
                                circuitLayout.Remove(circuitLayout[
                                    circuitLayout.IndexOf(
                                        circuitLayout.Where(el => el.Contains(conduitType3)).FirstOrDefault())]);

                                if (_totalLengthConduit5 + _totalLengthConduit3 > 1)
                                {
                                    _totalLengthConduit3 = _totalLengthConduit5 + _totalLengthConduit3;
                                    circuitLayout.Add($"{conduitType3}{kKnkUnitsOfMeasurement}-{Math.Round(_totalLengthConduit3)}");
                                }
                                else
                                {
                                    circuitLayout.Add($"{conduitType3}{kKnkUnitsOfMeasurement}-{1}");
                                }
                            }
                            else if (conduitType5.Equals(conduitType4))
                            {
                                circuitLayout.Remove(circuitLayout[
                                    circuitLayout.IndexOf(
                                        circuitLayout.Where(el => el.Contains(conduitType4)).FirstOrDefault())]);

                                if (_totalLengthConduit5 + _totalLengthConduit4 > 1)
                                {
                                    _totalLengthConduit4 = _totalLengthConduit5 + _totalLengthConduit4;
                                    circuitLayout.Add($"{conduitType4}{kKnkUnitsOfMeasurement}-{Math.Round(_totalLengthConduit4)}");
                                }
                                else
                                {
                                    circuitLayout.Add($"{conduitType4}{kKnkUnitsOfMeasurement}-{1}");
                                }
                            }
                            else
                            {
                                if (_totalLengthConduit5 > 1)
                                {
                                    circuitLayout.Add($"{conduitType5}{kKnkUnitsOfMeasurement}-{Math.Round(_totalLengthConduit5)}");
                                }
                                else
                                {
                                    circuitLayout.Add($"{conduitType5}{kKnkUnitsOfMeasurement}-{1}");
                                }
                            }
                        }

                        // Slot 6 checks slots 1 to 5 the same way.
                        if (_totalLengthConduit6 > 0.1)
                        {
                            kKnkUnitsOfMeasurement = "16";

                            if (pathCircuit.ConduitType6 != null)
                            {
                                conduitType6 = (document.GetElement(pathCircuit.ConduitType6) as
                                        ConduitType)?
                                    .get_Parameter(BuiltInParameter.ALL_MODEL_DESCRIPTION)
                                    .AsString();
                            }

                            if (string.IsNullOrEmpty(conduitType6))
                            {
                                if (_elementIdConduit7 != null)
                                {
                                    conduitType6 = (document.GetElement(_elementIdConduit7) as
                                            ConduitType)?
                                        .get_Parameter(BuiltInParameter.ALL_MODEL_DESCRIPTION)
                                        .AsString();
                                }
                                else
                                {
                                    conduitType6 = "открыто";
                                    kKnkUnitsOfMeasurement = string.Empty;
                                }
                            }
                            if (filters.Contains(conduitType6))
                            {
                                kKnkUnitsOfMeasurement = string.Empty;
                            }
                            if (conduitType6.Equals(conduitType1))
                            {
                                circuitLayout.Remove(circuitLayout[
                                    circuitLayout.IndexOf(
                                        circuitLayout.Where(el => el.Contains(conduitType1)).FirstOrDefault())]);

                                if (_totalLengthConduit6 + _totalLengthConduit1 > 1)
                                {
                                    _totalLengthConduit1 = _totalLengthConduit6 + _totalLengthConduit1;
                                    circuitLayout.Add($"{conduitType1}{kKnkUnitsOfMeasurement}-{Math.Round(_totalLengthConduit1)}");
                                }
                                else
                                {
                                    circuitLayout.Add($"{conduitType1}{kKnkUnitsOfMeasurement}-{1}");
                                }
                            }
                            else if (conduitType6.Equals(conduitType2))
                            {
                                circuitLayout.Remove(circuitLayout[
                                    circuitLayout.IndexOf(
                                        circuitLayout.Where(el => el.Contains(conduitType2)).FirstOrDefault())]);

                                if (_totalLengthConduit6 + _totalLengthConduit2 > 1)
                                {
                                    _totalLengthConduit2 = _totalLengthConduit6 + _totalLengthConduit2;
                                    circuitLayout.Add($"{conduitType2}{kKnkUnitsOfMeasurement}-{Math.Round(_totalLengthConduit2)}");
                                }
                                else
                                {
                                    circuitLayout.Add($"{conduitType2}{kKnkUnitsOfMeasurement}-{1}");
                                }
                            }
                            else if (conduitType6.Equals(conduitType3))
                            {
                                circuitLayout.Remove(circuitLayout[
                                    circuitLayout.IndexOf(
                                        circuitLayout.Where(el => el.Contains(conduitType3)).FirstOrDefault())]);

                                if (_totalLengthConduit6 + _totalLengthConduit3 > 1)
                                {
                                    _totalLengthConduit3 = _totalLengthConduit6 + _totalLengthConduit3;
                                    circuitLayout.Add($"{conduitType3}{kKnkUnitsOfMeasurement}-{Math.Round(_totalLengthConduit3)}");
                                }
                                else
                                {
                                    circuitLayout.Add($"{conduitType3}{kKnkUnitsOfMeasurement}-{1}");
                                }
                            }
                            else if (conduitType6.Equals(conduitType4))
                            {
                                circuitLayout.Remove(circuitLayout[
                                    circuitLayout.IndexOf(
                                        circuitLayout.Where(el => el.Contains(conduitType4)).FirstOrDefault())]);

                                if (_totalLengthConduit6 + _totalLengthConduit4 > 1)
                                {
                                    _totalLengthConduit4 = _totalLengthConduit6 + _totalLengthConduit4;
                                    circuitLayout.Add($"{conduitType4}{kKnkUnitsOfMeasurement}-{Math.Round(_totalLengthConduit4)}");
                                }
                                else
                                {
                                    circuitLayout.Add($"{conduitType4}{kKnkUnitsOfMeasurement}-{1}");
                                }
                            }
                            else if (conduitType6.Equals(conduitType5))
                            {
                                circuitLayout.Remove(circuitLayout[
                                    circuitLayout.IndexOf(
                                        circuitLayout.Where(el => el.Contains(conduitType5)).FirstOrDefault())]);

                                if (_totalLengthConduit6 + _totalLengthConduit5 > 1)
                                {
                                    _totalLengthConduit5 = _totalLengthConduit6 + _totalLengthConduit5;
                                    circuitLayout.Add($"{conduitType5}{kKnkUnitsOfMeasurement}-{Math.Round(_totalLengthConduit5)}");
                                }
                                else
                                {
                                    circuitLayout.Add($"{conduitType5}{kKnkUnitsOfMeasurement}-{1}");
                                }
                            }
                            else
                            {
                                if (_totalLengthConduit6 > 1)
                                {
                                    circuitLayout.Add($"{conduitType6}{kKnkUnitsOfMeasurement}-{Math.Round(_totalLengthConduit6)}");
                                }
                                else
                                {
                                    circuitLayout.Add($"{conduitType6}{kKnkUnitsOfMeasurement}-{1}");
                                }
                            }
                        }

                        // Slot 7 takes its description from the remembered slot-7 type, or the
                        // default text without suffix, and merges into the first earlier slot with
                        // the same description.
                        if (_totalLengthConduit7 > 0.1)
                        {
                            kKnkUnitsOfMeasurement = "16";

                            if (_elementIdConduit7 != null)
                            {
                                conduitType7 = (document.GetElement(_elementIdConduit7) as
                                        ConduitType)?
                                    .get_Parameter(BuiltInParameter.ALL_MODEL_DESCRIPTION)
                                    .AsString();
                            }

                            if (string.IsNullOrEmpty(conduitType7))
                            {
                                conduitType7 = "открыто";
                                kKnkUnitsOfMeasurement = string.Empty;
                            }
                            if (filters.Contains(conduitType7))
                            {
                                kKnkUnitsOfMeasurement = string.Empty;
                            }
                            if (conduitType7.Equals(conduitType1))
                            {
                                circuitLayout.Remove(circuitLayout[
                                    circuitLayout.IndexOf(
                                        circuitLayout.Where(el => el.Contains(conduitType1)).FirstOrDefault())]);

                                if (_totalLengthConduit7 + _totalLengthConduit1 > 1)
                                {
                                    _totalLengthConduit1 = _totalLengthConduit7 + _totalLengthConduit1;
                                    circuitLayout.Add($"{conduitType1}{kKnkUnitsOfMeasurement}-{Math.Round(_totalLengthConduit1)}");
                                }
                                else
                                {
                                    circuitLayout.Add($"{conduitType1}{kKnkUnitsOfMeasurement}-{1}");
                                }
                            }
                            else if (conduitType7.Equals(conduitType2))
                            {
                                circuitLayout.Remove(circuitLayout[
                                    circuitLayout.IndexOf(
                                        circuitLayout.Where(el => el.Contains(conduitType2)).FirstOrDefault())]);

                                if (_totalLengthConduit7 + _totalLengthConduit2 > 1)
                                {
                                    _totalLengthConduit2 = _totalLengthConduit7 + _totalLengthConduit2;
                                    circuitLayout.Add($"{conduitType2}{kKnkUnitsOfMeasurement}-{Math.Round(_totalLengthConduit2)}");
                                }
                                else
                                {
                                    circuitLayout.Add($"{conduitType2}{kKnkUnitsOfMeasurement}-{1}");
                                }
                            }
                            else if (conduitType7.Equals(conduitType3))
                            {
                                circuitLayout.Remove(circuitLayout[
                                    circuitLayout.IndexOf(
                                        circuitLayout.Where(el => el.Contains(conduitType3)).FirstOrDefault())]);

                                if (_totalLengthConduit7 + _totalLengthConduit3 > 1)
                                {
                                    _totalLengthConduit3 = _totalLengthConduit7 + _totalLengthConduit3;
                                    circuitLayout.Add($"{conduitType3}{kKnkUnitsOfMeasurement}-{Math.Round(_totalLengthConduit3)}");
                                }
                                else
                                {
                                    circuitLayout.Add($"{conduitType3}{kKnkUnitsOfMeasurement}-{1}");
                                }
                            }
                            else if (conduitType7.Equals(conduitType4))
                            {
                                circuitLayout.Remove(circuitLayout[
                                    circuitLayout.IndexOf(
                                        circuitLayout.Where(el => el.Contains(conduitType4)).FirstOrDefault())]);

                                if (_totalLengthConduit7 + _totalLengthConduit4 > 1)
                                {
                                    _totalLengthConduit4 = _totalLengthConduit7 + _totalLengthConduit4;
                                    circuitLayout.Add($"{conduitType4}{kKnkUnitsOfMeasurement}-{Math.Round(_totalLengthConduit4)}");
                                }
                                else
                                {
                                    circuitLayout.Add($"{conduitType4}{kKnkUnitsOfMeasurement}-{1}");
                                }
                            }
                            else if (conduitType7.Equals(conduitType5))
                            {
                                circuitLayout.Remove(circuitLayout[
                                    circuitLayout.IndexOf(
                                        circuitLayout.Where(el => el.Contains(conduitType5)).FirstOrDefault())]);

                                if (_totalLengthConduit7 + _totalLengthConduit5 > 1)
                                {
                                    _totalLengthConduit5 = _totalLengthConduit7 + _totalLengthConduit5;
                                    circuitLayout.Add($"{conduitType5}{kKnkUnitsOfMeasurement}-{Math.Round(_totalLengthConduit5)}");
                                }
                                else
                                {
                                    circuitLayout.Add($"{conduitType5}{kKnkUnitsOfMeasurement}-{1}");
                                }
                            }
                            else if (conduitType7.Equals(conduitType6))
                            {
                                circuitLayout.Remove(circuitLayout[
                                    circuitLayout.IndexOf(
                                        circuitLayout.Where(el => el.Contains(conduitType6)).FirstOrDefault())]);

                                if (_totalLengthConduit7 + _totalLengthConduit6 > 1)
                                {
                                    _totalLengthConduit6 = _totalLengthConduit7 + _totalLengthConduit6;
                                    circuitLayout.Add($"{conduitType6}{kKnkUnitsOfMeasurement}-{Math.Round(_totalLengthConduit6)}");
                                }
                                else
                                {
                                    circuitLayout.Add($"{conduitType6}{kKnkUnitsOfMeasurement}-{1}");
                                }
                            }
                            else
                            {
                                if (_totalLengthConduit7 > 1)
                                {
                                    circuitLayout.Add($"{conduitType7}{kKnkUnitsOfMeasurement}-{Math.Round(_totalLengthConduit7)}");
                                }
                                else
                                {
                                    circuitLayout.Add($"{conduitType7}{kKnkUnitsOfMeasurement}-{1}");
                                }
                            }
                        }
                        // Both parameters are looked up by the stored names and skipped when
                        // absent; the length is the circuit's meter total as a number, and the
                        // layout entries are joined with a semicolon and a space.
                        orderedCircuits[j].LookupParameter(parameterNames.CableLength)?.Set(_totalLength);
                        orderedCircuits[j].LookupParameter(parameterNames.LayoutMethod)?.Set(string.Join("; ", circuitLayout));

                        // Deletes the listed elements inside the same write transaction.
                        foreach (ElementWrapper elementWrapper in _listDeleteConduit)
                        {
                            document.Delete(elementWrapper.Id);
                        }

                        t.Commit();
                    }

                    /* Удаляет*/
                    foreach (ElementWrapper elementWrapper in _listDeleteConduit)
                    {
                        // The deleted elements also leave the network lists, because _graphList
                        // and _graphConduitList survive to the next circuit when it reuses the
                        // graph.
                        _graphList.Remove(elementWrapper);
                        _graphConduitList.Remove(elementWrapper);
                    }

                    // Per-circuit state is reset here; _graph, _graphList, the element maps and
                    // _graphIdList stay for a following circuit that starts in the same network.
                    _listDeleteConduit.Clear();
                    _addConnectorsStart.Clear();
                    _addConnectorsFinish.Clear();
                    _connectorStart = null;
                    _checkConnectors.Clear();
                    _linesCableTray.Clear();
                    _linesConduit1.Clear();
                    _linesConduit2.Clear();
                    _linesConduit3.Clear();
                    _linesConduit4.Clear();
                    _linesConduit5.Clear();
                    _linesConduit6.Clear();
                    _linesConduitNear.Clear();
                    _linesConduitFittings.Clear();
                    _totalLength = 0.0;
                    _totalLengthCableTray = 0.0;
                    _totalLengthConduit1 = 0.0;
                    _totalLengthConduit2 = 0.0;
                    _totalLengthConduit3 = 0.0;
                    _totalLengthConduit4 = 0.0;
                    _totalLengthConduit5 = 0.0;
                    _totalLengthConduit6 = 0.0;
                    _totalLengthConduit7 = 0.0;
                    _iListElementId.Clear();
                    _legLines.Clear();
                    _listFinish.Clear();
                    _elementIdConduit7 = null;
                    _checkLenghtBase = false;
                }

                // Merges all transactions of the run into one undo entry.
                tg.Assimilate();
            }

            // Counts every queued circuit, including ones skipped for lacking a source.
            TaskDialog.Show(Caption, $"Обработано цепей: {electricalSystemsElements.Count}");

            return Result.Succeeded;
        }

        /// <summary>
        /// метод получения начального элемента (проверка растояния между точкой и линией)
        /// </summary>
        private ElementWrapper GetStartElement(XYZ xyzSource, List<ElementWrapper> knkElements)
        {
            // Linear scan for the element whose curve is nearest the point; First throws on an
            // empty list, which Execute rules out beforehand, and strict less-than keeps the
            // earlier element on ties.
            ElementWrapper startElement = knkElements.First();

            var startElementCurve = startElement.Curve;

            var minCurveDistance = startElementCurve.Distance(xyzSource);

            foreach (ElementWrapper elementWrapper in knkElements)
            {
                Curve elementWrapperCurve = elementWrapper.Curve;

                var newCurveDistance = elementWrapperCurve.Distance(xyzSource);

                if (newCurveDistance >= minCurveDistance) { continue; }

                minCurveDistance = newCurveDistance;
                startElement = elementWrapper;
            }

            return startElement;
        }

        /// <summary>
        /// Метод записи значения в параметры
        /// </summary>
        private void SetCircuitNumbers(Document doc, string circuitNumber, List<ElementId> elementIds,
            FamilyParameterData familyParameterNames)
        {
            // Ids handled in this call, so an id listed more than once in elementIds is written
            // once.
            var elementsPr = new List<ElementId>();

            foreach (ElementId elementId in elementIds)
            {
                if (elementsPr.Contains(elementId))
                {
                    continue;
                }

                if (elementId == null) { continue; }

                var element = doc.GetElement(elementId);

                // Existing numbers are read, the new number is added, and the list goes through
                // GetSortUniqList before being joined one per line and written to the
                // KnkCircuitNumber parameter, if the element has it.
                var result = GetCircuitNumbers(element, familyParameterNames);

                result.Item2.Add(circuitNumber);
                var circuitNumbers = string.Join("\n", result.Item2.GetSortUniqList());

                doc.GetElement(elementId).LookupParameter(familyParameterNames.KnkCircuitNumber)?.
                    Set(string.Join("\n", result.Item2.GetSortUniqList()));

                elementsPr.Add(elementId);
            }
        }

        /// <summary>
        /// Проверка наличия номера цепи в элементе
        /// </summary>
        public static (bool, List<string>) GetCircuitNumbers(Element element, FamilyParameterData familyParameterNames)
        {
            // Splits the stored value into lines, drops duplicates and blank lines, then applies
            // GetSortUniqList. For example the lines A, empty, B and A become A and B before that
            // call. Returns false with an empty list when the element lacks the parameter.
            List<string> circuitNumbers = new List<string>();

            if (element.LookupParameter(familyParameterNames.KnkCircuitNumber) != null)
            {
                if (!string.IsNullOrEmpty(element.LookupParameter(familyParameterNames.KnkCircuitNumber).AsString()))
                {
                    List<string> strings = element.LookupParameter(familyParameterNames.KnkCircuitNumber).AsString().
                            Split('\n').ToList();

                    circuitNumbers.AddRange(strings);
                }
            }

            circuitNumbers = circuitNumbers.Distinct().ToList();
            circuitNumbers.RemoveAll(string.IsNullOrWhiteSpace);

            // The first item tells the caller whether the parameter exists; SetCircuitNumbers uses
            // only the list.
            return element.LookupParameter(familyParameterNames.KnkCircuitNumber) == null
                ? (false, new List<string>())
                : (true, circuitNumbers.GetSortUniqList());
        }
        /// <summary>
        /// Получение координат присоединений элементов
        /// </summary>
        public List<XYZ> GetConnectors(ElementWrapper element, out List<string> connectedList)
        {
            // Returns the points of the element's curve and end connectors sorted by distance from
            // the model origin, and in connectedList the string forms of those that are connected.
            // AddVertexEdges chains the points in this order, so for connectors 2, 5 and 9 ft from
            // the origin the links run first to second and second to third.
            var xyzs = new List<XYZ>();

            connectedList = new List<string>();

            // A wrapper without an id yields no points.
            if (element.Id == null) return xyzs;

            switch (element.Element)
            {
                case Conduit conduit:
                {
                    // Curve and End connectors are kept; connectors of any other ConnectorType are
                    // left out.
                    List<Connector> connectors = conduit.ConnectorManager.Connectors.OfType<Connector>().Where(connector =>
                        connector.ConnectorType == ConnectorType.Curve
                        || connector.ConnectorType == ConnectorType.End).ToList();

                    // The sort gives a fixed chaining order that does not depend on the order the
                    // connector manager returns.
                    connectors.Sort((i, j) =>
                        i.Origin.DistanceTo(XYZ.Zero).CompareTo(j.Origin.DistanceTo(XYZ.Zero)));

                    foreach (Connector connector in connectors)
                    {
                        // For conduits and cable trays, connectors whose origin or state cannot be
                        // read are skipped; the family instance case has no such guard.
                        try
                        {
                            xyzs.Add(connector.Origin);

                            if (connector.IsConnected)
                            {
                                connectedList.Add(connector.Origin.ToString());
                            }
                        }
                        catch
                        {
                        }
                    }

                    break;
                }
                case CableTray cableTray:
                {
                    List<Connector> connectors = cableTray.ConnectorManager.Connectors.OfType<Connector>().Where(connector =>
                        connector.ConnectorType == ConnectorType.Curve
                        || connector.ConnectorType == ConnectorType.End).ToList();

                    connectors.Sort((i, j) =>
                        i.Origin.DistanceTo(XYZ.Zero).CompareTo(j.Origin.DistanceTo(XYZ.Zero)));

                    foreach (Connector connector in connectors)
                    {
                        try
                        {
                            xyzs.Add(connector.Origin);

                            if (connector.IsConnected)
                            {
                                connectedList.Add(connector.Origin.ToString());
                            }
                        }
                        catch
                        {
                        }
                    }

                    break;
                }
                // Family instances are read through MEPModel.ConnectorManager.
                case FamilyInstance familyInstance:
                {
                    List<Connector> connectors = familyInstance.MEPModel.ConnectorManager.Connectors.OfType<Connector>().Where(connector =>
                        connector.ConnectorType == ConnectorType.Curve
                        || connector.ConnectorType == ConnectorType.End).ToList();

                    connectors.Sort((i, j) =>
                        i.Origin.DistanceTo(XYZ.Zero).CompareTo(j.Origin.DistanceTo(XYZ.Zero)));

                    foreach (Connector connector in connectors)
                    {
                        xyzs.Add(connector.Origin);

                        if (connector.IsConnected)
                        {
                            connectedList.Add(connector.Origin.ToString());
                        }
                    }

                    break;
                }
            }

            return xyzs;
        }

        /// <summary> 
        /// Метод получения пути к загрузке
        /// </summary>
        /// <param name="startPoint">Координаты точки источника</param>
        /// <param name="endPoint">Координаты точки приема</param>
        /// <param name="addLength">дополнительная длина</param>
        public PathCircuit GetPathCircuit(
            Document doc,
            XYZ startPoint,
            XYZ endPoint,
            double addLength,
            ElementId elementId1,
            ElementId elementId2,
            out bool checlTypeConduitNumber)
        {
            // Cleared at entry; set only when an edge lies on a conduit while the number of
            // conduit types is outside 1 to 6.
            checlTypeConduitNumber = false;

            var pathCircuit = new PathCircuit
            {
                StartPoint = startPoint,
                EndPoint = endPoint
            };

            string xyzsKeyStart = string.Empty;
            string xyzsKeyEnd = string.Empty;

            var connectorFormSystem = new List<Connector>();

            // Finds the graph vertices matching the two endpoints; a vertex matching both is taken
            // only as start, and an endpoint with no match stays null.
            var localVertexes = _graphClone.Vertices.ToList();

            XYZ startVertex = null;
            XYZ endVertex = null;

            foreach (XYZ xyz in localVertexes)
            {
                if (startPoint.IsAlmostEqualTo(xyz))
                {
                    startVertex = xyz;

                    if (endVertex != null) { break; }
                }
                else if (endPoint.IsAlmostEqualTo(xyz))
                {
                    endVertex = xyz;

                    if (startVertex != null) { break; }
                }
            }

            IEnumerable<Edge<XYZ>> path = null;

            try
            {
                // A* with an edge cost equal to the straight distance between its ends and a
                // constant heuristic of 1, rooted at the start vertex; tryGetPath then reports
                // whether the end vertex is reachable.
                TryFunc<XYZ, IEnumerable<Edge<XYZ>>> tryGetPath = _graphClone.ShortestPathsAStar(
                    edge => edge.Source.DistanceTo(edge.Target), c => 1, startVertex);

                var xyzsInPath = new List<XYZ>();

                if (tryGetPath(endVertex, out IEnumerable<Edge<XYZ>> foundPath))
                {
                    path = foundPath;

                    // Vertexes holds the start point followed by the target of each path edge in
                    // order.
                    xyzsInPath.Add(startPoint);
                    xyzsInPath.AddRange(path.Select(edge => edge.Target));

                    pathCircuit.Vertexes = xyzsInPath.Select(c => c).ToList();
                }
            }
            catch (Exception ex)
            {
                // Search errors are shown and rethrown to the caller.
                TaskDialog.Show(Caption, ex.Message);

                throw;
            }

            var xyzsInEdge = string.Empty;

            var edges = new List<Edge<XYZ>>();

            if (path != null)
            {
                foreach (Edge<XYZ> edge in path)
                {
                    edges.Add(edge);
                    xyzsInEdge += $"{edge.Source}=>{edge.Target}\n";
                }
            }

            // Type ids of every conduit in the network, repeated once per conduit; the collector
            // below narrows them to the ConduitType elements among those ids.
            var conduitElementTypeIways = _graphConduitList.Keys.Select(conduit => conduit.Element.GetTypeId()).ToList();

            List<ElementId> conduitElementTypes = conduitElementTypeIways;

            var conduitElementCategories = new List<ElementId>();

            try
            {
                // Collecting from the given ids restricts the result to those elements, and
                // OfClass keeps conduit types.
                conduitElementCategories = new FilteredElementCollector(doc, conduitElementTypes)
                    .OfClass(typeof(ConduitType))
                    .OfType<ConduitType>()
                    .Select(type => type.Id).ToList();

                // Slots fill in collector order; indexing past the end throws and the empty catch
                // ends the filling, so with two conduit types slots 1 and 2 are set and slots 3 to
                // 6 stay null.
                pathCircuit.ConduitType1 = conduitElementCategories[0];
                pathCircuit.ConduitType2 = conduitElementCategories[1];
                pathCircuit.ConduitType3 = conduitElementCategories[2];
                pathCircuit.ConduitType4 = conduitElementCategories[3];
                pathCircuit.ConduitType5 = conduitElementCategories[4];
                pathCircuit.ConduitType6 = conduitElementCategories[5];
            }
            catch 
            {
            }

            // With no path, the extra length is credited to every slot whose type matches either
            // leg type; the one caller passes none, as it credits the legs itself.
            if (path == null)
            {
                if (pathCircuit.ConduitType1 != null)
                {
                    if (pathCircuit.ConduitType1.Equals(elementId1) || pathCircuit.ConduitType1.Equals(elementId2))
                    {
                        pathCircuit.LengthInConduit1 += addLength;
                    }
                }
                if (pathCircuit.ConduitType2 != null)
                {
                    if (pathCircuit.ConduitType2.Equals(elementId1) || pathCircuit.ConduitType2.Equals(elementId2))
                    {
                        pathCircuit.LengthInConduit2 += addLength;
                    }
                }
                if (pathCircuit.ConduitType3 != null)
                {
                    if (pathCircuit.ConduitType3.Equals(elementId1) || pathCircuit.ConduitType3.Equals(elementId2))
                    {
                        pathCircuit.LengthInConduit3 += addLength;
                    }
                }
                if (pathCircuit.ConduitType4 != null)
                {
                    if (pathCircuit.ConduitType4.Equals(elementId1) || pathCircuit.ConduitType4.Equals(elementId2))
                    {
                        pathCircuit.LengthInConduit4 += addLength;
                    }
                }
                if (pathCircuit.ConduitType5 != null)
                {
                    if (pathCircuit.ConduitType5.Equals(elementId1) || pathCircuit.ConduitType5.Equals(elementId2))
                    {
                        pathCircuit.LengthInConduit5 += addLength;
                    }
                }
                if (pathCircuit.ConduitType6 != null)
                {
                    if (pathCircuit.ConduitType6.Equals(elementId1) || pathCircuit.ConduitType6.Equals(elementId2))
                    {
                        pathCircuit.LengthInConduit6 += addLength;
                    }
                }
            }

            else
            {
                List<Element> elementsConduit1 = new List<Element>();
                List<Element> elementsConduit2 = new List<Element>();
                List<Element> elementsConduit3 = new List<Element>();
                List<Element> elementsConduit4 = new List<Element>();

                var elementIdsTypes = new List<ElementId>();

                // Each edge of the found path is credited to at most one element: cable tray
                // fittings first, then conduit fittings and devices, then cable trays, then
                // conduits; an edge matching none adds nothing.
                foreach (Edge<XYZ> edge in edges)
                {
                    var result = false;

                    double distanceEgde = edge.Source.DistanceTo(edge.Target);
                    // Edge lengths are converted from feet to meters, so a 3 ft edge gives 0.9144
                    // m; edges under 0.0027 m are skipped.
                    double convertFromFeetEgde = UnitUtils.ConvertFromInternalUnits(distanceEgde, UnitTypeId.Meters);

                    if (convertFromFeetEgde < 0.0027)
                    {
                        continue;
                    }

                    // Edges already credited for an earlier load of this circuit are skipped.
                    var keyEgde = $"{edge.Source}=>{edge.Target}; ";

                    if (_checkConnectors.Contains(keyEgde))
                    {
                        continue;
                    }

                    _checkConnectors.Add(keyEgde);

                    Line line = null;

                    try
                    {
                        // Edges whose ends are too close for Line.CreateBound throw and are
                        // skipped.
                        line = Line.CreateBound(edge.Source, edge.Target);
                    }
                    catch
                    {
                        continue;
                    }

                    // A cable tray fitting line credits the edge when Intersect reports Equal;
                    // lines under 0.0026 ft are ignored.
                    foreach (Line line1 in _graphIdCableTrayFittingList.Keys)
                    {
                        if (line1.Length < 0.0026) { continue; }

                        ElementWrapper elementWrapper = _graphIdCableTrayFittingList[line1];

                        // _iListElementId grows after each load, so a fitting credited for an
                        // earlier load of this circuit is passed over here.
                        if (_iListElementId.Contains(elementWrapper.Id))
                        {
                            continue;
                        }

                        ConnectorSet connectorSet = elementWrapper.ConnectorSet;

                        if (line1.Intersect(line) != SetComparisonResult.Equal)
                        {
                            continue;
                        }

                        // The whole edge length goes to the tray length without overlap
                        // subtraction, and the fitting is marked on the path.
                        pathCircuit.LengthInCableTray += convertFromFeetEgde;
                        pathCircuit.Elements.Add(elementWrapper.Id);

                        result = true;

                        break;
                    }

                    if (result) { continue; }

                    // A fitting or device line must start and end at the edge's source and target
                    // in that order, must not be disjoint from it, and must not have been credited
                    // before in this circuit under the same Origin.
                    foreach (Line line1 in _graphConduitFittingList.Keys)
                    {
                        if (line1.Length < 0.0026) { continue; }

                        ElementWrapper elementWrapper = _graphConduitFittingList[line1];

                        if (_iListElementId.Contains(elementWrapper.Id))
                        {
                            continue;
                        }

                        ConnectorSet connectorSet = elementWrapper.ConnectorSet;

                        if (!line1.GetEndPoint(0).IsAlmostEqualTo(edge.Source) ||
                            !line1.GetEndPoint(1).IsAlmostEqualTo(edge.Target))
                        {
                            continue;
                        }

                        if (line1.Intersect(line) == SetComparisonResult.Disjoint)
                        {
                            continue;
                        }

                        // Fitting lines are tracked by the string form of their Origin.
                        if (_linesConduitFittings.Contains(line1.Origin.ToString()))
                        {
                            continue;
                        }

                        ElementId conduitType = null;

                        // The slot type comes from the element connected to each connector; the
                        // value from the last connector that yields one is kept.
                        foreach (Connector connector in connectorSet)
                        {
                            try
                            {
                                conduitType = connector.AllRefs.OfType<Connector>().Skip(0).FirstOrDefault().Owner
                                    .GetTypeId();
                            }
                            catch
                            {
                            }
                        }

                        // The edge length goes to the first slot whose type equals the connected
                        // element's type; with no match the fitting is still recorded as used and
                        // on the path, with no length added.
                        if (conduitType.Equals(pathCircuit.ConduitType1))
                        {
                            pathCircuit.LengthInConduit1 += convertFromFeetEgde;
                        }
                        else if (conduitType.Equals(pathCircuit.ConduitType2))
                        {
                            pathCircuit.LengthInConduit2 += convertFromFeetEgde;
                        }
                        else if (conduitType.Equals(pathCircuit.ConduitType3))
                        {
                            pathCircuit.LengthInConduit3 += convertFromFeetEgde;
                        }
                        else if (conduitType.Equals(pathCircuit.ConduitType4))
                        {
                            pathCircuit.LengthInConduit4 += convertFromFeetEgde;
                        }
                        else if (conduitType.Equals(pathCircuit.ConduitType5))
                        {
                            pathCircuit.LengthInConduit5 += convertFromFeetEgde;
                        }
                        else if (conduitType.Equals(pathCircuit.ConduitType6))
                        {
                            pathCircuit.LengthInConduit6 += convertFromFeetEgde;
                        }

                        // Recording the fitting line's Origin stops it from being credited again
                        // in this circuit.
                        _linesConduitFittings.Add(line1.Origin.ToString());

                        pathCircuit.Elements.Add(elementWrapper.Id);

                        result = true;

                        break;
                    }

                    if (result) { continue; }

                    // A cable tray edge is credited minus its overlap with tray edges already
                    // counted in this circuit, then recorded for later comparisons.
                    foreach (ElementWrapper knkElement in _graphCableTrayList.Keys)
                    {
                        Line element2Location = _graphCableTrayList[knkElement];

                        if (element2Location.Intersect(line) != SetComparisonResult.Equal)
                        {
                            continue;
                        }

                        var lengthLine1 = SubtractionLength(line, _linesCableTray);

                        pathCircuit.LengthInCableTray += convertFromFeetEgde - (lengthLine1);
                        pathCircuit.Elements.Add(knkElement.Id);
                        _linesCableTray.Add(line);

                        result = true;

                        break;
                    }

                    if (result) { continue; }

                    // The first conduit whose line Intersect reports Equal to the edge takes it;
                    // its type's position among conduitElementCategories selects the slot, and the
                    // number of types selects which positions are checked.
                    foreach (ElementWrapper knkElement in _graphConduitList.Keys)
                    {
                        Line conduitLocation = _graphConduitList[knkElement];

                        if (conduitLocation.Intersect(line) == SetComparisonResult.Equal)
                        {
                            var elementConduitType = knkElement.Element.GetTypeId();

                            pathCircuit.Elements.Add(knkElement.Id);

                            switch (conduitElementCategories.Count)
                            {
                                case 1:
                                    if (elementConduitType.Equals(conduitElementCategories[0]))
                                    {
                                        // SubtractionLength returns meters, as convertFromFeetEgde
                                        // is, so the difference is the new length in meters.
                                        var lengthLine1 = SubtractionLength(line, _linesConduit1);

                                        pathCircuit.LengthInConduit1 += convertFromFeetEgde - (lengthLine1);
                                        _linesConduit1.Add(line);
                                    }

                                    break;
                                case 2:
                                    if (elementConduitType.Equals(conduitElementCategories[0]))
                                    {
                                        var lengthLine1 = SubtractionLength(line, _linesConduit1);

                                        pathCircuit.LengthInConduit1 += convertFromFeetEgde - (lengthLine1);
                                        _linesConduit1.Add(line);
                                    }
                                    else if (elementConduitType.Equals(conduitElementCategories[1]))
                                    {
                                        var lengthLine1 = SubtractionLength(line, _linesConduit2);

                                        pathCircuit.LengthInConduit2 += convertFromFeetEgde - (lengthLine1);
                                        _linesConduit2.Add(line);
                                    }
                                    break;
                                case 3:
                                    if (elementConduitType.Equals(conduitElementCategories[0]))
                                    {
                                        var lengthLine1 = SubtractionLength(line, _linesConduit1);

                                        pathCircuit.LengthInConduit1 += convertFromFeetEgde - (lengthLine1);
                                        _linesConduit1.Add(line);

                                    }
                                    else if (elementConduitType.Equals(conduitElementCategories[1]))
                                    {
                                        var lengthLine1 = SubtractionLength(line, _linesConduit2);

                                        pathCircuit.LengthInConduit2 += convertFromFeetEgde - (lengthLine1);
                                        _linesConduit2.Add(line);

                                    }
                                    else if (elementConduitType.Equals(conduitElementCategories[2]))
                                    {
                                        var lengthLine1 = SubtractionLength(line, _linesConduit3);

                                        pathCircuit.LengthInConduit3 += convertFromFeetEgde - (lengthLine1);
                                        _linesConduit3.Add(line);
                                    }
                                    break;
                                case 4:
                                    if (elementConduitType.Equals(conduitElementCategories[0]))
                                    {
                                        var lengthLine1 = SubtractionLength(line, _linesConduit1);

                                        pathCircuit.LengthInConduit1 += convertFromFeetEgde - (lengthLine1);
                                        _linesConduit1.Add(line);
                                    }
                                    else if (elementConduitType.Equals(conduitElementCategories[1]))
                                    {
                                        var lengthLine1 = SubtractionLength(line, _linesConduit2);

                                        pathCircuit.LengthInConduit2 += convertFromFeetEgde - (lengthLine1);
                                        _linesConduit2.Add(line);
                                    }
                                    else if (elementConduitType.Equals(conduitElementCategories[2]))
                                    {
                                        var lengthLine1 = SubtractionLength(line, _linesConduit3);

                                        pathCircuit.LengthInConduit3 += convertFromFeetEgde - (lengthLine1);
                                        _linesConduit3.Add(line);
                                    }
                                    else if (elementConduitType.Equals(conduitElementCategories[3]))
                                    {
                                        var lengthLine1 = SubtractionLength(line, _linesConduit4);

                                        pathCircuit.LengthInConduit4 += convertFromFeetEgde - (lengthLine1);
                                        _linesConduit4.Add(line);
                                    }
                                    break;
                                case 5:
                                    if (elementConduitType.Equals(conduitElementCategories[0]))
                                    {
                                        var lengthLine1 = SubtractionLength(line, _linesConduit1);

                                        pathCircuit.LengthInConduit1 += convertFromFeetEgde - (lengthLine1);
                                        _linesConduit1.Add(line);
                                    }
                                    else if (elementConduitType.Equals(conduitElementCategories[1]))
                                    {
                                        var lengthLine1 = SubtractionLength(line, _linesConduit2);

                                        pathCircuit.LengthInConduit2 += convertFromFeetEgde - (lengthLine1);
                                        _linesConduit2.Add(line);
                                    }
                                    else if (elementConduitType.Equals(conduitElementCategories[2]))
                                    {
                                        var lengthLine1 = SubtractionLength(line, _linesConduit3);
                                        
                                        pathCircuit.LengthInConduit3 += convertFromFeetEgde - (lengthLine1);
                                        _linesConduit3.Add(line);
                                    }
                                    else if (elementConduitType.Equals(conduitElementCategories[3]))
                                    {
                                        var lengthLine1 = SubtractionLength(line, _linesConduit4);
                                        
                                        pathCircuit.LengthInConduit4 += convertFromFeetEgde - (lengthLine1);
                                        _linesConduit4.Add(line);
                                    }
                                    else if (elementConduitType.Equals(conduitElementCategories[4]))
                                    {
                                        var lengthLine1 = SubtractionLength(line, _linesConduit5);
                                        
                                        pathCircuit.LengthInConduit5 += convertFromFeetEgde - (lengthLine1);
                                        _linesConduit5.Add(line);
                                    }
                                    break;

                                case 6:
                                    if (elementConduitType.Equals(conduitElementCategories[0]))
                                    {
                                        var lengthLine1 = SubtractionLength(line, _linesConduit1);

                                        pathCircuit.LengthInConduit1 += convertFromFeetEgde - (lengthLine1);
                                        _linesConduit1.Add(line);
                                    }
                                    else if (elementConduitType.Equals(conduitElementCategories[1]))
                                    {
                                        var lengthLine1 = SubtractionLength(line, _linesConduit2);

                                        pathCircuit.LengthInConduit2 += convertFromFeetEgde - (lengthLine1);
                                        _linesConduit2.Add(line);
                                    }
                                    else if (elementConduitType.Equals(conduitElementCategories[2]))
                                    {
                                        var lengthLine1 = SubtractionLength(line, _linesConduit3);

                                        pathCircuit.LengthInConduit3 += convertFromFeetEgde - (lengthLine1);
                                        _linesConduit3.Add(line);
                                    }
                                    else if (elementConduitType.Equals(conduitElementCategories[3]))
                                    {
                                        var lengthLine1 = SubtractionLength(line, _linesConduit4);

                                        pathCircuit.LengthInConduit4 += convertFromFeetEgde - (lengthLine1);
                                        _linesConduit4.Add(line);
                                    }
                                    else if (elementConduitType.Equals(conduitElementCategories[4]))
                                    {
                                        var lengthLine1 = SubtractionLength(line, _linesConduit5);

                                        pathCircuit.LengthInConduit5 += convertFromFeetEgde - (lengthLine1);
                                        _linesConduit5.Add(line);
                                    }
                                    else if (elementConduitType.Equals(conduitElementCategories[5]))
                                    {
                                        var lengthLine1 = SubtractionLength(line, _linesConduit6);

                                        pathCircuit.LengthInConduit6 += convertFromFeetEgde - (lengthLine1);
                                        _linesConduit6.Add(line);
                                    }
                                    break;

                                // A type count of 0 or more than 6 reaches default: the warning is
                                // shown, the flag is set and the method returns with what was
                                // credited so far.
                                default:
                                    checlTypeConduitNumber = true;
                                    var checlType = new TaskDialog(Caption)
                                    {
                                        MainInstruction = "Превышено максимальное количество способов прокладки!",
                                        MainContent = "Для успешной работы программы необходимо сократить количество типов до 6-ти.",
                                        MainIcon = TaskDialogIcon.TaskDialogIconWarning,
                                        CommonButtons = TaskDialogCommonButtons.Close,
                                    };
                                    checlType.Show();
                                    break;
                            }

                            if(checlTypeConduitNumber)
                            {
                                return pathCircuit;
                            }

                            // Only the first matching conduit takes the edge.
                            break;
                        }
                    }
                }
            }

            // A null path leaves all lengths zero apart from the addLength credits.
            return pathCircuit;
        }

        /// <summary>
        /// Метод получения линий присоединения
        /// </summary>
        public void GetElementInMEPSystem(ElementWrapper element)
        {
            // The first call seeds the walk with the start element; recursive calls find their
            // element already added by the caller.
            if (_graphList.Count== 0)
            {
                _graphList.Add(element);
                _graphIdList.Add(element.Id);
            }

            ConnectorSet connectorSet = null;
            switch (element.Element)
            {
                // Conduits and cable trays are recorded with their location line for edge matching
                // in GetPathCircuit.
                case Conduit conduit:
                    {
                        connectorSet = conduit.ConnectorManager.Connectors;
                        Line line = ((conduit.Location as LocationCurve).Curve as Line);

                        _graphConduitList.Add(new ElementWrapper(conduit), line);
                        break;
                    }
                case CableTray cableTray:
                    {
                        connectorSet = cableTray.ConnectorManager.Connectors;
                        Line line = ((cableTray.Location as LocationCurve).Curve as Line);

                        _graphCableTrayList.Add(new ElementWrapper(cableTray), line);
                        break;
                    }
                case FamilyInstance familyInstance:
                    {
                        connectorSet = familyInstance.MEPModel.ConnectorManager.Connectors;

                        // Family instances with fewer than two connectors get no lines, but their
                        // connectors are still followed below.
                        if (connectorSet.Size < 2)
                        {
                            break;
                        }

                        List<Line> lines = GetLine(element);

                        foreach (Line line in lines)
                        {
                            // Conduit fittings and the listed device and equipment categories
                            // share _graphConduitFittingList; cable tray fittings have their own
                            // map; other categories get no lines.
                            switch (familyInstance.Category.Id.IntegerValue)
                            {
                                case (int)BuiltInCategory.OST_ConduitFitting:
                                    _graphConduitFittingList.Add(line, new ElementWrapper(familyInstance));
                                    break;
                                case (int)BuiltInCategory.OST_CableTrayFitting:
                                    _graphIdCableTrayFittingList.Add(line, new ElementWrapper(familyInstance));
                    
                                    break;
                                case (int)BuiltInCategory.OST_ElectricalFixtures:
                                    _graphConduitFittingList.Add(line, new ElementWrapper(familyInstance));
                                    break;
                                case (int)BuiltInCategory.OST_ElectricalEquipment:
                                    _graphConduitFittingList.Add(line, new ElementWrapper(familyInstance));
                                    break;
                                case (int)BuiltInCategory.OST_LightingFixtures:
                                    _graphConduitFittingList.Add(line, new ElementWrapper(familyInstance));
                                    break;
                                case (int)BuiltInCategory.OST_LightingDevices:
                                    _graphConduitFittingList.Add(line, new ElementWrapper(familyInstance));
                                    break;
                                case (int)BuiltInCategory.OST_DataDevices:
                                    _graphConduitFittingList.Add(line, new ElementWrapper(familyInstance));
                                    break;
                                case (int)BuiltInCategory.OST_NurseCallDevices:
                                    _graphConduitFittingList.Add(line, new ElementWrapper(familyInstance));
                                    break;
                                case (int)BuiltInCategory.OST_TelephoneDevices:
                                    _graphConduitFittingList.Add(line, new ElementWrapper(familyInstance));
                                    break;
                                case (int)BuiltInCategory.OST_FireAlarmDevices:
                                    _graphConduitFittingList.Add(line, new ElementWrapper(familyInstance));
                                    break;
                                case (int)BuiltInCategory.OST_CommunicationDevices:
                                    _graphConduitFittingList.Add(line, new ElementWrapper(familyInstance));
                                    break;
                            }
                        }

                        break;
                    }
            }

            if (connectorSet != null)
            {
                // Follows every connected connector with a defined domain to the connectors it
                // references and recurses into each owner not yet visited; a connection state that
                // cannot be read counts as not connected.
                foreach (Connector connector in connectorSet)
                {
                    // Connectors with an undefined domain are not followed.
                    if (connector.Domain == Domain.DomainUndefined)
                    {
                        continue;
                    }

                    try
                    {
                        if (!connector.IsConnected) continue;
                    }
                    catch
                    {
                        continue;
                    }

                    foreach (Connector refConn in connector.AllRefs)
                    {
                        if (refConn.Domain == Domain.DomainUndefined)
                        {
                            continue;
                        }

                        try
                        {
                            if (!refConn.IsConnected) continue;
                        }
                        catch
                        {
                            continue;
                        }

                        Element element1 = refConn.Owner;

                        if (_graphIdList.Contains(element1.Id)) continue;

                        // The owner is registered before recursing, so a cycle in the network ends
                        // at the _graphIdList check.
                        _graphList.Add(new ElementWrapper(element1));
                        _graphIdList.Add(element1.Id);

                        GetElementInMEPSystem(new ElementWrapper(element1));
                    }
                }
            }
        }

        /// <summary>
        /// Returns the graph vertex at almost the same point as xyz, so new edges use the object
        /// already stored in _graphClone; when none matches, xyz itself comes back.
        /// </summary>
        public XYZ FindVertex(XYZ xyz)
        {
            foreach (XYZ iVertex in _graphClone.Vertices)
            {
                if (xyz.IsAlmostEqualTo(iVertex))
                {
                    xyz = iVertex;
                    break;
                }
            }

            return xyz;
        }

        /// <summary>
        /// Adds each element's connector points to _graph: a point matching an existing vertex is
        /// merged into it, otherwise it becomes a new vertex linked both ways to nearby vertices of
        /// connected neighbours; then consecutive points of the element are linked in pairs. Cable
        /// trays and tray fittings match with a tolerance box and IsAlmostEqualTo, other elements
        /// with exact Equals.
        /// </summary>
        public void AddVertexEdges(List<ElementWrapper> elements)
        {
            foreach (ElementWrapper element in elements)
            {
                ElementId elementId = element.Id;

                // connectedList holds the string forms of this element's connected points.
                List<XYZ> connectors = GetConnectors(element, out List<string> connectedList);

                // String forms of the origins of every connector referenced by this element's
                // connectors; cable tray candidates must be among them.
                var connectedListConnectors = new List<string>();

                ConnectorSet connectorSet = element.ConnectorSet;

                foreach (Connector connector in connectorSet)
                {
                    try
                    {
                        foreach (Connector item in connector.AllRefs)
                        {
                            connectedListConnectors.Add(item.Origin.ToString());
                        }
                    }
                    catch
                    {
                    }
                }

                for (var i = 0; i < connectors.Count; i++)
                {
                    double xMin = connectors[i].X;
                    double xMax = connectors[i].X;
                    double yMin = connectors[i].Y;
                    double yMax = connectors[i].Y;
                    double zMin = connectors[i].Z;
                    double zMax = connectors[i].Z;

                    // Half-size of the search box around the point, in feet: 1 for cable trays and
                    // tray fittings, the conduit diameter for conduits, and 0 otherwise, which
                    // admits only vertices at the same coordinates. For example a tray point at
                    // (10, 5, 3) searches from (9, 4, 2) to (11, 6, 4).
                    double cIndentation = 0;

                    if (element.Element is CableTray cableTray)
                    {
                        cIndentation = 1;

                        xMin -= cIndentation;
                        xMax += cIndentation;
                        yMin -= cIndentation;
                        yMax += cIndentation;
                        zMin -= cIndentation;
                        zMax += cIndentation;
                    }
                    else if (element.BuiltInCategory == BuiltInCategory.OST_CableTrayFitting)
                    {
                        var fi = element.Element as FamilyInstance;

                        cIndentation = 1;

                        xMin -= cIndentation;
                        xMax += cIndentation;
                        yMin -= cIndentation;
                        yMax += cIndentation;
                        zMin -= cIndentation;
                        zMax += cIndentation;
                    }
                    else if (element.Element is Conduit conduit)
                    {
                        // The conduit diameter is read in feet, the same internal unit as the
                        // coordinates.
                        cIndentation = conduit.get_Parameter(BuiltInParameter.RBS_CONDUIT_DIAMETER_PARAM).AsDouble();

                        xMin -= cIndentation;
                        xMax += cIndentation;
                        yMin -= cIndentation;
                        yMax += cIndentation;
                        zMin -= cIndentation;
                        zMax += cIndentation;
                    }

                    bool result = false;

                    var xyzs = new List<XYZ>();

                    foreach (XYZ xyz in _graph.Vertices)
                    {
                        // For trays, an almost-equal vertex replaces the point; otherwise a vertex
                        // inside the box becomes a neighbour candidate when this point is
                        // connected and the vertex is a referenced connector's origin.
                        if (element.Element is CableTray || element.BuiltInCategory == BuiltInCategory.OST_CableTrayFitting)
                        {
                            if (connectors[i].IsAlmostEqualTo(xyz))
                            {
                                // The point is replaced by the stored vertex so the chaining edges
                                // below attach to it.
                                result = true;
                                connectors[i] = xyz;

                                break;
                            }
                            else if ((xMin <= xyz.X && xyz.X <= xMax)
                                && (yMin <= xyz.Y && xyz.Y <= yMax)
                                && (zMin <= xyz.Z && xyz.Z <= zMax)
                                && connectedList.Contains(connectors[i].ToString()))
                            {
                                if (connectedListConnectors.Contains(xyz.ToString()))
                                {
                                    xyzs.Add(xyz);
                                }
                            }
                        }
                        else if (!(element.Element is CableTray) && element.BuiltInCategory != BuiltInCategory.OST_CableTrayFitting)
                        {
                            if (connectors[i].Equals(xyz))
                            {
                                result = true;
                                connectors[i] = xyz;

                                break;
                            }
                            else if ((xMin <= xyz.X && xyz.X <= xMax)
                                && (yMin <= xyz.Y && xyz.Y <= yMax)
                                && (zMin <= xyz.Z && xyz.Z <= zMax)
                                && connectedList.Contains(connectors[i].ToString()))
                            {
                                xyzs.Add(xyz);
                            }
                        }
                    }

                    // An unmatched point becomes a vertex and is linked both ways to every
                    // candidate; a matched point adds no candidate edges.
                    if (!result)
                    {
                        _graph.AddVertex(connectors[i]);

                        // Sorting by distance only sets the order the edges are added in, nearest
                        // first.
                        xyzs.Sort((x, y) => x.DistanceTo(connectors[i]).CompareTo(y.DistanceTo(connectors[i])));

                        for (var k = 0; k < xyzs.Count; k++)
                        {
                            var edgeOne = new Edge<XYZ>(xyzs[k], connectors[i]);
                            var edgeTwo = new Edge<XYZ>(connectors[i], xyzs[k]);

                            _graph.AddEdge(edgeOne);
                            _graph.AddEdge(edgeTwo);

                            _edgeNames.Add(edgeOne.ToString());
                            _edgeNames.Add(edgeTwo.ToString());
                        }
                    }
                }

                // Consecutive points in distance-from-origin order are linked both ways; a pair
                // already recorded in _edgeNames is skipped.
                for (var i = 0; i < connectors.Count - 1; i++)
                {
                    var edgeOne = new Edge<XYZ>(connectors[i], connectors[i + 1]);
                    var edgeTwo = new Edge<XYZ>(connectors[i + 1], connectors[i]);

                    // Checking the forward form is enough, since each pair is recorded in both
                    // directions.
                    if (_edgeNames.Contains(edgeOne.ToString()))
                    {
                        continue;
                    }

                    _graph.AddEdge(edgeOne);
                    _graph.AddEdge(edgeTwo);

                    _edgeNames.Add(edgeOne.ToString());
                    _edgeNames.Add(edgeTwo.ToString());
                }
            }
        }

        /// <summary>
        /// Connects the source and the load to the route on _graphClone with three-segment legs
        /// along Z, Y and X, and returns success, source leg meters, source leg type, error text,
        /// load leg type and load leg meters. _connectorStart and _connectorEnd are set to the
        /// points where the legs meet the network. For a cable tray the leg type is the first
        /// conduit type whose name contains the fixed text, for a conduit its own type.
        /// </summary>
        public (bool, double, ElementId, string, ElementId, double) AdditionalLength(Document doc, Element baseEq, Element startElement, Element load, Element finishElement)
        {
            (bool, double, ElementId, string, ElementId, double) result = (false, 0.0, null, string.Empty, null, 0.0);

            XYZ xyzSource = (baseEq.Location as LocationPoint)?.Point;
            XYZ xyzTarget = (load.Location as LocationPoint)?.Point;
            Curve fromCurve = (startElement.Location as LocationCurve)?.Curve;

            // The source leg may start from a leg line of an earlier load instead of the start
            // curve, when that line is closer to the source and the current start curve is farther
            // from the load than the line is.
            var minStartDistance = (fromCurve.Distance(xyzSource));
            foreach (Line line in _legLines.Keys)
            {
                var result1 = line.Distance(xyzSource);

                if (result1 < minStartDistance && fromCurve.Distance(xyzTarget) > line.Distance(xyzTarget))
                {
                    minStartDistance = result1;
                    fromCurve = line;
                }
            }

            Curve toCurve = (finishElement.Location as LocationCurve)?.Curve;

            // The load leg attaches to whichever is closer to the load: the finish curve or any
            // earlier leg line.
            var minFinishDistance = toCurve.Distance(xyzTarget);

            foreach (Line line in _legLines.Keys)
            {
                var result2 = line.Distance(xyzTarget);

                if (result2 < minFinishDistance)
                {
                    minFinishDistance = result2;
                    toCurve = line;
                }
            }

            // Connector sets are read for conduits and cable trays; for other element kinds they
            // stay null.
            ConnectorSet connectorSetStart = null;
            ConnectorSet connectorSetFinish = null;

            switch (startElement)
            {
                case Conduit conduitStart:
                    connectorSetStart = conduitStart.ConnectorManager.Connectors;
                    break;
                case CableTray cableTrayStart:
                    connectorSetStart = cableTrayStart.ConnectorManager.Connectors;
                    break;
            }

            switch (finishElement)
            {
                case Conduit conduitEnd:
                    connectorSetFinish = conduitEnd.ConnectorManager.Connectors;
                    break;
                case CableTray cableTrayEnd:
                    connectorSetFinish = cableTrayEnd.ConnectorManager.Connectors;
                    break;
            }

            // Start element connector origins, linked below to the entry point of the source leg.
            var connectorsInConnectors = new List<XYZ>();

            foreach (Connector connector in connectorSetStart)
            {
                connectorsInConnectors.Add(connector.Origin);
            }

            // The finish element's connector origins are registered under its id, so this load and
            // later loads ending on it connect their projection to them.
            foreach (Connector connector in connectorSetFinish)
            {
                _listFinish.Add(connector.Origin, finishElement.Id);
            }

            XYZ connectorNearlyInCableTray = null;

            if (startElement is CableTray || startElement is Conduit)
            {
                // Projects the source onto the route curve. The foot of the perpendicular is where
                // the cable enters the tray or conduit (an earlier load's vertex there is reused).
                connectorNearlyInCableTray = FindVertex(fromCurve.Project(xyzSource).XYZPoint);
            }

            var stringVertex = new List<string>();

            foreach (XYZ xyzsFinish in _listFinish.Keys)
            {
                stringVertex.Add(xyzsFinish.ToString());
            }

            // With one element at both ends, the source entry point is also registered under it,
            // unless its string form is already there, so the load's projection can reach the
            // entry point along that element.
            if (startElement.Id.Equals(finishElement.Id) && !(stringVertex.Contains(connectorNearlyInCableTray.ToString())))
            {
                _listFinish.Add(connectorNearlyInCableTray, startElement.Id);
            }

            XYZ connectorNearlyInCableTrayFinish = null;

            if (finishElement is CableTray || finishElement is Conduit)
            {
                // The load's projection onto its target curve is where the load leg meets the
                // route.
                connectorNearlyInCableTrayFinish = toCurve.Project(xyzTarget).XYZPoint;
            }

            ElementType conduitTypeResultStart;
            ElementType conduitTypeResultFinish;

            try
            {
                switch (startElement)
                {
                    case CableTray trayStart:
                        // First throws when no conduit type name contains the text; the catch
                        // turns that into the error result.
                        conduitTypeResultStart = new FilteredElementCollector(doc).WhereElementIsElementType()
                            .OfClass(typeof(ConduitType)).ToList().Where(i => i.Name.Contains("_CN_с_Трасса кабельной линии"))
                            .OfType<ConduitType>()
                            .ToList().First();

                        result.Item3 = conduitTypeResultStart.Id;
                        break;
                    case Conduit conduitStart:
                        result.Item3 = startElement.GetTypeId();
                        break;
                }

                switch (finishElement)
                {
                    case CableTray finishStart:
                        conduitTypeResultFinish = new FilteredElementCollector(doc).WhereElementIsElementType()
                            .OfClass(typeof(ConduitType)).ToList().Where(i => i.Name.Contains("_CN_с_Трасса кабельной линии"))
                            .OfType<ConduitType>()
                            .ToList().First();

                        result.Item5 = conduitTypeResultFinish.Id;
                        break;
                    case Conduit conduitFinish:
                        result.Item5 = finishElement.GetTypeId();
                        break;
                }
            }
            catch
            {
                // Item1 false makes Execute show the Item4 text and cancel the command.
                result.Item1 = false;
                result.Item4 = "Загрузите в модель короб \"CYNENIA_CN_с_Трасса кабельной линии\" и соединительные детали коробов \"CYNENIA_CNF_т_Трасса кабельной линии\"";

                return result;
            }

            // Offsets from source to entry point; the leg length is their absolute sum converted
            // to meters. For example source (10, 0, 3) and entry (13, 4, 9) give 6 + 4 + 3 = 13
            // ft, 3.9624 m.
            var dif1 = connectorNearlyInCableTray.Z - xyzSource.Z;
            var dif2 = connectorNearlyInCableTray.Y - xyzSource.Y;
            var dif3 = connectorNearlyInCableTray.X - xyzSource.X;

            var itemSumStart = Math.Abs(dif1) + Math.Abs(dif2) + Math.Abs(dif3);

            result.Item2 = UnitUtils.ConvertFromInternalUnits(itemSumStart, UnitTypeId.Meters);

            // A source exactly on the route needs no leg; _connectorStart then becomes a start
            // connector origin at exactly the source, if there is one.
            if (dif1 == 0.0 && dif2 == 0.0 && dif3 == 0.0)
            {
                result.Item1 = true;

                foreach (Connector connector in connectorSetStart)
                {
                    if (connector.Origin.DistanceTo(xyzSource) == 0.0)
                    {
                        _connectorStart = connector.Origin;
                    }
                }
            }

            // The load leg offsets run from the load to its projection and are summed the same way
            // into Item6.
            var difL1 = connectorNearlyInCableTrayFinish.Z - xyzTarget.Z;
            var difL2 = connectorNearlyInCableTrayFinish.Y - xyzTarget.Y;
            var difL3 = connectorNearlyInCableTrayFinish.X - xyzTarget.X;

            var itemSumFinish = Math.Abs(difL1) + Math.Abs(difL2) + Math.Abs(difL3);

            result.Item6 = UnitUtils.ConvertFromInternalUnits(itemSumFinish, UnitTypeId.Meters);

            if (difL1 == 0.0 && difL2 == 0.0 && difL3 == 0.0)
            {
                result.Item1 = true;

                foreach (Connector connector in connectorSetFinish)
                {
                    if (connector.Origin.DistanceTo(xyzTarget) == 0.0)
                    {
                        _connectorEnd = connector.Origin;
                    }
                }
            }

            // When both ends lie on the route, no leg edges are added and the route endpoints
            // found so far are returned.
            if (_connectorStart != null && _connectorEnd != null)
            {
                return result;
            }

            // Leg corners: move along Z to the entry point's height, then along Y, then along X to
            // the entry point itself. With the example above the corners are (10, 0, 9) and (10,
            // 4, 9).
            var connectorStartZ = new XYZ(xyzSource.X, xyzSource.Y, xyzSource.Z + dif1);
            var connectorStartZY = new XYZ(xyzSource.X, xyzSource.Y + dif2, xyzSource.Z + dif1);
            var connectorStartZYX = new XYZ(xyzSource.X + dif3, xyzSource.Y + dif2, xyzSource.Z + dif1);

            // Vertices are added before the edges that use them; these additions touch only the
            // working copy, not _graph.
            _graphClone.AddVertex(connectorNearlyInCableTray);
            _graphClone.AddVertex(xyzSource);
            _graphClone.AddVertex(connectorStartZ);
            _graphClone.AddVertex(connectorStartZY);

            // Each leg segment is stored as two opposite edges.
            var edge1 = new Edge<XYZ>(xyzSource, connectorStartZ);
            var edge2 = new Edge<XYZ>(connectorStartZ, connectorStartZY);
            var edge3 = new Edge<XYZ>(connectorStartZY, connectorNearlyInCableTray);

            var edgeRevers1 = new Edge<XYZ>(connectorStartZ, xyzSource);
            var edgeRevers2 = new Edge<XYZ>(connectorStartZY, connectorStartZ);
            var edgeRevers3 = new Edge<XYZ>(connectorNearlyInCableTray, connectorStartZY);

            // Leg segments longer than 0.0027 ft are recorded with the leg type, so later loads
            // can attach to them.
            if (xyzSource.DistanceTo(connectorStartZ) > 0.0027)
            {
                var addLine = Line.CreateBound(xyzSource, connectorStartZ);
                _legLines.Add(addLine, result.Item3);
            }
            if (connectorStartZ.DistanceTo(connectorStartZY) > 0.0027)
            {
                var addLine = Line.CreateBound(connectorStartZ, connectorStartZY);
                _legLines.Add(addLine, result.Item3);
            }
            if (connectorStartZY.DistanceTo(connectorNearlyInCableTray) > 0.0027)
            {
                var addLine = Line.CreateBound(connectorStartZY, connectorNearlyInCableTray);
                _legLines.Add(addLine, result.Item3);
            }

            // The entry point is linked both ways to every start connector, through FindVertex so
            // the edges end on stored vertices.
            for (int i = 0; i < connectorsInConnectors.Count; i++)
            {
                connectorsInConnectors[i] = FindVertex(connectorsInConnectors[i]);

                var edgeConnector = new Edge<XYZ>(connectorNearlyInCableTray, connectorsInConnectors[i]);
                var edgeConnectorRevers = new Edge<XYZ>(connectorsInConnectors[i], connectorNearlyInCableTray);

                _graphClone.AddEdge(edgeConnector);
                _graphClone.AddEdge(edgeConnectorRevers);
            }

            _graphClone.AddEdge(edge1);
            _graphClone.AddEdge(edge2);
            _graphClone.AddEdge(edge3);

            _graphClone.AddEdge(edgeRevers1);
            _graphClone.AddEdge(edgeRevers2);
            _graphClone.AddEdge(edgeRevers3);

            // The load leg repeats the same pattern from the load to its projection.
            var connectorFinishZ = new XYZ(xyzTarget.X, xyzTarget.Y, xyzTarget.Z + difL1);
            var connectorFinishZY = new XYZ(xyzTarget.X, xyzTarget.Y + difL2, xyzTarget.Z + difL1);
            var connectorFinishZYX = new XYZ(xyzTarget.X + difL3, xyzTarget.Y + difL2, xyzTarget.Z + difL1);

            _graphClone.AddVertex(connectorNearlyInCableTrayFinish);
            _graphClone.AddVertex(xyzTarget);
            _graphClone.AddVertex(connectorFinishZ);
            _graphClone.AddVertex(connectorFinishZY);

            var edge1Finish = new Edge<XYZ>(xyzTarget, connectorFinishZ);
            var edge2Finish = new Edge<XYZ>(connectorFinishZ, connectorFinishZY);
            var edge3Finish = new Edge<XYZ>(connectorFinishZY, connectorNearlyInCableTrayFinish);

            var edgeRevers1Finish = new Edge<XYZ>(connectorFinishZ, xyzTarget);
            var edgeRevers2Finish = new Edge<XYZ>(connectorFinishZY, connectorFinishZ);
            var edgeRevers3Finish = new Edge<XYZ>(connectorNearlyInCableTrayFinish, connectorFinishZY);

            if (xyzTarget.DistanceTo(connectorFinishZ) > 0.0027)
            {
                var addLine = Line.CreateBound(xyzTarget, connectorFinishZ);
                _legLines.Add(addLine, result.Item5);
            }
            if (connectorFinishZ.DistanceTo(connectorFinishZY) > 0.0027)
            {
                var addLine = Line.CreateBound(connectorFinishZ, connectorFinishZY);
                _legLines.Add(addLine, result.Item5);
            }
            if (connectorFinishZY.DistanceTo(connectorNearlyInCableTrayFinish) > 0.0027)
            {
                var addLine = Line.CreateBound(connectorFinishZY, connectorNearlyInCableTrayFinish);
                _legLines.Add(addLine, result.Item5);
            }

            // The projection is linked both ways to every point registered for this finish
            // element, including those from earlier loads.
            for (int i = 0; i < _listFinish.Keys.Count; i++)
            {
                if (_listFinish.Values.ElementAt(i).Equals(finishElement.Id))
                {
                    var cableTrayVertex = FindVertex(_listFinish.Keys.ElementAt(i));

                    var cableTrayEdge = new Edge<XYZ>(connectorNearlyInCableTrayFinish, cableTrayVertex);
                    var cableTrayEdgeRevers = new Edge<XYZ>(cableTrayVertex, connectorNearlyInCableTrayFinish);

                    _graphClone.AddEdge(cableTrayEdge);
                    _graphClone.AddEdge(cableTrayEdgeRevers);
                }
            }

            _graphClone.AddEdge(edge1Finish);
            _graphClone.AddEdge(edge2Finish);
            _graphClone.AddEdge(edge3Finish);

            _graphClone.AddEdge(edgeRevers1Finish);
            _graphClone.AddEdge(edgeRevers2Finish);
            _graphClone.AddEdge(edgeRevers3Finish);

            // GetPathCircuit routes between these two entry points; the leg lengths are returned
            // separately.
            _connectorStart = connectorNearlyInCableTray;
            _connectorEnd = connectorNearlyInCableTrayFinish;

            // Reaching this point means both legs were built.
            result.Item1 = true;

            return result;
        }

        /// <summary>
        /// Measures a direct run from startElement to finishElement as a Manhattan distance and
        /// returns it in meters with the fixed conduit type; Execute passes the base equipment as
        /// start and the load as finish. Each Z, Y and X segment longer than 0.0027 ft is also kept
        /// as a leg line so later loads can compare their distance to it.
        /// </summary>
        public (bool, double, ElementId, string, ElementId, double) AdditionalLengthNearly(Document doc, Element baseEq, Element startElement, Element load, Element finishElement)
        {
            (bool, double, ElementId, string, ElementId, double) result = (false, 0.0, null, string.Empty, null, 0.0);

            XYZ xyzSource = (baseEq.Location as LocationPoint)?.Point;
            XYZ xyzStart = (startElement.Location as LocationPoint)?.Point;
            XYZ xyzTarget = (load.Location as LocationPoint)?.Point;
            XYZ xyzEnd = (finishElement.Location as LocationPoint)?.Point;

            // Both elements are read as family instances with a connector manager, so callers pass
            // family instances.
            ConnectorSet connectorSetStart = (startElement as FamilyInstance).MEPModel.ConnectorManager.Connectors;
            ConnectorSet connectorSetFinish = (finishElement as FamilyInstance).MEPModel.ConnectorManager.Connectors;

            var connectorsInConnectors = new List<Connector>();

            ElementType conduitTypeResultStart;

            try
            {
                // For a family instance or cable tray start, the leg type is the first conduit
                // type whose name contains the fixed text; when none exists the error result is
                // returned.
                if (startElement is CableTray || startElement is FamilyInstance)
                {
                    conduitTypeResultStart = new FilteredElementCollector(doc).WhereElementIsElementType()
                        .OfClass(typeof(ConduitType)).ToList().Where(i => i.Name.Contains("_CN_с_Трасса кабельной линии"))
                        .OfType<ConduitType>()
                        .ToList().First();

                    result.Item3 = conduitTypeResultStart.Id;
                }
            }
            catch
            {
                result.Item1 = false;
                result.Item4 = "Загрузите в модель короб \"CYNENIA_CN_с_Трасса кабельной линии\" и соединительные детали коробов \"CYNENIA_CNF_т_Трасса кабельной линии\"";

                return result;
            }

            var levelIdStart = baseEq.LevelId;
            var levelIdFinish = load.LevelId;

            // Offsets go from start to end, and the segments run along Z first, then Y, then X.
            // For example start (0, 0, 10) and end (4, 2, 3) give 7 + 2 + 4 = 13 ft, 3.9624 m,
            // through (0, 0, 3) and (0, 2, 3).
            var dif1Start = xyzStart.Z - xyzEnd.Z;
            var dif2Start = xyzStart.Y - xyzEnd.Y;
            var dif3Start = xyzStart.X - xyzEnd.X;

            Line lineStart1 = null;
            Line lineStart2 = null;
            Line lineStart3 = null;

            // Each segment is recorded both in _linesConduitNear, for Execute's distance test, and
            // in _legLines, for AdditionalLength.
            if (Math.Abs(dif1Start) > 0.0027)
            {
                lineStart1 = Line.CreateBound(xyzStart, new XYZ(xyzStart.X, xyzStart.Y, (xyzStart.Z - dif1Start)));
                _linesConduitNear.Add(lineStart1);
                _legLines.Add(lineStart1, result.Item3);
            }

            if (Math.Abs(dif2Start) > 0.0027)
            {
                lineStart2 = Line.CreateBound(new XYZ(xyzStart.X, xyzStart.Y, (xyzStart.Z - dif1Start)),
                    new XYZ(xyzStart.X, (xyzStart.Y - dif2Start), (xyzStart.Z - dif1Start)));
                _linesConduitNear.Add(lineStart2);
                _legLines.Add(lineStart2, result.Item3);
            }

            if (Math.Abs(dif3Start) > 0.0027)
            {
                lineStart3 = Line.CreateBound(new XYZ(xyzStart.X, (xyzStart.Y - dif2Start), (xyzStart.Z - dif1Start)),
                    new XYZ((xyzStart.X - dif3Start), (xyzStart.Y - dif2Start), (xyzStart.Z - dif1Start)));
                _linesConduitNear.Add(lineStart3);
                _legLines.Add(lineStart3, result.Item3);
            }

            // Coinciding points succeed with zero length.
            if (dif1Start == 0.0 && dif2Start == 0.0 && dif3Start == 0.0)
            {
                result.Item1 = true;

                return result;
            }

            var itemSumStart = Math.Abs(dif1Start) + Math.Abs(dif2Start) + Math.Abs(dif3Start);

            result.Item2 = UnitUtils.ConvertFromInternalUnits(itemSumStart, UnitTypeId.Meters);

            result.Item1 = true;

            return result;
        }

        /// <summary>
        /// Returns, in meters, how much of line was already counted: all of it if an earlier line
        /// that Intersect reports Equal is longer, otherwise the longest such earlier line. For
        /// example a 4 ft line against credited 2 ft and 3 ft lines returns 0.9144 m, so 0.3048 m
        /// is added; against a 6 ft line it returns 1.2192 m and nothing is added. An empty list
        /// returns 0.
        /// </summary>
        public double SubtractionLength(Line line, List<Line> lines)
        {
            double result = 0.0;

            if (!(lines.Count > 0)) return result;
            double local = 0.0;

            foreach (Line line1 in lines)
            {
                // Only lines that Intersect reports Equal with the new line are considered.
                if (line.Intersect(line1) != SetComparisonResult.Equal) continue;

                if (line.Length < line1.Length)
                {
                    result = UnitUtils.ConvertFromInternalUnits(line.Length, UnitTypeId.Meters);

                    break;
                }

                // Among matches not longer than line, the longest is kept; local tracks its length
                // in feet.
                if (local > line1.Length) { continue; }

                local = line1.Length;
                result = UnitUtils.ConvertFromInternalUnits(line1.Length, UnitTypeId.Meters);
            }

            return result;
        }

        /// <summary>
        /// Returns a line for every ordered pair of connected cable-tray-and-conduit-domain
        /// connectors at least 0.0026 ft apart, so a fitting with three such connectors A, B and C
        /// yields six lines, A to B and B to A included. Connectors whose state cannot be read are
        /// skipped.
        /// </summary>
        public static List<Line> GetLine(ElementWrapper family)
        {
            var result = new List<Line>();

            ConnectorSet connectorSet = family.ConnectorSet;

            foreach (Connector connector1 in connectorSet)
            {
                try
                {
                    // Only connected connectors in the cable tray and conduit domain form lines.
                    if (!connector1.IsConnected || connector1.Domain != Domain.DomainCableTrayConduit) continue;
                }
                catch
                {
                    continue;
                }

                foreach (Connector connector2 in connectorSet)
                {
                    try
                    {
                        if (!connector2.IsConnected || connector2.Domain != Domain.DomainCableTrayConduit) continue;
                        if (connector1.Origin.IsAlmostEqualTo(connector2.Origin))
                            continue;

                        Line line = null;

                        // Coincident or very close connector pairs form no line.
                        if (connector1.Origin.DistanceTo(connector2.Origin) < 0.0026) continue;
                        line = Line.CreateBound(connector1.Origin, connector2.Origin);

                        result.Add(line);
                    }
                    catch
                    {
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Очиска путей КНК
        /// </summary>
        public static void KnkClearPaths(ExternalCommandData commandData)
        {
            // Runs DeleteInfo on every element GetKnkElements returns and then DeleteSection, all
            // in one transaction. Any exception is swallowed, so a failure leaves the transaction
            // uncommitted for Dispose to roll back, and Execute carries on.
            try
            {
                UIApplication uiApplication = commandData.Application;
                UIDocument uiDocument = uiApplication.ActiveUIDocument;
                Document document = uiDocument.Document;
                Selection selection = uiDocument.Selection;

                var element = new FilteredElementCollector(document)
                    .OfCategory(BuiltInCategory.OST_ProjectInformation)
                    .ToElements()
                    .First();

                FamilyParameterData parameterNames = MainService.GetParameterNamesFromExtensibleStorage(element);

                using (var t = new Transaction(document))
                {
                    t.Start(Caption);

                    List<Element> fittingsByCategory = KnkService.GetKnkElements(document);

                    foreach (Element element1 in fittingsByCategory)
                    {
                        DeleteInfo(document, parameterNames, element1);
                    }

                    // DeleteSection runs after every element has been reset, inside the same
                    // transaction.
                    KnkService.DeleteSection(document);

                    t.Commit();
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Удаление параметров элемента
        /// </summary>
        private static void DeleteInfo(Document doc, FamilyParameterData familyParameterNames, Element element)
        {
            // Cable trays first lose the section groups returned for them; every element then has
            // its parameter values reset with the stored names.
            var cableTray = element as CableTray;
            if (cableTray != null)
            {
                List<Group> sectionGroups = KnkService.GetSection(doc, element);
                foreach (Group sectionGroup in sectionGroups)
                {
                    doc.Delete(sectionGroup.Id);
                }
            }

            //Запись пустых параметров
            KnkService.ResetParameterValues(element, true, familyParameterNames);
        }

        /// <summary>
        /// Result of routing one load: lengths in meters per cable tray and per conduit type slot,
        /// the slot type ids, the path points and the ids of credited elements. Execute adds its
        /// lengths to the circuit totals and reads its slot types for the layout text.
        /// </summary>
        public class PathCircuit
        {
            public XYZ StartPoint { get; set; }

            public XYZ EndPoint { get; set; }

            public double LengthInCableTray { get; set; }

            /// <summary>
            /// LengthInConduitN belongs to the type in ConduitTypeN; GetPathCircuit fills slots 1
            /// to 6.
            /// </summary>
            public double LengthInConduit1 { get; set; }

            public double LengthInConduit2 { get; set; }

            public double LengthInConduit3 { get; set; }

            public double LengthInConduit4 { get; set; }

            public double LengthInConduit5 { get; set; }

            public double LengthInConduit6 { get; set; }

            public double LengthInConduit7 { get; set; }

            /// <summary>
            /// Set by GetPathCircuit in collector order of the network's conduit types, or by
            /// Execute to the leg type for direct loads.
            /// </summary>
            public ElementId ConduitType1 { get; set; }

            public ElementId ConduitType2 { get; set; }

            public ElementId ConduitType3 { get; set; }

            public ElementId ConduitType4 { get; set; }

            public ElementId ConduitType5 { get; set; }

            public ElementId ConduitType6 { get; set; }

            public ElementId ConduitType7 { get; set; }

            public Element Conduit1 { get; set; }

            public Element Conduit2 { get; set; }

            public Element Conduit3 { get; set; }

            public Element Conduit4 { get; set; }

            public Element Conduit5 { get; set; }

            public Element Conduit6 { get; set; }

            public Element Conduit7 { get; set; }

            /// <summary>
            /// Start point followed by each path edge's target.
            /// </summary>
            public List<XYZ> Vertexes { get; set; } = new List<XYZ>();

            /// <summary>
            /// Ids credited on this load's path, with a repeat for each further edge on the same
            /// element; Execute appends them to _iListElementId.
            /// </summary>
            public List<ElementId> Elements { get; set; } = new List<ElementId>();
        }
    }
}
