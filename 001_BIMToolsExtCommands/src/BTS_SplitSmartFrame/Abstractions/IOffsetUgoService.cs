/*
 * Contract that offsets a family instance by x and y, given a scale and an angle.
 */
namespace BIMTools.ExtCommands.BTS_SplitSmartFrame.Abstractions
{
    using Autodesk.Revit.DB;

    public interface IOffsetUgoService
    {
        void SetOffsetUgo(FamilyInstance fi, double x, double y, int scale, double angle);
    }
}
