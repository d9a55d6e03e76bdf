/*
 * Builds box-shaped family instances along straight cable trays and ducts and sizes them from the
 * host element and the options set on Okk. Create runs every element through one transaction and
 * skips any element whose location is not a straight line. For each remaining element it takes
 * width and height from the element or from the millimetre options, finds a host face through
 * GetFace and GetNormal, and places the family on that face. It then writes length, widths, inner
 * height, thickness, gaps, fire resistance limit, level and wall flags as parameters. The geometry
 * helpers collect faces and edges from positive-volume solids and expand geometry instances.
 * SelectionFilter limits interactive picking to cable trays and ducts.
 */
using System;
using System.Collections.Generic;
using System.IO.Compression;
using System.Linq;
using System.Net.Mail;
using System.Windows;
using System.Windows.Controls;

using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;

using Miratia.Common;

using static BIMTools.ExtCommands.BTS_Okk.SelectionFilter;

namespace BIMTools.ExtCommands.BTS_Okk
{
    public class Okk
    {
        /// <summary>
        /// Copied unchanged into the "Короб_Предел огнестойкости" parameter of each placed
        /// instance.
        /// </summary>
        public string FireResistanceLimit { get; set; }
        /// <summary>
        /// When true, height comes from the element's own height parameter, and this holds for
        /// ducts as well as trays; when false, HeightOkk is used.
        /// </summary>
        public bool HeightCableTray { get; set; }
        /// <summary>
        /// HeightOkk, ThicknessOkk, GapHorizontal, GapVertical and WidthOkk are in millimetres and
        /// are converted to Revit internal units before use.
        /// </summary>
        public double HeightOkk { get; set; } 
        public double ThicknessOkk { get; set; }
        public double GapHorizontal { get; set; }
        public double GapVertical { get; set; }
        /// <summary>
        /// The wall presets are tested in the order WallAbcd, WallAdc, WallBad, WallBcd, WallAd.
        /// The first true one sets the four wall flags, so if several are true only the earliest
        /// counts.
        /// </summary>
        public bool WallAbcd { get; set; }
        public bool WallAd { get; set; }
        public bool WallAdc { get; set; }
        public bool WallBad { get; set; }
        public bool WallBcd { get; set; }
        /// <summary>
        /// When true, width comes from the element's width parameter; when false, WidthOkk is used.
        /// </summary>
        public bool Width { get; set; }
        public double WidthOkk { get; set; }

        private GeometryElement GetGeometry(Element element)
        {
            // References are computed so the returned faces can host the placements made in
            // Create.
            var opt = new Options
            {
                ComputeReferences = true
            };

            return element.get_Geometry(opt);
        }

        private FaceArray GetFaces(Element element)
        {
            var geometryElement = GetGeometry(element);
            return GetFaces(geometryElement);
        }

        private EdgeArray GetEdges(Element element)
        {
            var geometryElement = GetGeometry(element);
            return GetEdges(geometryElement);
        }
        
        private FaceArray GetFaces(GeometryElement geometryElement)
        {
            FaceArray faces = new FaceArray();
            foreach (GeometryObject geometryObject in geometryElement)
            {
                // извлекаем из блоков геометрию
                if (geometryObject is GeometryInstance geometryInstance)
                {
                    faces = GetFaces(geometryInstance.GetInstanceGeometry());
                    continue;
                }

                if (geometryObject is not Solid solid || !(solid.Volume > 0))
                {
                    continue;
                }

                // The first solid's face array is taken as it is, and faces from later solids are
                // appended to it.
                if (faces.IsEmpty)
                    faces = solid.Faces;
                else
                {
                    foreach (Face face in solid.Faces)
                    {
                        faces.Append(face);
                    }
                }
            }

            return faces;
        }
        
        private EdgeArray GetEdges(GeometryElement geometryElement)
        {
            EdgeArray edges = new EdgeArray();
           
            foreach (GeometryObject geometryObject in geometryElement)
            {
                // извлекаем из блоков геометрию
                if (geometryObject is GeometryInstance geometryInstance)
                {
                    edges = GetEdges(geometryInstance.GetInstanceGeometry());
                    continue;
                }
               

                if (geometryObject is not Solid solid || !(solid.Volume > 0))
                    continue;
               
                // Edges are gathered the same way as faces: the first solid's array, then later
                // solids appended.
                if (edges.IsEmpty)
                    edges = solid.Edges;
                else
                {
                    foreach (Edge edge in solid.Edges)
                    {
                        edges.Append(edge);
                    }
                }
            }

            return edges;
        }

        private Face GetFace(Element element)
        {
            if (element is CableTray cableTray)
            {
                // Picks the planar face whose normal points opposite the tray's CurveNormal,
                // within 1e-9 radians. If no face matches, First throws and the per-element catch
                // in Create drops that element.
                return GetFaces(cableTray).Cast<PlanarFace>()
                    .First(p => p.FaceNormal.AngleTo(cableTray.CurveNormal * -1) < 0.000000001);
            }
            else if (element is Duct duct)
            {
                // GetNormal returns a reversed face normal, so reversing it again below matches
                // the face that normal came from.
                var normal = GetNormal(duct);
                
                return GetFaces(duct).Cast<PlanarFace>()
                    .First(p => p.FaceNormal.AngleTo(normal * -1) < 0.000000001);
            }
                
            return null;
        }

        private XYZ GetNormal(Element element)
        {
            if (element is CableTray cableTray)
            {
                // A tray gives its normal directly through CurveNormal.
                return cableTray.CurveNormal;
            }
            else if (element is Duct duct)
            {
                var locationCurve = element.Location as LocationCurve;
                var curve = locationCurve.Curve as Line;
                var lineDirection = curve.Direction;
                // Keeps the planar faces whose XVector runs along the duct axis and groups them by
                // area. A square section gives a single group, and its first face is used.
                var faces= GetFaces(duct)
                        .OfType<PlanarFace>()
                        .Where(p=>p.XVector.IsAlmostEqualTo(lineDirection))
                        .GroupBy(g => g.Area)
                        .ToList();

                var direction= new XYZ();

                // Prefers the group with the larger area. Example: a 400 × 200 mm duct of length L
                // gives groups of 400·L and 200·L, and in either order a face from the 400·L group
                // is chosen.
                if (faces.Count == 1 || faces[0].Key > faces[1].Key)
                {
                    direction = faces[0].First().FaceNormal;
                }
                else
                {
                    direction = faces[1].First().FaceNormal;
                }
                
                // The normal is reversed before it is returned, and GetFace reverses it back.
                return direction* -1;
            }
                
            return null;
        }

            /// <summary>
            /// Создание ОКК для всех элементов
            /// </summary>
            public void Create(Document doc, FamilySymbol familySymbol, List<Element> elemsGoods)
        {
            // All elements share one transaction, which is committed once after the loop.
            using (var transact = new Transaction(doc))
            {
                transact.Start("Создание ОКК");

                // An inactive symbol must be activated before instances of it can be placed, and
                // here that happens inside the open transaction.
                if (!familySymbol.IsActive)
                {
                    familySymbol.Activate();
                }

                foreach (var element in elemsGoods)
                {
                    // Для устойчивости к ошибкам: если вдруг нам попался элемент у которого нет кривой, то его пропускаем.
                    try
                    {
                        if (element.Location is not LocationCurve locationCurve)
                        {
                            continue;
                        }
                        // Arcs and other curves that are not lines are skipped as well.
                        if (locationCurve.Curve is not Line line)
                        {
                            continue;
                        }

                        // In internal units (feet); later written as the box length.
                        var length = line.Length;

                        double width = 0;

                        if (element is CableTray )
                        {
                            // Example: WidthOkk 300 converts to 300 / 304.8 ≈ 0.984 ft. Elements
                            // that are neither trays nor ducts keep 0, but nothing is placed for
                            // them below.
                            width = Width
                                ? element.get_Parameter(BuiltInParameter.RBS_CABLETRAY_WIDTH_PARAM).AsDouble()
                                : UnitUtils.ConvertToInternalUnits(WidthOkk, UnitTypeId.Millimeters);
                        }
                        if (element is Duct)
                        {
                            width = Width
                                ? element.get_Parameter(BuiltInParameter.RBS_CURVE_WIDTH_PARAM).AsDouble()
                                : UnitUtils.ConvertToInternalUnits(WidthOkk, UnitTypeId.Millimeters);
                        }

                        var height = 0.0;

                        if (element is CableTray )
                        {
                            height = HeightCableTray
                                ? element.get_Parameter(BuiltInParameter.RBS_CABLETRAY_HEIGHT_PARAM).AsDouble()
                                : UnitUtils.ConvertToInternalUnits(HeightOkk, UnitTypeId.Millimeters);
                        }
                         if (element is Duct)
                        {
                            height = HeightCableTray
                                ? element.get_Parameter(BuiltInParameter.RBS_CURVE_HEIGHT_PARAM).AsDouble()
                                : UnitUtils.ConvertToInternalUnits(HeightOkk, UnitTypeId.Millimeters);
                        }

                        var direction = line.Direction;

                        if (element is CableTray || element is Duct)
                        {
                            var face = GetFace(element);
                            var res = face as PlanarFace;
                            // The start point projected onto the host face, used as the insertion
                            // point for families whose name lacks "ЛН".
                            var insertPoint = res?.Project(locationCurve.Curve.GetEndPoint(0)).XYZPoint;



                            var point1 = line.GetEndPoint(0);
                            var point2 = line.GetEndPoint(1);

                            var normal= GetNormal(element);

                            // Shifts both endpoints by half the section height against the normal,
                            // toward the host face; a 100 mm tall tray moves them 50 mm. The
                            // resulting line1 is used only for "ЛН" families.
                            var multiplication = normal * (height / 2);

                            point1 -= multiplication;
                            point2 -= multiplication;

                            var line1 = Line.CreateBound(point1, point2);

                            // Families whose name contains "ЛН" are placed along line1 on the
                            // face; all others go at insertPoint, oriented along the element's
                            // direction.
                            var familyInstance = familySymbol.FamilyName.Contains("ЛН")
                                ? doc.Create?.NewFamilyInstance(face, line1, familySymbol)
                                : doc.Create?.NewFamilyInstance(face, insertPoint, direction, familySymbol);

                            // Moves the instance to the other side of the host face's work plane.
                            familyInstance.IsWorkPlaneFlipped = !familyInstance.IsWorkPlaneFlipped;
                            // The negative elevation offsets the box from the face by the vertical
                            // gap; for example, GapVertical 20 gives -20 mm.
                            var gapVertical= UnitUtils.ConvertToInternalUnits(GapVertical, UnitTypeId.Millimeters);
                            
                            familyInstance.get_Parameter(BuiltInParameter.INSTANCE_ELEVATION_PARAM)
                                ?.Set(-gapVertical);

                            // The length runs from 0 to the full element length.
                            familyInstance.LookupParameter("Стенка_Длина1")?.Set(0);
                            familyInstance.LookupParameter("Стенка_Длина2")?.Set(length);

                            

                            // The "ЛН" variant takes half widths without the gap plus a separate
                            // horizontal gap parameter, while the other variant adds the gap into
                            // each half width.
                            if (familySymbol.FamilyName.Contains("ЛН"))
                            {
                                familyInstance.LookupParameter("Стенка_Ширина1_Без учёта зазора")
                                    ?.Set(width / 2);
                                familyInstance.LookupParameter("Стенка_Ширина2_Без учёта зазора")
                                    ?.Set(width / 2);
                                familyInstance.LookupParameter("Короб_Высота_Внутренняя")
                                    ?.Set(height + UnitUtils.ConvertToInternalUnits(GapVertical * 2,
                                        UnitTypeId.Millimeters));
                                familyInstance.LookupParameter("Короб_Толщина")
                                    ?.Set(UnitUtils.ConvertToInternalUnits(ThicknessOkk, UnitTypeId.Millimeters));
                                familyInstance.LookupParameter("Зазор_Горизонталь")
                                    ?.Set(UnitUtils.ConvertToInternalUnits(GapHorizontal,
                                        UnitTypeId.Millimeters));
                            }
                            else
                            {
                                // Example: a width of 300 mm with GapHorizontal 25 gives (300 +
                                // 50) / 2 = 175 mm per side.
                                familyInstance.LookupParameter("Стенка_Ширина1")
                                    ?.Set((width +
                                           UnitUtils.ConvertToInternalUnits(GapHorizontal * 2,
                                               UnitTypeId.Millimeters)) / 2);
                                familyInstance.LookupParameter("Стенка_Ширина2")
                                    ?.Set((width + UnitUtils.ConvertToInternalUnits(GapHorizontal * 2,
                                        UnitTypeId.Millimeters)) / 2);
                                // The inner height adds the vertical gap on both sides: 100 mm
                                // with GapVertical 20 gives 140 mm.
                                familyInstance.LookupParameter("Короб_Высота_Внутренняя")
                                    ?.Set(height + UnitUtils.ConvertToInternalUnits(GapVertical * 2,
                                        UnitTypeId.Millimeters));
                                familyInstance.LookupParameter("Короб_Толщина")
                                    ?.Set(UnitUtils.ConvertToInternalUnits(ThicknessOkk, UnitTypeId.Millimeters));
                            }

                            

                            familyInstance.LookupParameter("Короб_Предел огнестойкости")?.Set(FireResistanceLimit);
                            
                            
                            
                            // The box takes the host element's start level.
                            familyInstance.get_Parameter(BuiltInParameter.LEVEL_PARAM)?.Set(
                                element.get_Parameter(BuiltInParameter.RBS_START_LEVEL_PARAM).AsElementId());

                            if (WallAbcd)
                            {
                                familyInstance.LookupParameter("Стенка_Левая")?.Set(1);
                                familyInstance.LookupParameter("Стенка_Верхняя")?.Set(1);
                                familyInstance.LookupParameter("Стенка_Правая")?.Set(1);
                                familyInstance.LookupParameter("Стенка_Нижняя")?.Set(1);
                            }
                            else if (WallAdc)
                            {
                                familyInstance.LookupParameter("Стенка_Левая")?.Set(1);
                                familyInstance.LookupParameter("Стенка_Верхняя")?.Set(0);
                                familyInstance.LookupParameter("Стенка_Правая")?.Set(1);
                                familyInstance.LookupParameter("Стенка_Нижняя")?.Set(1);
                            }
                            else if (WallBad)
                            {
                                familyInstance.LookupParameter("Стенка_Левая")?.Set(1);
                                familyInstance.LookupParameter("Стенка_Верхняя")?.Set(1);
                                familyInstance.LookupParameter("Стенка_Правая")?.Set(0);
                                familyInstance.LookupParameter("Стенка_Нижняя")?.Set(1);
                            }
                            else if (WallBcd)
                            {
                                familyInstance.LookupParameter("Стенка_Левая")?.Set(0);
                                familyInstance.LookupParameter("Стенка_Верхняя")?.Set(1);
                                familyInstance.LookupParameter("Стенка_Правая")?.Set(1);
                                familyInstance.LookupParameter("Стенка_Нижняя")?.Set(1);
                            }
                            else if (WallAd)
                            {
                                familyInstance.LookupParameter("Стенка_Левая")?.Set(1);
                                familyInstance.LookupParameter("Стенка_Верхняя")?.Set(0);
                                familyInstance.LookupParameter("Стенка_Правая")?.Set(0);
                                familyInstance.LookupParameter("Стенка_Нижняя")?.Set(1);
                            }
                            else
                            {
                                // When no preset is set, only the right and bottom walls are
                                // switched on.
                                familyInstance.LookupParameter("Стенка_Левая")?.Set(0);
                                familyInstance.LookupParameter("Стенка_Верхняя")?.Set(0);
                                familyInstance.LookupParameter("Стенка_Правая")?.Set(1);
                                familyInstance.LookupParameter("Стенка_Нижняя")?.Set(1);
                            }
                        }
                    }
                    catch (Exception)
                    {
                        //ignore
                    }
                }

                // If an element throws after its instance was placed, that instance is still
                // committed here with whatever parameters had been set before the exception.
                transact.Commit();
            }
        }
    }

    /// <summary>
    /// Used during picking to accept only cable trays and ducts, matched by category id.
    /// </summary>
    public class SelectionFilter : ISelectionFilter
    {
        public bool AllowElement(Element element)
        {
            if (element.Category.Id.IntegerValue == (int) BuiltInCategory.OST_CableTray ||
                element.Category.Id.IntegerValue == (int) BuiltInCategory.OST_DuctCurves)
                return true;

            return false;
        }

        /// <summary>
        /// Rejecting every reference means only whole elements can be picked, never faces or edges.
        /// </summary>
        public bool AllowReference(Reference refer, XYZ point)
        {

            return false;
        }
    }
}
