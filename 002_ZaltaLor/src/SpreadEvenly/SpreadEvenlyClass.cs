/*
 * Runs the embedded SpreadEvenly IronPython script for the active Revit document after logging a
 * usage metric. The scope holds only doc, uidoc and an icon from the assembly's resources; no
 * GLOBALS lists or parameter names are passed. A Revit cancellation returns Cancelled, and other
 * exceptions return Failed with the exception message alone.
 */
namespace SpreadEvenly
{
    using System;
    using System.Drawing;
    using System.IO;
    using System.Reflection;
    using System.Windows.Forms;
    using Autodesk.Revit.Attributes;
    using Autodesk.Revit.UI;

    [Autodesk.Revit.Attributes.TransactionAttribute(Autodesk.Revit.Attributes.TransactionMode.Manual)]
    public class SpreadEvenlyClass : Autodesk.Revit.UI.IExternalCommand
    {
        /// <summary>
        /// Execute returns Succeeded once the script finishes, and also when the script resource is
        /// absent, because the missing-stream case has no else branch.
        /// </summary>
        public Autodesk.Revit.UI.Result Execute(Autodesk.Revit.UI.ExternalCommandData commandData, ref string message, Autodesk.Revit.DB.ElementSet elements)
        {
            Autodesk.Revit.UI.UIApplication uiapp = commandData.Application;
            Autodesk.Revit.UI.UIDocument uidoc = uiapp?.ActiveUIDocument;
            Autodesk.Revit.DB.Document doc = uidoc?.Document;
            try
            {
                ZaltaLor.Library.MetricService.SendMetrics("Расставить светильники", "SpreadEvenly", uiapp.Application.VersionNumber);
                var engine = IronPython.Hosting.Python.CreateEngine();
                var scope = engine.CreateScope();
                scope.SetVariable("doc", doc);
                scope.SetVariable("uidoc", uidoc);
                System.Reflection.Assembly myAssembly = System.Reflection.Assembly.GetExecutingAssembly();
                // The icon name is built from the assembly name in the same way as the script's.
                // This load sits inside try, so any failure here ends the command through the
                // general catch as Failed.
                System.IO.Stream myStream = myAssembly.GetManifestResourceStream(System.Reflection.Assembly.GetExecutingAssembly().GetName().Name + ".Resources.PrivibexLogo.ico");
                System.Drawing.Icon icon = new System.Drawing.Icon(myStream);
                scope.SetVariable("iconmy", icon);
                var assembly = System.Reflection.Assembly.GetExecutingAssembly();
                string scriptResourceName = assembly.GetName().Name + ".Resources.SpreadEvenly.py";
                var stream = assembly.GetManifestResourceStream(scriptResourceName);
                if (stream != null)
                {
                    string script = new System.IO.StreamReader(stream).ReadToEnd();
                    // The script runs with only the three variables set above as its globals.
                    engine.Execute(script, scope);
                }
                return Autodesk.Revit.UI.Result.Succeeded;
            }
            catch (Autodesk.Revit.Exceptions.OperationCanceledException)
            {
                return Autodesk.Revit.UI.Result.Cancelled;
            }
            catch (Exception ex)
            {
                message = ex.Message;
                return Autodesk.Revit.UI.Result.Failed;
            }
        }
    }
}
