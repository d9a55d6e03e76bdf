/*
 * Models one cable tray or cable tray fitting and draws its cable cross-section in the active
 * Revit view. The constructor reads the element's height, width and, for straight trays, length in
 * millimetres, plus a bundle parameter named by FamilyParameterData. Callers then fill Cables and
 * CircuitNumbers, and the Get methods compute fill, combustible volume and weight from them.
 * SortCable groups cables by diameter and compresses each group into rows until their total width
 * fits the tray. It then calls KnkService.DeleteSection and CreateSection, which adds detail
 * curves, text notes and a detail group, so it needs an open transaction. CreateSection's label
 * prints the stored Occupancy, which stays 0 unless GetOccupancy ran before SortCable.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;

namespace Miratia.Common
{
    public class CableTrayData
    {
        #region Public

        /// <summary>
        /// Only the two tray categories are handled; for any other category nothing is set, so
        /// ElementCableTray stays null and all sizes stay 0.
        /// </summary>
        public CableTrayData(Element element, FamilyParameterData familyParameterData)
        {
            switch (element.Category.Id.IntegerValue)
            {
                case (int)BuiltInCategory.OST_CableTray:
                {
                    var elementCableTray = element as CableTray;
                    ElementCableTray = elementCableTray;
                    // Casting the nullable result to double makes a missing length parameter throw
                    // InvalidOperationException rather than give 0.
                    double length = (double)elementCableTray.get_Parameter(BuiltInParameter.RBS_CURVE_LENGTH_PARAM)?
                        .AsDouble();
                    string bundle = elementCableTray.LookupParameter(familyParameterData.Bundle)?.AsString();
                    // A missing or empty bundle value is stored as string.Empty, so Bundle is
                    // never null after construction for either category.
                    if (string.IsNullOrEmpty(bundle))
                    {
                        Bundle = string.Empty;
                    }
                    else
                    {
                        Bundle = bundle;
                    }
                    // Revit stores lengths in feet, so for example a height of 0.5 internal units
                    // becomes 152.4 mm.
                    Height = UnitUtils.ConvertFromInternalUnits(elementCableTray.Height,
                        UnitTypeId.Millimeters);
                    Width = UnitUtils.ConvertFromInternalUnits(elementCableTray.Width,
                        UnitTypeId.Millimeters);
                    Length = UnitUtils.ConvertFromInternalUnits(length,
                        UnitTypeId.Millimeters);
                    break;
                }
                // Fittings get no Length, so it stays 0.
                case (int)BuiltInCategory.OST_CableTrayFitting:
                {
                    var elementCableTray = element as FamilyInstance;
                    ElementCableTray = elementCableTray;
                    string bundle = elementCableTray.LookupParameter(familyParameterData.Bundle)?.AsString();
                    if (string.IsNullOrEmpty(bundle))
                    {
                        Bundle = string.Empty;
                    }
                    else
                    {
                        Bundle = bundle;
                    }
                    var parameters = elementCableTray.Parameters.OfType<Parameter>().ToList();

                    Parameter parameterHeight;
                    Parameter parameterWidth;
                    // First matches the more specific height and width names. First() throws when
                    // none matches, and the catch then retries both with the shorter name text. If
                    // that also fails, the exception leaves the constructor.
                    try
                    {
                        parameterHeight = parameters.Where(s => s.Definition.Name.Contains("1_Высота")).First();
                        parameterWidth = parameters.Where(s => s.Definition.Name.Contains("1_Ширина")).First();
                    }
                    catch (Exception)
                    {
                        parameterHeight = parameters.Where(s => s.Definition.Name.Contains("Высота")).First();
                        parameterWidth = parameters.Where(s => s.Definition.Name.Contains("Ширина")).First();
                    }

                    // The value is read back by the matched parameter's name, so the first
                    // parameter with that name wins.
                    double height = (double)elementCableTray.LookupParameter(parameterHeight.Definition.Name)?
                        .AsDouble();
                    double width = (double)elementCableTray.LookupParameter(parameterWidth.Definition.Name)?
                        .AsDouble();

                    Height = UnitUtils.ConvertFromInternalUnits(height,
                        UnitTypeId.Millimeters);
                    Width = UnitUtils.ConvertFromInternalUnits(width,
                        UnitTypeId.Millimeters);
                    break;
                }
            }
        }

        public string Bundle { get; set; }
        /// <summary>
        /// Indexed from the end by CreateSection, so it needs at least as many entries as there are
        /// cables drawn.
        /// </summary>
        public List<string> CircuitNumbers { get; set; } = new List<string>();
        /// <summary>
        /// Filled by the caller; every calculation and the drawing read it.
        /// </summary>
        public List<CableData> Cables { get; set; } = new List<CableData>();
        public Element ElementCableTray { get; }
        public double VolumeOfCombustibleMass { get; set; } = 0;
        /// <summary>
        /// Height and Width are in millimetres, converted once in the constructor.
        /// </summary>
        private double Height { get; }
        private double Width { get; }
        private double Length { get; }
        /// <summary>
        /// Set only by GetOccupancy and printed in the section label.
        /// </summary>
        private double Occupancy { get; set; } = 0;
        private double WeightSection { get; set; } = 0;
        private List<CableGroupMatrix> GroupMatrixList { get; set; } = new List<CableGroupMatrix>();
        /// <summary>
        /// Running total width in millimetres of all diameter groups laid side by side; SortCable
        /// shrinks it as groups are compressed.
        /// </summary>
        private double BaseLengthGroupMatrix { get; set; }

        /// <summary>
        /// Divides the cables' circular area (π·d²/4 each) by the tray's Height × Width in mm², as
        /// a rounded percentage. Diameters must therefore be in millimetres too. Example: a 100 ×
        /// 200 tray (20000 mm²) with ten 20 mm cables (about 3141.6 mm²) gives 15.7, stored as 16.
        /// With no cables the result is 0; a zero-size tray gives NaN or infinity instead of an
        /// exception. Math.Round rounds midpoints to even.
        /// </summary>
        public double GetOccupancy()
        {
            double totalArea = Height * Width;
            double cableArea = Cables.Sum(c => (Math.PI * Math.Pow(c.Diameter, 2) / 4));
            Occupancy = Math.Round((cableArea / totalArea) * 100);
            return Occupancy;
        }

        /// <summary>
        /// Only straight trays recompute the sum, each cable's value divided by 1000. Fittings
        /// return whatever the public property already holds.
        /// </summary>
        public double GetVolumeOfCombustibleMass()
        {
            if (ElementCableTray is CableTray cableTray)
            {
                VolumeOfCombustibleMass = Cables.Sum(c => c.VolumeOfCombustibleMass / 1000);
                return VolumeOfCombustibleMass;
            }

            return VolumeOfCombustibleMass;
        }

        /// <summary>
        /// As with combustible mass, fittings return the stored value, which is 0 unless set
        /// elsewhere.
        /// </summary>
        public double GetWeightSectionMass()
        {
            if (ElementCableTray is CableTray cableTray)
            {
                WeightSection = Cables.Sum(c => c.Weight / 1000);
            }

            return WeightSection;
        }

        /// <summary>
        /// Start from all cables in one row, where the total width is the sum of diameters. Groups
        /// are ordered by descending diameter, so the largest cables are compressed first in each
        /// pass.
        /// </summary>
        public void SortCable(Document doc, Selection sel)
        {
            try
            {
                double sumDiameters = Cables.Sum(c => c.Diameter);
                var sortedCableList = Cables.OrderByDescending(c => c.Diameter);

                List<IGrouping<double, CableData>> groupBy =
                    sortedCableList.GroupBy(c => c.Diameter).ToList();
                List<CableGroupMatrix> gMList = new List<CableGroupMatrix>();
                for (int i = 0; i < groupBy.Count; i++)
                {
                    List<CableData> cDList = groupBy[i].ToList();
                    // Groups are numbered from 1 in descending diameter order.
                    CableGroupMatrix groupMatrix = new CableGroupMatrix(cDList, i + 1);
                    gMList.Add(groupMatrix);
                }
                var packStatus = string.Empty;
                GroupMatrixList = gMList;
                BaseLengthGroupMatrix = sumDiameters;
                bool isCompressing = true;
                while (isCompressing)
                {
                    // Ends when every group is already a single column, even if the total still
                    // exceeds the tray width.
                    if (gMList.All(m => m.IsMax))
                    {
                        packStatus += "\r\nДостигнуто максимальное сжатие";
                        break;
                    }

                    if (BaseLengthGroupMatrix < Width)
                    {
                        packStatus += "\r\nЛоток проходит по ширине";
                        break;
                    }

                    foreach (CableGroupMatrix cGM in gMList)
                    {
                        // A group is at its limit when it is one column whose rows equal its cable
                        // count.
                        if (cGM.CountInUpRow == 1 && cGM.RowCount == cGM.CableCount && cGM.ColCount == 1)
                            cGM.IsMax = true;

                        else
                        {
                            // Alternates shapes: add a row while rows do not exceed columns,
                            // otherwise drop a column, recomputing the other side by ceiling. For
                            // example, 6 cables moving to 2 rows get 3 columns.
                            if (cGM.RowCount <= cGM.ColCount)
                            {
                                cGM.RowCount++;
                                cGM.ColCount = Math.Ceiling(cGM.CableCount / cGM.RowCount);
                            }
                            else
                            {
                                cGM.ColCount--;
                                cGM.RowCount = Math.Ceiling(cGM.CableCount / cGM.ColCount);
                            }

                            // Cables left for the top, partly filled row; with 6 cables in 2 rows
                            // of 3 this is 6 - 3·1 = 3.
                            cGM.CountInUpRow = cGM.CableCount -
                                               (cGM.ColCount * (cGM.RowCount - 1));
                            // Subtracts the width saved by this step, then stores the new width so
                            // the next step measures from it.
                            BaseLengthGroupMatrix -= (cGM.BaseLength - cGM.GetBaseLength());
                            cGM.BaseLength = cGM.GetBaseLength();

                            // Stops mid-pass as soon as the total fits, so groups later in the
                            // list keep their last shape.
                            if (BaseLengthGroupMatrix <= Width)
                            {
                                isCompressing = false;
                                packStatus += "\r\nЛоток проходит по ширине";
                                break;
                            }
                        }
                    }
                }

                try
                {
                    // A cancelled point pick ends the command quietly; every other failure goes
                    // on to the caller.
                    KnkService.DeleteSection(doc);
                    // Runs after KnkService.DeleteSection. A cancelled point pick inside it ends
                    // the command with nothing drawn.
                    CreateSection(doc, gMList, sel);
                }
                catch (Autodesk.Revit.Exceptions.OperationCanceledException)
                {
                    return;
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        #endregion

        #region Private

        /// <summary>
        /// Draws at scale 10: every millimetre size is converted to feet and multiplied by 10. An
        /// existing section group for this tray in the active view is replaced at the same point;
        /// otherwise the user picks a point. Cables are drawn as circles, filled bottom up row by
        /// row, inside an open outline with left wall, floor and right wall. A size label, a cable
        /// list and, for new sections only, a route line from the tray are added.
        /// </summary>
        private void CreateSection(Document doc, List<CableGroupMatrix> gMList, Selection selection)
        {
            LocationCurve lc = default;
            XYZ pickPoint = new XYZ();
            int scale = 10;
            // A stale or unset Occupancy shows here as 0.
            string info = Height + "х" + Width + " ВхШ, " + Occupancy + "%";
            // The name ends with the tray's Id, which is what the search below matches to find an
            // earlier section.
            string nameGroup = $"CYNENIA_КНК_М{scale}_{info}_{ElementCableTray.Id}";
            Group group = new FilteredElementCollector(doc, doc.ActiveView.Id)
                .OfCategory(BuiltInCategory.OST_IOSDetailGroups).OfType<Group>()
                .FirstOrDefault(g => g.Name.Contains(ElementCableTray.Id.ToString()));

            if (group != null)
            {
                List<DetailLine> dls = group.GetMemberIds()
                    .Select(doc.GetElement).OfType<DetailLine>().ToList();
                // Reuses the start of the group's second detail line as the insertion point; both
                // the wall and floor lines drawn below start at pickPoint. Fewer than two detail
                // lines in the group throws.
                DetailLine detailLine = dls[1];
                if (detailLine?.Location is LocationCurve locationCurve)
                {
                    lc = locationCurve;
                }

                // With no location curve, pickPoint stays at the origin.
                if (lc != default)
                {
                    pickPoint = lc.Curve.GetEndPoint(0);
                }

                // The route line is not a group member, so it survives this delete and is not
                // redrawn below.
                doc.Delete(group.Id);
            }
            else
            {
                // Pressing Esc throws OperationCanceledException, which SortCable catches.
                pickPoint =
                    selection.PickPoint("Укажите точку вставки сечения лотка");
            }

            XYZ startPoint = pickPoint;

            List<(string, string, string)> textNote = new List<(string, string, string)>();
            var listGroupDetailElements = new List<ElementId>();
            var baseX = startPoint.X;
            // The running horizontal offset between groups.
            var groupOffsetX = startPoint.X;
            try
            {
                for (int i = 0; i < gMList.Count; i++)
                {
                    CableGroupMatrix cGM = gMList[i];
                    double diameter =
                        UnitUtils.ConvertToInternalUnits(cGM.CableDiameter, UnitTypeId.Millimeters);
                    double baseLength =
                        UnitUtils.ConvertToInternalUnits(cGM.GetBaseLength(), UnitTypeId.Millimeters);

                    diameter = diameter * scale;
                    baseLength = baseLength * scale;
                    // The first group starts one radius in from the left wall so its first circle
                    // touches it. groupOffsetX then accumulates scaled group widths. For example,
                    // after a 60 mm group, a group of 20 mm cables has its first centre at (60 +
                    // 10) × 10 mm from the wall.
                    if (i == 0)
                    {
                        groupOffsetX = baseLength;
                        startPoint = new XYZ(pickPoint.X + diameter / 2, pickPoint.Y, pickPoint.Z);
                    }
                    else
                    {
                        startPoint = new XYZ(pickPoint.X + groupOffsetX + diameter / 2, pickPoint.Y, pickPoint.Z);
                        groupOffsetX = groupOffsetX + baseLength;
                    }

                    var needsCount = cGM.CableCount;
                    var circuitNumbers = cGM.CircuitNumbers;
                    // Counts cables down so each circle takes the circuit number at needsCount -
                    // 1; the last number goes in the bottom-left circle.
                    while (needsCount > 0)
                    {
                        for (int row = 0; row < cGM.RowCount; row++)
                        {
                            if (needsCount <= 0)
                                break;

                            // The bottom row is lifted one radius so circles rest on the floor.
                            // baseX keeps the group's left column for each later row.
                            if (row == 0)
                            {
                                baseX = startPoint.X;
                                startPoint = new XYZ(baseX, startPoint.Y + diameter / 2, pickPoint.Z);
                            }
                            else
                            {
                                startPoint = new XYZ(baseX, startPoint.Y + diameter, pickPoint.Z);
                            }

                            // A single-column group places one circle per row.
                            if (cGM.ColCount == 1)
                            {
                                listGroupDetailElements.AddRange(CreateArc(doc, startPoint, diameter,
                                    cGM.CountOfVeinsXCrossSection + "\n" + circuitNumbers[needsCount - 1]));
                                // The tuple holds the circuit number (null becomes empty), the
                                // mark with the cores-by-section text, and a key joining all three
                                // for grouping.
                                textNote.Add((circuitNumbers[needsCount - 1] ?? "",
                                    cGM.Mark + " " + cGM.CountOfVeinsXCrossSection,
                                    $"{circuitNumbers[needsCount - 1]}-{cGM.Mark}-{cGM.CountOfVeinsXCrossSection}"));
                                needsCount--;
                            }
                            else
                            {
                                // Each further column shifts one diameter to the right; the loop
                                // also stops when no cables remain.
                                for (int col = 0; col < cGM.ColCount & needsCount > 0; col++)
                                {
                                    if (col == 0)
                                        startPoint = new XYZ(startPoint.X, startPoint.Y, 0);
                                    else
                                        startPoint = new XYZ(startPoint.X + diameter, startPoint.Y, pickPoint.Z);

                                    listGroupDetailElements.AddRange(CreateArc(doc, startPoint, diameter,
                                        cGM.CountOfVeinsXCrossSection + "\n" + circuitNumbers[needsCount - 1]));
                                    textNote.Add((circuitNumbers[needsCount - 1] ?? "",
                                        cGM.Mark + " " + cGM.CountOfVeinsXCrossSection,
                                        $"{circuitNumbers[needsCount - 1]}-{cGM.Mark}-{cGM.CountOfVeinsXCrossSection}"));
                                    needsCount--;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Shows the message and rethrows, so SortCable's caller still gets the exception.
                MessageUtils.ShowErrorClose("Ошибка", ex.Message, null);
                throw;
            }

            var height = UnitUtils.ConvertToInternalUnits(Height, UnitTypeId.Millimeters);
            var width = UnitUtils.ConvertToInternalUnits(Width, UnitTypeId.Millimeters);
            height = height * scale;
            width = width * scale;

            // Left wall, floor and right wall only; the top of the tray is left open.
            Curve line1 = Line.CreateBound(pickPoint, new XYZ(pickPoint.X, pickPoint.Y + height, pickPoint.Z));
            Curve line2 = Line.CreateBound(pickPoint, new XYZ(pickPoint.X + width, pickPoint.Y, pickPoint.Z));
            Curve line3 = Line.CreateBound(new XYZ(pickPoint.X + width, pickPoint.Y, pickPoint.Z),
                new XYZ(pickPoint.X + width, pickPoint.Y + height, pickPoint.Z));

            DetailCurve d1 = doc.Create.NewDetailCurve(doc.ActiveView, line1);
            DetailCurve d2 = doc.Create.NewDetailCurve(doc.ActiveView, line2);
            DetailCurve d3 = doc.Create.NewDetailCurve(doc.ActiveView, line3);

            listGroupDetailElements.Add(d1.Id);
            listGroupDetailElements.Add(d2.Id);
            listGroupDetailElements.Add(d3.Id);

            XYZ pickPointCableTray = new XYZ();
            // A straight tray's route starts at the midpoint of its location line, a fitting's at
            // its location point. Both use the section's Z so the line stays in its plane.
            switch (ElementCableTray.Category.Id.IntegerValue)
            {
                case (int)BuiltInCategory.OST_CableTray:
                {
                    LocationCurve locationCurve = ElementCableTray.Location as LocationCurve;
                    Line elementCableTrayLine = locationCurve?.Curve as Line;
                    var p1 = elementCableTrayLine.GetEndPoint(0);
                    var p2 = elementCableTrayLine.GetEndPoint(1);
                    pickPointCableTray = new XYZ((p1.X + p2.X) / 2, (p1.Y + p2.Y) / 2, pickPoint.Z);
                    break;
                }
                case (int)BuiltInCategory.OST_CableTrayFitting:
                {
                    LocationPoint locationPoint = ElementCableTray.Location as LocationPoint;
                    pickPointCableTray = new XYZ((locationPoint.Point.X + locationPoint.Point.X) / 2,
                        (locationPoint.Point.Y + locationPoint.Point.Y) / 2, pickPoint.Z);
                    break;
                }
            }

            // The route line ends at the middle of the drawn floor.
            var pt1Section = pickPoint;
            var pt2Section = new XYZ(pickPoint.X + width, pickPoint.Y, pickPoint.Z);
            var pickPointSection =
                new XYZ((pt1Section.X + pt2Section.X) / 2, (pt1Section.Y + pt2Section.Y) / 2, pickPoint.Z);

            // Only a brand-new section gets a route line.
            if (group == null)
            {
                Curve lineRoute = Line.CreateBound(pickPointCableTray, pickPointSection);
                doc.Create.NewDetailCurve(doc.ActiveView, lineRoute);
            }

            var noteText = MainService.InsertTextNote(doc, pickPoint, info, 2.5);
            listGroupDetailElements.Add(noteText.Id);

            // Sorts by circuit number, then collapses entries with the same circuit, mark and
            // section into one line with a count.
            var questions = textNote.OrderBy(t => t.Item1, new NaturalStringComparer())
                .GroupBy(t => t.Item3).ToList();
            var text = questions.Aggregate(string.Empty,
                (current, t) => current
                                + $"{t.First().Item1}; {t.First().Item2} - {t.Count()} шт.\r\n");
            text += "*Раскладку в кабельном лотке уточнить по месту";
            // This 417 mm offset is not multiplied by the drawing scale.
            var recLen417 = UnitUtils.ConvertToInternalUnits(417, UnitTypeId.Millimeters);
            var pickPoint2 = new XYZ(pickPoint.X, pickPoint.Y - recLen417, pickPoint.Z);

            var noteInfoCablesText = MainService.InsertTextNote(doc, pickPoint2, text, 2.51);
            listGroupDetailElements.Add(noteInfoCablesText.Id);


            // The group's type name carries the tray Id that a later CreateSection call searches
            // for.
            var groupInsert = doc.Create.NewGroup(listGroupDetailElements);
            groupInsert.GroupType.Name = nameGroup;
        }

        /// <summary>
        /// Returns the circle's and the text note's ids so both join the section group.
        /// </summary>
        private static List<ElementId> CreateArc(Document doc, XYZ insertPoint, double diameter, string text)
        {
            List<ElementId> arcLine = new List<ElementId>();
            XYZ v1 = new XYZ(1.0, 0.0, 0.0);
            XYZ v2 = new XYZ(0.0, 1.0, 0.0);

            double radius = diameter / 2;
            // A radius below 0.5 mm, unscaled, is raised to it, so very small cables still get a
            // visible circle.
            var minRadius = UnitUtils.ConvertToInternalUnits(0.5, UnitTypeId.Millimeters);
            if (radius < minRadius)
            {
                radius = minRadius;
            }

            // Arc.Create takes angles in radians, so a sweep from 0 to 2π covers one full turn.
            Arc arc = Arc.Create(insertPoint, radius, 0.0,
                2 * Math.PI, v1, v2);
            arcLine.Add(doc.Create.NewDetailCurve(doc.ActiveView, arc).Id);

            var noteText = MainService.InsertTextNote(doc, insertPoint, text, 0.3);
            arcLine.Add(noteText.Id);
            return arcLine;
        }

        #endregion
    }
}
