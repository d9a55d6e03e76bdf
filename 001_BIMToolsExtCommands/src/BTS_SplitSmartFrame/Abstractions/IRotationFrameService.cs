/*
 * Internal contract that rotates a family instance according to the data held in a
 * SubComponentData entry.
 */
namespace BIMTools.ExtCommands.BTS_SplitSmartFrame.Abstractions
{
    using Autodesk.Revit.DB;
    using BIMTools.ExtCommands.BTS_SplitSmartFrame.Models;

    internal interface IRotationFrameService
    {
        void Rotation(FamilyInstance familyInstance, SubComponentData subComponente);
    }
}
