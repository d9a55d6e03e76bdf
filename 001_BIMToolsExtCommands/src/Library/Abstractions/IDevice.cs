/*
 * Describes a placed device: an insert point, a level id and an offset from that level, an integer
 * id, a comment, and an error status with its list of error codes.
 */
namespace BIMTools.ExtCommands.Library.Abstractions
{
    using Autodesk.Revit.DB;

    using System.Collections.Generic;

    using Miratia.Common;

    public interface IDevice
    {
        List<ErrorCode> Code { get; set; }
        string Comment { get; set; }
        XYZ InsertPoint { get; set; }
        ElementId LevelId { get; set; }
        double OffsetFromLevel { get; set; }
        ErrorStatus Status { get; set; }
        int Id { get; set; }
    }
}
