/*
 * Starts the embedded SimilarParams IronPython script for the active Revit document. Before
 * running it, Execute sends a usage metric and places the document, the UI document and an icon
 * loaded from the assembly's resources into the script's scope. A Revit cancellation returns
 * Cancelled; any other exception returns Failed with only the exception text.
 */
namespace SimilarParams
{
    using System;
    using System.Drawing;
    using System.IO;
    using System.Reflection;
    using System.Windows.Forms;
    using Autodesk.Revit.Attributes;
    using Autodesk.Revit.UI;

    [Autodesk.Revit.Attributes.TransactionAttribute(Autodesk.Revit.Attributes.TransactionMode.Manual)]
    public class SimilarParamsClass : Autodesk.Revit.UI.IExternalCommand
    {
        public Autodesk.Revit.UI.Result Execute(Autodesk.Revit.UI.ExternalCommandData commandData, ref string message, Autodesk.Revit.DB.ElementSet elements)
        {
            Autodesk.Revit.UI.UIApplication uiapp = commandData.Application;
            Autodesk.Revit.UI.UIDocument uidoc = uiapp?.ActiveUIDocument;
            Autodesk.Revit.DB.Document doc = uidoc?.Document;
            try
            {
                ZaltaLor.Library.MetricService.SendMetrics("Одинаковые параметры", "SimilarParams", uiapp.Application.VersionNumber);
                var engine = IronPython.Hosting.Python.CreateEngine();
                var scope = engine.CreateScope();
                scope.SetVariable("doc", doc);
                scope.SetVariable("uidoc", uidoc);
                System.Reflection.Assembly myAssembly = System.Reflection.Assembly.GetExecutingAssembly();
                // The icon comes from an embedded .ico resource and reaches the script as iconmy.
                // This load runs inside try and before the script lookup, so any failure here ends
                // the command as Failed with no script run.
                System.IO.Stream myStream = myAssembly.GetManifestResourceStream(System.Reflection.Assembly.GetExecutingAssembly().GetName().Name + ".Resources.PrivibexLogo.ico");
                System.Drawing.Icon icon = new System.Drawing.Icon(myStream);
                scope.SetVariable("iconmy", icon);
                var assembly = System.Reflection.Assembly.GetExecutingAssembly();
                string scriptResourceName = assembly.GetName().Name + ".Resources.SimilarParams.py";
                var stream = assembly.GetManifestResourceStream(scriptResourceName);
                if (stream != null)
                {
                    string script = new System.IO.StreamReader(stream).ReadToEnd();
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
                // No inspector report is added here. The returned message holds just the exception
                // text, which Revit shows because the result is Failed.
                message = ex.Message;
                return Autodesk.Revit.UI.Result.Failed;
            }
        }
    }
}
