namespace BIMTools.ExtCommands.BTS_ImportDx.Abstractions
{
    using Autodesk.Revit.DB;

    /// <summary>
    /// One imported element record: placement, orientation and text property sets.
    /// </summary>
    public interface IPrototype
    {
        string Element { get; set; }
        string Prototype { get; set; }
        bool CoordinateDirection { get; set; }
        string CoordSys3D { get; set; }
        XYZ InsertionPoint { get; set; }
        double Rotation { get; set; }
        string PropertySet { get; set; }
        XYZ NormalizedVector { get; set; }
        /// <summary>
        /// The name begins with a Cyrillic С, so the Latin C spelling will not match.
        /// </summary>
        string СommonInformation { get; set; }
        string PropertySet1 { get; set; }
    }
}
