/*
 * Reports a usage event to Yandex AppMetrica. The plugin version comes from
 * appsettings.Miratia.json beside the executing assembly. The command, plugin name and versions
 * are sent as a JSON payload. The SDK is activated on the first report that reaches that step,
 * with its working folder under the local application data directory. Every failure, including a
 * missing or malformed settings file, is swallowed, so callers never see an exception and nothing
 * is sent.
 */
using Newtonsoft.Json;
using System;
using System.IO;
using System.Reflection;
using Yandex.Metrica;

namespace Miratia.Common
{
    public static class MetricService
    {
        private const string _folderName = "MiratiaMetrics";
        private const string _apiKey = "YOUR_APPMETRICA_API_KEY";
        private static readonly string _tempPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
        private static bool _isActivated; 

        public static void SendMetrics(string eventName, string commandName, string revitVersion)
        {
            try
            {
                var assemblyLocation = Assembly.GetExecutingAssembly().Location.ToString();
                var dir = Path.GetDirectoryName(assemblyLocation);
                var appSetFile = Path.Combine(dir, "appsettings.Miratia.json");
                // A missing settings file ends the call quietly, before the SDK is activated.
                if (!File.Exists(appSetFile))
                    return;
                var json = File.ReadAllText(appSetFile);
                AssemblySettings settings = JsonConvert.DeserializeObject<AssemblySettings>(json);
                var metricData = new MetricData { CommandName = commandName, PluginName = Assembly.GetExecutingAssembly().GetName().Name, MiratiaVersion = settings.PluginVersion, RevitVersion = revitVersion };
                Activate();
                YandexMetrica.ReportEvent(eventName, JsonConvert.SerializeObject(metricData));
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// The flag is set only after Activate returns, so an activation that throws is attempted
        /// again on the next report.
        /// </summary>
        private static void Activate()
        {
            if (_isActivated)
                return;
            // The metrics folder is set before activation so the SDK stores its data there.
            YandexMetricaFolder.SetCurrent(Path.Combine(_tempPath, _folderName));
            YandexMetrica.Activate(_apiKey);
            _isActivated = true;
        }
    }
}
