/*
 * Copies the name of each element's model group into the element's group-name parameter named in
 * FamilyParameterData. One transaction collects non-type, non-view-specific elements that carry
 * that parameter. Each element's GroupId is resolved through the document, and the group's Name is
 * written. Elements whose group cannot be resolved are skipped silently, while exceptions are
 * reported by element id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Miratia.Common;

namespace BIMTools.ExtCommands.BTS_Parameterization.Models;

public class GroupName : IParameterizationCommand
{
    private readonly Document _doc;

    private readonly FamilyParameterData _familyParameterNames;

    public GroupName(Document doc, FamilyParameterData familyParameterNames)
    {
        _doc = doc;
        _familyParameterNames = familyParameterNames;
        Name = "Имя группы";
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

            var elements = new FilteredElementCollector(_doc)
                .WhereElementIsNotElementType()
                .ToElements()
                .Where(e => e.Category != null && e.get_BoundingBox != null
                                               && !e.ViewSpecific
                                               && e.Category.Id.IntegerValue != -2008139
                                               && e.Category.Id.IntegerValue != -2008141
                                               && e.GroupId != null
                                               && e.LookupParameter(_familyParameterNames.GroupName) != null)
                .ToList();
            foreach (var element in elements)
            {
                if (element == null) continue;
                try
                {
                    // For an element outside any group, GroupId is InvalidElementId and GetElement
                    // returns null, so such elements are skipped here without an error entry.
                    var groupName = _doc.GetElement(element.GroupId)?.Name;
                    if (groupName == null || element.LookupParameter(_familyParameterNames.GroupName) == null)
                        continue;
                    
                    var name = _doc.GetElement(element.GroupId).Name;
                    element.LookupParameter(_familyParameterNames.GroupName).Set(name);
                }
                catch (Exception)
                {
                    // Ids collected here go back to the caller, while the transaction still
                    // commits the names written for other elements.
                    error.Ids.Add(element.Id.IntegerValue);
                }
            }
            
            transaction.Commit();
        }

        return error;
    }
}
