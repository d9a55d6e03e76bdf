/*
 * Redraws the routing path of the electrical circuits that feed selected devices so that it
 * follows picked cable trays, conduits or ducts. Execute checks the view and gathers devices from
 * the current selection or a pick. It collects their circuits through MainService, has the user
 * pick the carrier elements, and reduces each carrier to its two curve endpoints. For each
 * circuit, CreatePath starts at the panel's power connector and orders carrier endpoints and
 * device locations by greedy nearest neighbour in GetShortestPath. It then inserts bend points in
 * AddSectionsBetweenPointsAtRightAngles, drops consecutive repeats in GetUniquePoints and applies
 * the result with SetCircuitPath, all inside one transaction in a group assimilated into a single
 * undo step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.UI;
using Miratia.Common;
using Autodesk.Revit.UI.Selection;

using System.IO;

namespace BIMTools.ExtCommands.BTS_CreateUserModeCircuit
{
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class Command : IExternalCommand
    {
        private const string Caption = "Создать пользовательский режим траектории цепи";
        public Result Execute(ExternalCommandData commandData,
            ref string message, ElementSet elements)
        {
            try
            {
                UIApplication uiApp = commandData.Application;
                Autodesk.Revit.ApplicationServices.Application rvtApp = commandData.Application.Application;
                UIDocument uiDoc = uiApp.ActiveUIDocument;
                Document doc = uiDoc.Document;
                Selection sel = uiDoc.Selection;
                MetricService.SendMetrics(Caption, "BTS_CreateUserModeCircuit", uiApp.Application.VersionNumber);

                // Picking is allowed only on floor plans, ceiling plans, sections and 3D views;
                // any other view ends the command before anything is selected.
                if (doc.ActiveView.ViewType != ViewType.FloorPlan
                    && doc.ActiveView.ViewType != ViewType.CeilingPlan
                    && doc.ActiveView.ViewType != ViewType.Section
                    && doc.ActiveView.ViewType != ViewType.ThreeD)
                {
                    MessageUtils.ShowWarningClose(Caption, "Выполнение прервано!",
                        "Активный вид не позволяет сделать выбор, перейдите на план этажа, план потолка, разрез или 3D вид.");
                    return Result.Cancelled;
                }

                // Only the count matters here: it stops the command when the file has no circuits
                // at all. The circuits edited later come from the selected devices.
                var elSystems = new FilteredElementCollector(doc)
                    .OfClass(typeof(ElectricalSystem))
                    .ToList();

                if (elSystems.Count == 0)
                {
                    MessageUtils.ShowWarningClose(Caption, "Выполнение прервано!",
                        "В данном файле отсутствуют электрические цепи");
                    return Result.Cancelled;
                }


                // Device categories the first pick accepts; the same filter type is reused below
                // with carrier categories.
                List<BuiltInCategory> builtInCategories = new List<BuiltInCategory>()
                            { BuiltInCategory.OST_DataDevices,
                            BuiltInCategory.OST_LightingDevices,
                            BuiltInCategory.OST_LightingFixtures,
                            BuiltInCategory.OST_ElectricalFixtures,
                            BuiltInCategory.OST_ElectricalEquipment};
                var electricalFilterFamiliesByCategory = new FamilySelectionByCategoryFilter(builtInCategories);
                // Devices already selected before the command started are used as they are and
                // skip the pick prompt.
                var selectedId = sel.GetElementIds();
                if (selectedId.Count == 0)
                {
                    // Pressing Escape here raises OperationCanceledException, which the outer
                    // catch turns into Cancelled.
                    var electricalFamilyInstances = sel.PickObjects(ObjectType.Element,
                        electricalFilterFamiliesByCategory, "Выберите семейства подключённые в электрическую цепь");
                    selectedId = electricalFamilyInstances.Select(x => x.ElementId).ToList();
                }       
                
                if (selectedId.Count == 0)
                {
                    MessageUtils.ShowWarningClose(Caption, "Выполнение прервано!",
                        "Необходимо выбрать семейства подключённые в электрическую цепь");
                    return Result.Cancelled;
                }
                // Preselected elements that are not family instances are dropped here. A
                // preselection made only of such elements therefore reaches the circuit check
                // below with nothing and is cancelled there.
                var selectedElements = selectedId.Select(doc.GetElement).OfType<FamilyInstance>().ToList();
                
                var electricalSystems = new List<ElectricalSystem>();
                foreach (var selEl in selectedElements)
                {
                    // One device may belong to several circuits, and several devices to the same
                    // circuit, so duplicates are removed further down.
                    electricalSystems.AddRange(MainService
                        .GetElectricalSystemsFromFamilyInstances(selEl));
                }   
                if (!electricalSystems.Any())
                {
                    MessageUtils.ShowWarningClose(Caption, "Выполнение прервано!",
                        "Необходимо выбрать семейства подключённые в электрическую цепь");
                    return Result.Cancelled;
                }

                List<BuiltInCategory> builtInCategories2 = new List<BuiltInCategory>()
                            { BuiltInCategory.OST_CableTray,
                            BuiltInCategory.OST_Conduit,
                            BuiltInCategory.OST_DuctCurves,};
                var electricalFilterLineByCategory = new FamilySelectionByCategoryFilter(builtInCategories2);

                // Unlike the device pick, this always prompts and ignores the current selection.
                var elementRef = sel.PickObjects(ObjectType.Element,
                        electricalFilterLineByCategory, "Выберите элементы кабеленесущих конструкций");
                // Each carrier is reduced to the start and end points of its location curve; the
                // curve's shape between them is not used.
                var pointsOnLines = elementRef
               .Select(doc.GetElement)
               .Select(e => (e.Location as LocationCurve)?.Curve)
               .SelectMany(c => new List<(XYZ, XYZ)> { (c.GetEndPoint(0), c.GetEndPoint(1)) }) // Конвертация в кортеж
               .ToList();
                // Circuits reached through several selected devices appear more than once, so they
                // are grouped by element id and only the first is kept.
                var selectedElectricalSystems = electricalSystems
                    .GroupBy(es => es.Id)
                    .Select(es => es.FirstOrDefault()) //Удаление одинаковых цепей
                    .ToList();


                // The group is assimilated after the inner transaction, so the whole change
                // appears as one undo entry named by Caption.
                using (TransactionGroup tg = new TransactionGroup(doc))
                {
                    tg.Start(Caption);

                    try
                    {

                        // If CreatePath throws before Commit, disposing the transaction rolls it
                        // back and the error is shown, but the group is still assimilated.
                        using (Transaction ts = new Transaction(doc))
                        {
                            ts.Start("Изменить траекторию цепи");

                            // false selects the nearest-endpoint mode in CreatePath and the
                            // L-shaped corners in AddSectionsBetweenPointsAtRightAngles.
                            CreatePath(pointsOnLines, selectedElectricalSystems, false);
                            ts.Commit();
                        }

                    }
                    catch (Exception e)
                    {
                        MessageUtils.ShowErrorClose(Caption, e.Message);
                    }

                    tg.Assimilate();
                }


                return Result.Succeeded;
            }
            catch (Autodesk.Revit.Exceptions.OperationCanceledException)
            {
                return Result.Cancelled;
            }
            catch (Exception ex)
            {
                message = ex.Message;
                return Result.Failed;
            }

        }

        /// <summary>
        /// Builds and applies a path for each circuit separately; a failure on one circuit shows a
        /// warning and moves on to the next. isAll chooses between adding both endpoints of every
        /// carrier and adding only the endpoint nearer the panel.
        /// </summary>
        private void CreatePath(
            List<(XYZ, XYZ)> pointsOnLines,
            List<ElectricalSystem> selectedElectricalSystems, bool isAll)
        {
            try
            {
            foreach (var selectedElectricalSystem in selectedElectricalSystems)
            {
                        try
                        {

                        var points = new List<XYZ>();



                        //Полюс начала траектории
                        var startPoint = selectedElectricalSystem
                        .BaseEquipment.MEPModel.ConnectorManager.Connectors
                        .OfType<Connector>()
                        .Where(c => c.Domain == Domain.DomainElectrical
                        && c.ElectricalSystemType == Autodesk.Revit.DB.Electrical.ElectricalSystemType.PowerCircuit)
                        .Select(c => c.Origin)
                        .FirstOrDefault();

                        // startPoint is the origin of the first electrical power-circuit connector
                        // on the circuit's base equipment, or null if there is none. It is also
                        // added to the list, so GetShortestPath picks it first at distance zero.
                        points.Add(startPoint);

                        if (isAll)
                        {
                            foreach (var line in pointsOnLines)
                            {
                                points.Add(line.Item1);
                                points.Add(line.Item2);
                            }
                        }
                        else
                        {
                            foreach (var line in pointsOnLines)
                            {
                                // Only the end nearer the panel is kept. For a start at (0,0,0)
                                // and a tray from (10,0,0) to (2,0,0), that is (2,0,0). Equal
                                // distances, or a null startPoint, give Item2.
                                points.Add(startPoint != null && startPoint.DistanceTo(line.Item1) < startPoint.DistanceTo(line.Item2)
                                    ? line.Item1
                                    : line.Item2);
                            }
                        }

                        //Добавление точек, обозначающих устройства (розетки, станки и т.д.)
                        foreach (var element in selectedElectricalSystem.Elements)
                        {
                            // Only family instances with a point location add a point; other
                            // circuit members are skipped.
                            if (element is FamilyInstance familyInstance
                                && familyInstance.Location is LocationPoint po)
                            {
                                points.Add(po.Point);
                            }
                        }

                        var points2 = new List<XYZ>();

                        // GetShortestPath removes entries from points as it goes, leaving that
                        // list empty, so it is not read again afterwards.
                        points2.AddRange(GetShortestPath(startPoint, points));
                        // isAll is passed in as the isExclude90 flag.
                        var points3 = AddSectionsBetweenPointsAtRightAngles(points2, isAll);
                        var points4 = GetUniquePoints(points3);
                        // The file is rewritten for every circuit, so after the loop it holds only
                        // the last circuit's points.
                        var filePath = Path.Combine(
                            Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "Координаты.txt");

                            using (StreamWriter writer = new StreamWriter(filePath))
                            {
                                writer.WriteLine("X, Y");

                                foreach (XYZ point in points4)
                                {
                                // Each line is the point's ToString text.
                                writer.WriteLine($"{point}");
                            }

                        }

                        // The ordered, bent and de-duplicated list becomes the circuit's path.
                        selectedElectricalSystem.SetCircuitPath(points4);
                    }
                    catch (Exception e)
                    {
                        MessageUtils.ShowWarningClose(Caption, e.Message);
                    }
                }
            }
            catch (Exception e)
            {
                MessageUtils.ShowWarningClose(Caption, e.Message);
            }

        }

        /// <summary>
        /// Keeps a point only when it differs from the one after it, so a run of near-equal points
        /// collapses to its last member and only consecutive repeats are removed. For [A, A', B]
        /// with A almost equal to A', the result is [A', B]. An empty list makes Last() throw.
        /// </summary>
        private static List<XYZ> GetUniquePoints(List<XYZ> coordinates)
        {
            var uniqueCoordinates = new List<XYZ>();

            // Проверяем только последовательные элементы
            for (int i = 0; i < coordinates.Count - 1; i++)
            {
                if (!coordinates[i].IsAlmostEqualTo(coordinates[i + 1]))
                {
                    uniqueCoordinates.Add(coordinates[i]);
                }
            }

            // Добавляем последний элемент, чтобы завершить список
            uniqueCoordinates.Add(coordinates.Last());

            return uniqueCoordinates;
        }



        /// <summary>
        /// Добавляет секции между точками, если точки расположены под углом 90 градусов.
        /// </summary>
        /// <param name="points">Список точек.</param>
        /// <returns>Список точек с добавленными секциями.</returns>
        public static List<XYZ> AddSectionsBetweenPointsAtRightAngles(List<XYZ> points, bool isExclude90)
        {
            // For each pair of neighbours the current point is copied. Where the two points differ
            // in more than one axis, corner points are inserted so the segments run along the
            // axes. Coordinates are rounded to 8 decimals for the equality tests, while corners
            // are built from the unrounded values. A single point returns unchanged, and an empty
            // list makes Last() throw.
            var result = new List<XYZ>();
            for (var i = 0; i < points.Count - 1; i++)
            {
                // Добавляем текущую точку в результат
                result.Add(points[i]);
                var d = 8;
                // Получаем текущую и следующую точки

                var currentPoint = points[i];
                var currentX = Math.Round(currentPoint.X, d);
                var currentY = Math.Round(currentPoint.Y, d);
                var currentZ = Math.Round(currentPoint.Z, d);
                var nextPoint = points[i + 1];
                var nextX = Math.Round(nextPoint.X, d);
                var nextY = Math.Round(nextPoint.Y, d);
                var nextZ = Math.Round(nextPoint.Z, d);
                // Если точки совпадают или расположены в одной плоскости, пропускаем добавление секции
                if (currentPoint.IsAlmostEqualTo(nextPoint))
                {
                    continue;
                }

                // At the same height, a pair already aligned on X or Y needs no corner.
                if (currentZ == nextZ)
                {
                    if (currentX == nextX || currentY == nextY)
                    {
                        continue;
                    }
                    // Here X and Y both differ, so the inner tests below always hold.
                    if (isExclude90)
                    {
                        if (currentX != nextX && !(currentY == nextY))
                        {
                            // The corner takes the next point's X and Y at the current height,
                            // which at equal heights matches the next point within rounding.
                            var middlePoint = new XYZ(nextPoint.X, nextPoint.Y, currentPoint.Z);
                            result.Add(middlePoint);
                        }
                    }
                    else
                    {
                        if (currentX != nextX && !(currentY == nextY))
                        {
                            // Goes along X first, then Y: from (0,0,3) to (4,2,3) this adds
                            // (4,0,3).
                            var middlePoint = new XYZ(nextPoint.X, currentPoint.Y, currentPoint.Z);
                            result.Add(middlePoint);
                        }
                    }
                }
                else
                {
                    // Different heights with equal X: the corner sits at the current point's X and
                    // Y and the next point's height. For example, (1,0,0) to (1,5,3) adds (1,0,3),
                    // so the path changes height first and then runs along Y.
                    if (currentX == nextX) // По Y
                    {
                        var middlePoint = new XYZ(nextPoint.X, currentPoint.Y, nextPoint.Z);
                        result.Add(middlePoint);
                    }
                    else if (currentY == nextY)
                    {
                        // Equal Y: likewise, the corner is the current point's X and Y at the next
                        // point's height.
                        var middlePoint = new XYZ(currentPoint.X, nextPoint.Y, nextPoint.Z);
                        result.Add(middlePoint);
                    }
                    else
                    {
                        if (isExclude90)
                        {
                            if (currentX != nextX && !(currentY == nextY))
                            {
                                // Moves straight to the next point's X and Y at the current
                                // height, then changes height.
                                var middlePoint = new XYZ(nextPoint.X, nextPoint.Y, currentPoint.Z);
                                result.Add(middlePoint);
                            }
                        }
                        else
                        {
                            if (currentX != nextX && !(currentY == nextY))
                            {
                                // Runs along X, then along Y at the current height, then
                                // vertically: (0,0,0) to (4,2,3) adds (4,0,0) and (4,2,0).
                                var middlePoint = new XYZ(nextPoint.X, currentPoint.Y, currentPoint.Z);
                                var middlePoint2 = new XYZ(nextPoint.X, nextPoint.Y, currentPoint.Z);
                                result.Add(middlePoint);
                                result.Add(middlePoint2);
                            }
                        }
                    }
                }

            }
            // The last point has no successor in the loop, so it is appended here.
            result.Add(points.Last());

            return result;
        }



        /// <summary>
        /// Возвращает список точек, которые идут по кратчайшему расстоянию от начальной точки.
        /// </summary>
        /// <param name="points">Список точек, расстояние до которых необходимо измерить.</param>
        /// <returns>Список точек, отсортированных по кратчайшему расстоянию.</returns>
        public static List<XYZ> GetShortestPath(XYZ startPoint, List<XYZ> points)
        {

            // Greedy nearest-neighbour ordering: from currentPoint, the closest remaining point is
            // taken, appended and removed from the caller's list until the list is empty. Strict <
            // keeps the earlier of two equally distant points. From (0,0,0) over [(5,0,0),(1,0,0)]
            // the order is (1,0,0), then (5,0,0). startPoint appears in the result only if it is
            // in the list.
            var sortedPoints = new List<XYZ>();
            var currentPoint = startPoint;

            while (points.Count > 0)
            {
                // Находим точку, до которой минимальное расстояние
                XYZ nextPoint = null;
                double minDistance = double.MaxValue;

                foreach (var point in points)
                {
                    double distance = currentPoint.DistanceTo(point);
                    if (distance < minDistance)
                    {
                        minDistance = distance;
                        nextPoint = point;
                    }
                }
                if (nextPoint != null)
                {
                    sortedPoints.Add(nextPoint);
                    currentPoint = nextPoint;
                    points.Remove(nextPoint);
                }
                else
                {
                    // nextPoint stays null only when no distance is below double.MaxValue, for
                    // instance with NaN distances; breaking then avoids an endless loop.
                    break; // если нет следующей точки
                }

            }

            return sortedPoints;
        }

    }
}
