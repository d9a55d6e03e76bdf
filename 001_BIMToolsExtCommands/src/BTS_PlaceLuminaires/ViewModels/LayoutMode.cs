/*
 * Picks whether a layout is set by a number of items or by the spacing between them.
 */
namespace BIMTools.ExtCommands.BTS_PlaceLuminaires.ViewModels
{
    public enum LayoutMode
    {
        ByQuantity,
        ByDistance
    }
}
