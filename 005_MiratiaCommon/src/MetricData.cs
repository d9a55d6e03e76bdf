/*
 * Records a command name with plugin, Revit and Miratia version strings, each null until set.
 */
namespace Miratia.Common
{
    public class MetricData
    {
        public string CommandName { get;set;}
        public string PluginName { get;set;}
        public string RevitVersion { get;set;}
        public string MiratiaVersion { get;set;}
    }
}
