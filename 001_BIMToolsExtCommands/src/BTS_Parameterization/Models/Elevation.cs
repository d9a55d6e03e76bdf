/*
 * Writes the Offset values HeightFromLevel, HeightFromZero and HeightFromCleanFloor onto model
 * elements, each into a parameter whose name comes from FamilyParameterData. One transaction
 * collects non-type, non-view-specific elements that have a level parameter and at least one of
 * the three targets. It then computes an Offset per element and sets whichever targets exist.
 * Exceptions are collected per element id, and the transaction is still committed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Miratia.Common;

namespace BIMTools.ExtCommands.BTS_Parameterization.Models;

public class Elevation : IParameterizationCommand
{
    private readonly Document _doc;

    private readonly FamilyParameterData _familyParameterNames;

    public Elevation(Document doc, FamilyParameterData familyParameterNames)
    {
        _doc = doc;
        _familyParameterNames = familyParameterNames;
        Name = "Высотная отметка";
    }

    public string Name { get; set; }

    public ParameterizationError Execute()
    {
        var error = new ParameterizationError
        {
            CommandName = Name,
            Ids = new List<int>()
        };

        using (var transaction = new Transaction(_doc, Name))
        {
            transaction.Start();
            // Two category ids are excluded by number; FAMILY_LEVEL_PARAM is the level of family
            // instances and RBS_START_LEVEL_PARAM the start level of MEP curve elements, so an
            // element needs one of the two to qualify.
            var elements = new FilteredElementCollector(_doc)
                .WhereElementIsNotElementType()
                .ToElements()
                .Where(e => e.Category != null
                            && e.get_BoundingBox != null
                            && !e.ViewSpecific
                            && e.Category.Id.IntegerValue != -2008139
                            && e.Category.Id.IntegerValue != -2008141
                            && (e.get_Parameter(BuiltInParameter.FAMILY_LEVEL_PARAM) != null ||
                                e.get_Parameter(BuiltInParameter.RBS_START_LEVEL_PARAM) != null)
                            && (e.LookupParameter(_familyParameterNames.RelativeElevation) != null
                                || e.LookupParameter(_familyParameterNames.Elevation) != null
                                || e.LookupParameter(_familyParameterNames.CleanFloorElevation) != null)
                )
                .ToList();
            foreach (var element in elements)
            {
                if (element == null)
                    continue;
                try
                {
                    // Offset is built once per element and shared by all three writes; if its
                    // construction throws, none of the targets is set for that element.
                    var offset = new Offset(_doc, element);
                    if (element.LookupParameter(_familyParameterNames.RelativeElevation) != null)
                    {
                        // The data type is read from the first parameter found under that name. A
                        // Currency-typed parameter stores the number without length-unit
                        // conversion, so the value is multiplied by
                        // MainConstants.MillimeterMultiplier first; any other type gets Offset's
                        // value unchanged.
                        if (element.GetParameters(_familyParameterNames.RelativeElevation).First().Definition
                                .GetDataType() == SpecTypeId.Currency)
                            element.LookupParameter(_familyParameterNames.RelativeElevation)
                                ?.Set(offset.HeightFromLevel * MainConstants.MillimeterMultiplier);
                        else
                            element.LookupParameter(_familyParameterNames.RelativeElevation)
                                ?.Set(offset.HeightFromLevel);
                    }

                    if (element.LookupParameter(_familyParameterNames.Elevation) != null)
                    {
                        if (element.GetParameters(_familyParameterNames.Elevation).First().Definition
                                .GetDataType() == SpecTypeId.Currency)
                            element.LookupParameter(_familyParameterNames.Elevation)
                                ?.Set(offset.HeightFromZero * MainConstants.MillimeterMultiplier);
                        else
                            element.LookupParameter(_familyParameterNames.Elevation)
                                ?.Set(offset.HeightFromZero);
                    }

                    // The clean-floor value is written only for family instances that report a
                    // Space; other elements keep whatever that parameter already held.
                    if (element is FamilyInstance { Space: not null } &&
                        element.LookupParameter(_familyParameterNames.CleanFloorElevation) != null)
                    {
                        if (element.GetParameters(_familyParameterNames.CleanFloorElevation).First()
                                .Definition.GetDataType() == SpecTypeId.Currency)
                            element.LookupParameter(_familyParameterNames.CleanFloorElevation)
                                ?.Set(offset.HeightFromCleanFloor * MainConstants.MillimeterMultiplier);
                        else
                            element.LookupParameter(_familyParameterNames.CleanFloorElevation).Set(offset
                                .HeightFromCleanFloor);
                    }
                }
                catch (Exception)
                {
                    // Values set on the element before the exception remain in place; only its id
                    // is recorded.
                    error.Ids.Add(element.Id.IntegerValue);
                }
            }

            // Commits the writes for every element that did not throw, even when some ids were
            // recorded.
            transaction.Commit();
        }

        return error;
    }
}
