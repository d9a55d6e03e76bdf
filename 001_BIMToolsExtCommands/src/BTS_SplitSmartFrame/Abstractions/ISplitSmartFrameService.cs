/*
 * Internal contract that splits the given family instances, using parameter names taken from
 * settings, and returns a list of integers.
 */
namespace BIMTools.ExtCommands.BTS_SplitSmartFrame.Abstractions
{
    using Autodesk.Revit.DB;

    using System.Collections.Generic;

    using Miratia.Common;

    internal interface ISplitSmartFrameService
    {
        List<int> SplitSmartFrame(IEnumerable<FamilyInstance> familyInstances, FamilyParameterData familyParameterNamesInSettings);
    }
}
