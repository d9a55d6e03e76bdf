using System;
using System.ComponentModel;
using System.IO;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Newtonsoft.Json.Linq;
using Xunit;

namespace ZaltaLor.Tests
{
    /// <summary>
    /// The scripts ZaltaLor.Resources.*.py are not in this source, so the commands run their own C#
    /// part: metrics, engine, scope, the logo and the script lookup, then the path their code takes
    /// when the script is absent.
    /// </summary>
    public class ZaltaLorCommandsTests
    {
        private static UIApplication Session()
        {
            UserScript.Reset();
            var doc = RevitHost.ModelFile.Read(JObject.Parse("{elements:[{id:1,class:'ViewPlan',name:'План 1'}]}"), ".");
            return new UIApplication(doc.Application) { ActiveUIDocument = new UIDocument(doc) };
        }

        private static Result Execute(Type command, UIApplication uiApp, out string message)
        {
            message = "";
            return ((IExternalCommand)Activator.CreateInstance(command)).Execute(new ExternalCommandData(uiApp), ref message, new ElementSet());
        }

        [Fact]
        public void OpenFamiliesFile_OpensTheFamiliesModelBesideTheDll()
        {
            var command = typeof(OpenFamiliesFile.OpenFamiliesFileClass);
            // The folder ZaltaLor.dll was loaded from (CodeBase), not the runner's shadow copy.
            var path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ZaltaLor_Families.rvt");
            var uiApp = Session();
            Assert.Equal(Result.Failed, Execute(command, uiApp, out var message));
            Assert.Contains("ZaltaLor_Families.rvt", message);

            File.WriteAllText(path, "{title:'ZaltaLor_Families',elements:[{id:5,class:'Family',name:'CYNENIA_Кабель'}]}");
            try
            {
                Assert.Equal(Result.Succeeded, Execute(command, uiApp, out _));
                Assert.Equal(path, uiApp.ActiveUIDocument.Document.PathName);
                Assert.Equal("CYNENIA_Кабель", uiApp.ActiveUIDocument.Document.GetElement(new ElementId(5)).Name);
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void Openinfo_ReportsWhyTheSiteDidNotOpen()
        {
            // Mono hands the address to no browser: Process.Start throws "file not found", which the
            // command returns as Failed with that text. Nothing reaches the network.
            Assert.Equal(Result.Failed, Execute(typeof(Openinfo.OpeninfoClass), Session(), out var message));
            Assert.Equal(new Win32Exception(2).Message, message);
        }

        [Theory]
        [InlineData(typeof(SyncScheme.SyncSchemeClass), "Синхронизация схемы с планами\t{\"CommandName\":\"SyncScheme\",\"PluginName\":\"ZaltaLor\"")]
        [InlineData(typeof(AvCounts.AvCountsClass), "Расчёт схем\t{\"CommandName\":\"AvCounts\",\"PluginName\":\"ZaltaLor\"")]
        public void ScriptCommand_WithoutItsScript_SendsItsMetricsEventAndSucceeds(Type command, string metricsEvent)
        {
            var log = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "MiratiaMetrics", "events.log");
            var before = File.Exists(log) ? File.ReadAllText(log).Length : 0;
            Assert.Equal(Result.Succeeded, Execute(command, Session(), out var message));
            Assert.Equal("", message);
            Assert.Contains(metricsEvent, File.ReadAllText(log).Substring(before));
        }

        /// <summary>
        /// A command that reads a value back from its script fails on the missing name, and its
        /// error path asks MethodsLibraryClass.RunInspector for the report; the inspector's script is
        /// missing too, so its own read of exitstr throws out of Execute. UpdateFamilies ends here
        /// before its file choice, which needs grey_marker == 2 and Button_SaveParamsValues_pushed == 1
        /// from UpdateFamilies.py.
        /// </summary>
        [Theory]
        [InlineData(typeof(UpdateFamilies.UpdateFamiliesClass))]
        [InlineData(typeof(ManufacturerSelect.ManufacturerSelectClass))]
        public void ScriptCommand_ReadingFromItsMissingScript_EndsInTheInspectorsMissingExitstr(Type command)
        {
            var e = Assert.Throws<MissingMemberException>(() => Execute(command, Session(), out _));
            Assert.Contains("exitstr", e.Message);
        }
    }
}
