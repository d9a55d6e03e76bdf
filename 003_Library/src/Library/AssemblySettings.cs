/*
 * Holds a plugin's name and version as two independently settable strings.
 */
namespace Library
{
    public class AssemblySettings
    {
        public string PluginName { get; set; }
        public string PluginVersion { get; set; }
    }
}
