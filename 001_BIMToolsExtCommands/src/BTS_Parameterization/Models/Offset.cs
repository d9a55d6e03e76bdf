/*
 * Computes three heights of an element in Revit internal units: its absolute Z from its location,
 * its height above its level, and its height above the finished floor of the space it is in. All
 * the work happens in the constructor, which picks the level source from whichever level parameter
 * the element carries. Elements with neither a start-offset nor a schedule-level parameter keep
 * zero for all three properties.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using System;

namespace BIMTools.ExtCommands.BTS_Parameterization.Models;

/// <summary>
/// Класс для получения значения смещения элемента
/// </summary>
public class Offset
{
    /// <summary>
    /// Смещение на отметке уровня
    /// </summary>
    public double HeightFromLevel { get; set; }
    /// <summary>
    /// Смещение на отметке по глобальному нулю
    /// </summary>
    public double HeightFromZero { get; set; }
    /// <summary>
    /// Смещение на отметке чистого пола
    /// </summary>
    public double HeightFromCleanFloor { get; set; }

    /// <summary>
    /// Конструктор класса
    /// </summary>
    /// <param name="doc">Документ Ревит</param>
    /// <param name="element">Элемент, смещение которого мы хотим получить</param>
    public Offset(Document doc, Element element)
    {
        var heightFromZero = new double();
        // A point location gives its Z and a curve gives its start point's Z; any other location
        // leaves 0.
        switch (element.Location)
        {
            case LocationPoint lp:
                heightFromZero = lp.Point.Z;
                break;
            case LocationCurve lc:
                heightFromZero = lc.Curve.GetEndPoint(0).Z;
                break;
        }

        if (element.get_Parameter(BuiltInParameter.RBS_START_OFFSET_PARAM) != null || element.get_Parameter(BuiltInParameter.SCHEDULE_LEVEL_PARAM) != null)
        {
            var heightFromCleanFloor = 0.0;
            double heightFromLevel;
            // This branch runs when the family level parameter has non-empty display text.
            // Example: Z 10.0, level elevation 3.0 and space level offset 0.5 give 7.0 from the
            // level and 6.5 from the clean floor.
            if (element.get_Parameter(BuiltInParameter.FAMILY_LEVEL_PARAM) != null && (element.get_Parameter(BuiltInParameter.FAMILY_LEVEL_PARAM).AsValueString() != null && !string.IsNullOrEmpty(element.get_Parameter(BuiltInParameter.FAMILY_LEVEL_PARAM).AsValueString())))
            {
                var levelElementId = element.get_Parameter(BuiltInParameter.FAMILY_LEVEL_PARAM).AsElementId();
                var level = doc.GetElement(levelElementId) as Level;
                var levelHeight = level.get_Parameter(BuiltInParameter.LEVEL_ELEV).AsDouble();
                if (element is FamilyInstance fi && fi.Space != null)
                {
                    var levelOffsetFromFinishFloor = fi.Space.get_Parameter(BuiltInParameter.ROOM_LEVEL_OFFSET_PARAM).AsDouble();
                    heightFromCleanFloor = heightFromZero - levelHeight - levelOffsetFromFinishFloor;
                }

                heightFromLevel = heightFromZero - levelHeight;
            }
            else if (element.get_Parameter(BuiltInParameter.SCHEDULE_LEVEL_PARAM) != null)
            {
                // Elements with only a schedule level are measured from that level, and their
                // clean-floor height stays 0.
                var levelElementId = element.get_Parameter(BuiltInParameter.SCHEDULE_LEVEL_PARAM).AsElementId();
                var level = doc.GetElement(levelElementId) as Level;
                var levelHeight = level.get_Parameter(BuiltInParameter.LEVEL_ELEV).AsDouble();
                heightFromLevel = heightFromZero - levelHeight;
            }
            else
            {
                // Without a usable level parameter, the instance elevation parameter serves as the
                // offset, and the clean-floor height is that elevation minus the space's level
                // offset.
                if (element is FamilyInstance { Space: not null } fi)
                {
                    var levelOffsetFromFinishFloor = fi.Space.get_Parameter(BuiltInParameter.ROOM_LEVEL_OFFSET_PARAM).AsDouble();
                    heightFromCleanFloor = element.get_Parameter(BuiltInParameter.INSTANCE_ELEVATION_PARAM).AsDouble() - levelOffsetFromFinishFloor;
                }

                if (element is FamilyInstance { Host: not null } hostedInstance)
                {
                    var hostBaseOffset = 0.0;
                    var instanceElevation = 0.0;
                    try
                    {
                        // A host without a base-offset parameter, or one whose read throws
                        // InvalidOperationException, contributes 0.
                        hostBaseOffset = hostedInstance.Host.get_Parameter(BuiltInParameter.WALL_BASE_OFFSET)?.AsDouble() ?? 0;
                    }
                    catch (System.InvalidOperationException)
                    {
                        hostBaseOffset = 0;
                    }
                    instanceElevation = element.get_Parameter(BuiltInParameter.INSTANCE_ELEVATION_PARAM).AsDouble();
                    if (element.LookupParameter("ADSK_Размер_Толщина стенки") != null)
                    {
                        var wallThickness = element.LookupParameter("ADSK_Размер_Толщина стенки")?.AsDouble() ?? 0;
                        // Example: host base offset 1.0, instance elevation 2.0 and a wall
                        // thickness of 0.1 give 2.9.
                        heightFromLevel = hostBaseOffset + instanceElevation - wallThickness;  
                    }
                    else
                    {
                        heightFromLevel = hostBaseOffset + instanceElevation;
                    }
                }
                else
                {
                    // Unhosted instances take the elevation parameter unchanged.
                    heightFromLevel = element.get_Parameter(BuiltInParameter.INSTANCE_ELEVATION_PARAM).AsDouble();
                }
            }

            HeightFromLevel = heightFromLevel;
            HeightFromZero = heightFromZero;
            HeightFromCleanFloor = heightFromCleanFloor;
        }
    }
}
