/*
 * Holds the command caption, plus a GUID, a schema name and one field name that together identify
 * a settings schema.
 */
namespace BIMTools.ExtCommands.BTS_ChangeParametersInFamilies
{
    public static class Constants
    {
        public const string Caption = "Пакетная замена параметров в семействах";
        public const string Guid = "636b3df5-2a21-4d9f-a452-e56c24fcca76";
        public const string SchemaName = "CyneniaSettings_ChangeParametersInFamilies";
        public const string FieldName = "JSON";
    }
}
