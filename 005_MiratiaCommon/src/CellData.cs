/*
 * Describes one table cell: its text, width and horizontal font alignment.
 */
using Autodesk.Revit.DB;

namespace Miratia.Common
{
    public class CellData
    {
        public HorizontalAlignmentStyle FontHorizontalAlignment { get; set; }
        public string Value { get; set; }
        public double Width { get; set; }
    }
}
