namespace ZaltaLor.Library
{
    /// <summary>
    /// Holds the values read from appsettings.Miratia.json beside the add-in assembly; only
    /// PluginVersion is read by MetricService.
    /// </summary>
    public class AssemblySettings
    {
        public string PluginName { get; set; }
        public string PluginVersion { get; set; }
    }

}
