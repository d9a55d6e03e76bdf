/*
 * Copies a volume designation from drawing floor plans to the elements they show. Only printable
 * floor plans qualify, and only when their designation parameter is non-empty and their view-group
 * parameter contains "Оформ". For each such plan, visible elements from
 * MainConstants.AllCategories that carry the same parameter receive the plan's value. An element
 * shown in several such plans ends up with the value of the plan processed last. Writes share one
 * transaction, and failures are collected by element id.
 */
using System;
using System.Linq;
using Autodesk.Revit.DB;
using Miratia.Common;

namespace BIMTools.ExtCommands.BTS_Parameterization.Models;

internal class MarkSet : IParameterizationCommand
{
    private readonly Document _doc;
    private readonly FamilyParameterData _familyParameterNames;

    public string Name { get; set; }
    
    public MarkSet(Document doc, FamilyParameterData familyParameterNames)
    {
        _doc = doc;
        _familyParameterNames = familyParameterNames;
        Name = "Марка комплекта";
    }
    
    public ParameterizationError Execute()
    {
        var parametrizationError = new ParameterizationError { CommandName = Name, Ids = [] };

        using (var transaction = new Transaction(_doc, Name))
        {
            transaction.Start();

            // Views and elements are both matched by this exact parameter name.
            var parameterName = "CYNENIA_Обозначение тома (Комплекта)";
            var groupView = "CYNENIA_Группа вида";

            // Views that are not ViewPlan become null after the cast and are dropped by the
            // pattern check.
            var planViews = new FilteredElementCollector(_doc)
                .OfCategory(BuiltInCategory.OST_Views)
                .WhereElementIsNotElementType()
                .Select(e => e as ViewPlan)
                .Where(v => v is { ViewType: ViewType.FloorPlan, CanBePrinted: true }
                         && !string.IsNullOrEmpty(v.LookupParameter(parameterName)?.AsString())
                         && v.LookupParameter(groupView)?.AsString()?.Contains("Оформ") == true)
                .ToList();

            foreach (var planView in planViews)
            {
                // Collecting with the view id limits the elements to those visible in that plan.
                var elements = new FilteredElementCollector(_doc, planView.Id)
                    .WherePasses(new ElementMulticategoryFilter(MainConstants.AllCategories))
                    .WhereElementIsNotElementType()
                    .ToElements()
                    .Where(e => e.LookupParameter(parameterName) is not null)
                    .ToList();

                foreach (var element in elements)
                {
                    try
                    {
                        // A failing write is recorded below, and the loop goes on with the next
                        // element.
                        element.LookupParameter(parameterName)?.Set(planView.LookupParameter(parameterName).AsString());
                    }
                    catch (Exception)
                    {
                        parametrizationError.Ids.Add(element.Id.IntegerValue);
                    }
                }
            }
            
            transaction.Commit();
        }

        return parametrizationError;
    }
}
