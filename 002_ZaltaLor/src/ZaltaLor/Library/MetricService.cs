/*
 * Reports one usage event per command run to Yandex Metrica, but only when
 * appsettings.Miratia.json exists beside the assembly. The library is activated on the first
 * report, and a static flag stops later reports in the same process from activating it again.
 */
using Newtonsoft.Json;
using Yandex.Metrica;
using System;
using System.Reflection;
using System.IO;
using GLOBALS;

namespace ZaltaLor.Library
{
    public static class MetricService
    {
        private const string FolderName = "MiratiaMetrics";
        private const string ApiKey = "YOUR_YANDEX_METRICA_API_KEY";
        private static bool _isActivated;
        /// <summary>
        /// This is the base folder for the library's data; Activate appends MiratiaMetrics to it.
        /// </summary>
        private static readonly string _tempPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);

        /// <summary>
        /// Sends nothing when appsettings.Miratia.json is missing beside the assembly, so removing
        /// that file turns reporting off.
        /// </summary>
        public static void SendMetrics(string eventName, string commandName, string revitVersion)
        {
            try
            {
                var assemblyLocation = Assembly.GetExecutingAssembly().Location;
                var assemblyDirectory = Path.GetDirectoryName(assemblyLocation);
                var settingsFile = Path.Combine(assemblyDirectory, "appsettings.Miratia.json");
                if (File.Exists(settingsFile))
                {
                    var json = File.ReadAllText(settingsFile);
                    // A file holding just null deserializes to null, so reading
                    // settings.PluginVersion throws; like every failure here, that is swallowed by
                    // the empty catch.
                    var settings = JsonConvert.DeserializeObject<AssemblySettings>(json);
                    var metricData = new MetricData()
                    {
                        CommandName = commandName,
                        PluginName = Assembly.GetExecutingAssembly().GetName().Name,
                        MiratiaVersion = settings.PluginVersion,
                        RevitVersion = revitVersion
                    };
                    Activate();
                    // The event name is sent as given, and the MetricData object is sent as one
                    // JSON string.
                    YandexMetrica.ReportEvent(eventName, JsonConvert.SerializeObject(metricData));
                }
            }
            catch (Exception)
            {

            }
        }

        private static void Activate()
        {
            if (_isActivated)
                return;
            YandexMetricaFolder.SetCurrent(Path.Combine(_tempPath, FolderName));
            YandexMetrica.Activate(ApiKey);
            // The flag is set only after activation returns, so a failed activation is tried again
            // on the next report.
            _isActivated = true;
        }
    }
}
