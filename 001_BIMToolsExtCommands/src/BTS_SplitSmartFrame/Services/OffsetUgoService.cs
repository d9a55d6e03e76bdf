/*
 * Writes the symbol offset X/Y, scale and angle onto a family instance. It looks up each parameter
 * by a name taken from the plugin settings and sets it with the overload that matches the value's
 * runtime type. Parameters missing on the instance are skipped.
 */
using Autodesk.Revit.DB;
using BIMTools.ExtCommands.BTS_SplitSmartFrame.Models;
using System.Collections.Generic;
using BIMTools.ExtCommands.BTS_SplitSmartFrame.Abstractions;

namespace BIMTools.ExtCommands.BTS_SplitSmartFrame.Services;

internal class OffsetUgoService : IOffsetUgoService
{
    private readonly PluginSettings _pluginSettings;

    public OffsetUgoService(PluginSettings pluginSettings)
    {
        _pluginSettings = pluginSettings;
    }

    /// <summary>
    /// Задает параметры УГО.
    /// </summary>
    public void SetOffsetUgo(
        FamilyInstance fi,
        double x,
        double y,
        int scale,
        double angle)
    {
        // The indexer initializer overwrites rather than throws, so if two setting names are
        // equal, the later value wins and that parameter is written only once.
        var parameters = new Dictionary<string, object>
        {
            [_pluginSettings.UgoOffsetX] = x,
            [_pluginSettings.UgoOffsetY] = y,
            [_pluginSettings.UgoScale] = scale,
            [_pluginSettings.UgoAngle] = angle
        };

        foreach (var param in parameters)
        {
            // The bool result is ignored, so a missing parameter is silently skipped.
            SetParameterValue(fi, param.Key, param.Value);
        }
    }

    private bool SetParameterValue(FamilyInstance fi, string paramName, object paramValue)
    {
        Parameter p = fi.LookupParameter(paramName);
        if (p is null) return false;

        // Values of any other type fall through without being written, yet the method still
        // returns true. In this class, scale always takes the int overload and the others take the
        // double overload.
        switch (paramValue)
        {
            case string textStr:
                p.Set(textStr);
                break;
            case double doubVal:
                p.Set(doubVal);
                break;
            case int intVal:
                p.Set(intVal);
                break;
            case ElementId idVal:
                p.Set(idVal);
                break;
        }

        return true;
    }
}
