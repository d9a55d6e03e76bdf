/*
 * Maps display names of parameter groups to Revit GroupTypeId values. The keys fill each row's
 * group list, and SelectFamilies looks them up in reverse from a family parameter's group.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace BIMTools.ExtCommands.BTS_ChangeParametersInFamilies;

public static class ParameterGroupModel
{
    public static readonly Dictionary<string, ForgeTypeId> ParameterGroupMap = new()
    {
        { "General", GroupTypeId.General },
        { "Constraints", GroupTypeId.Constraints },
        { "IdentityData", GroupTypeId.IdentityData },
        { "Geometry", GroupTypeId.Geometry },
        { "Materials", GroupTypeId.Materials },
        { "Structural", GroupTypeId.Structural },
        { "Phasing", GroupTypeId.Phasing },
        { "EnergyAnalysis", GroupTypeId.EnergyAnalysis },
        { "Text", GroupTypeId.Text },
        { "Data", GroupTypeId.Data }
    };

    /// <summary>
    /// Example: Text returns GroupTypeId.Text. A name not in the map throws ArgumentException,
    /// which the caller records as a failed replacement.
    /// </summary>
    public static ForgeTypeId GetForgeTypeId(string selectedParameterGroup)
    {
        if (ParameterGroupMap.TryGetValue(selectedParameterGroup, out var forgeTypeId))
        {
            return forgeTypeId;
        }
        else
        {
            throw new ArgumentException($"Группа параметров '{selectedParameterGroup}' не найдена.");
        }
    }
}
