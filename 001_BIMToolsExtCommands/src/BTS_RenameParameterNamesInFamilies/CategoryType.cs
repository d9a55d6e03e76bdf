/*
 * Lists seven element kinds; three of them are parts of a schedule: its titles, its body and its
 * headings.
 */
namespace BIMTools.ExtCommands.BTS_RenameParameterNamesInFamilies
{
    public enum CategoryType
    {
        Dimensions,
        TextNotes,
        Families,
        TextElementType,
        ViewScheduleTitels,
        ViewScheduleBody,
        ViewScheduleHeadings
    }
}
