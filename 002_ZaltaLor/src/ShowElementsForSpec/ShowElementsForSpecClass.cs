/*
 * Runs an embedded IronPython script against the active Revit document. Execute sends a usage
 * metric, then creates a new Python engine and scope. It puts the document objects and shared name
 * lists from GLOBALS.GlobalsClass into that scope, reads the script from the assembly's resources
 * and executes it. A Revit cancellation returns Cancelled; any other exception returns Failed,
 * with RunInspector's text placed ahead of the exception message.
 */
namespace ShowElementsForSpec
{
    using Autodesk.Revit.Attributes;
    using Autodesk.Revit.UI;
    using System;
    using System.IO;
    using System.Reflection;
    using System.Windows.Forms;
    /// <summary>
    /// Manual mode means Revit opens no transaction around the command, so any model change must
    /// happen inside a transaction the script opens itself.
    /// </summary>
    [Autodesk.Revit.Attributes.TransactionAttribute(Autodesk.Revit.Attributes.TransactionMode.Manual)]
    public class ShowElementsForSpecClass : Autodesk.Revit.UI.IExternalCommand
    {
        public Autodesk.Revit.UI.Result Execute(Autodesk.Revit.UI.ExternalCommandData commandData, ref string message, Autodesk.Revit.DB.ElementSet elements)
        {
            Autodesk.Revit.UI.UIApplication uiapp = commandData.Application;
            Autodesk.Revit.UI.UIDocument uidoc = uiapp?.ActiveUIDocument;
            Autodesk.Revit.DB.Document doc = uidoc?.Document;
            try
            {
                // The metric call is inside try, so if it throws, the command ends as Failed and
                // the script never runs.
                ZaltaLor.Library.MetricService.SendMetrics("Выделить в модели", "ShowElementsForSpec", uiapp.Application.VersionNumber);
                var engine = IronPython.Hosting.Python.CreateEngine();
                var scope = engine.CreateScope();
                // Every variable must be set before engine.Execute, because the script reads these
                // left-hand names as its globals.
                scope.SetVariable("doc", doc);
                scope.SetVariable("uidoc", uidoc);
                scope.SetVariable("using_avtomats", GLOBALS.GlobalsClass.Family_names_using_avtomats);
                scope.SetVariable("using_any_avtomats", GLOBALS.GlobalsClass.Family_names_using_any_avtomats);
                scope.SetVariable("using_control_boards_GA", GLOBALS.GlobalsClass.Family_names_Control_board);
                scope.SetVariable("using_NKU_GA", GLOBALS.GlobalsClass.Family_names_NKU);
                scope.SetVariable("Schedule_name", GLOBALS.GlobalsClass.Schedule_names_General_specification);
                scope.SetVariable("Schm_elements_prefix", GLOBALS.GlobalsClass.Family_names_Sheme_prefix);
                scope.SetVariable("fam_param_names", GLOBALS.GlobalsClass.Param_Schedule_params_names);
                scope.SetVariable("Schedule_Param_Column_names", GLOBALS.GlobalsClass.Schedule_Param_Column_names);
                var assembly = System.Reflection.Assembly.GetExecutingAssembly();
                // If the assembly is named ShowElementsForSpec, the key is
                // ShowElementsForSpec.Resources.ShowElementsForSpec.py; if no resource matches,
                // the stream is null, nothing runs and Succeeded is still returned.
                string scriptResourceName = assembly.GetName().Name + ".Resources.ShowElementsForSpec.py";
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
                string Text = MethodsLibrary.MethodsLibraryClass.RunInspector(doc, uidoc);
                message = Text + "\n" + ex.Message;
                return Autodesk.Revit.UI.Result.Failed;
            }
        }
    }
}
