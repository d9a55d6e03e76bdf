/*
 * Carries one usage event's fields, which MetricService fills and serializes as JSON.
 */
namespace ZaltaLor.Library
{
    public class MetricData
    {
        public string CommandName { get; set; }
        public string PluginName { get; set; }
        public string RevitVersion { get; set; }
        public string MiratiaVersion { get; set; }
    }
}
