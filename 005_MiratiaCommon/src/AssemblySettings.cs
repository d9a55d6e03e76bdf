/*
 * Holds a plugin's name and version as two settable strings.
 */
namespace Miratia.Common
{
    public class AssemblySettings
    {
        public string PluginName { get; set; }
        public string PluginVersion { get; set; }
    }
}
