/*
 * Runs the embedded Spectolayouts IronPython script. Its scope holds the active document and four
 * values from GLOBALS.GlobalsClass: the general specification schedule name, the family names
 * list, the column names and the schedule view name prefix. Unlike the other commands here, it
 * sends no usage metric and passes no icon. A Revit cancellation returns Cancelled, and any other
 * exception returns Failed with only the exception text.
 */
namespace Spectolayouts
{
    using System;
    using System.IO;
    using System.Reflection;
    using System.Windows.Forms;
    using Autodesk.Revit.Attributes;
    using Autodesk.Revit.UI;

    [Autodesk.Revit.Attributes.TransactionAttribute(Autodesk.Revit.Attributes.TransactionMode.Manual)]
    public class SpectolayoutsClass : Autodesk.Revit.UI.IExternalCommand
    {
        public Autodesk.Revit.UI.Result Execute(Autodesk.Revit.UI.ExternalCommandData commandData, ref string message, Autodesk.Revit.DB.ElementSet elements)
        {
            Autodesk.Revit.UI.UIApplication uiapp = commandData.Application;
            Autodesk.Revit.UI.UIDocument uidoc = uiapp?.ActiveUIDocument;
            Autodesk.Revit.DB.Document doc = uidoc?.Document;
            try
            {
                var engine = IronPython.Hosting.Python.CreateEngine();
                var scope = engine.CreateScope();
                scope.SetVariable("doc", doc);
                scope.SetVariable("uidoc", uidoc);
                scope.SetVariable("Schedule_name", GLOBALS.GlobalsClass.Schedule_names_General_specification);
                scope.SetVariable("using_specs", GLOBALS.GlobalsClass.Family_names_using_specs);
                scope.SetVariable("Column_names", GLOBALS.GlobalsClass.Schedule_Param_Column_names);
                // The GLOBALS member Schedule_names_views_prefix reaches the script under the name
                // spec_view_name, so the script-side name differs from the member name.
                scope.SetVariable("spec_view_name", GLOBALS.GlobalsClass.Schedule_names_views_prefix);
                var assembly = System.Reflection.Assembly.GetExecutingAssembly();
                // For an assembly named Spectolayouts, the key is
                // Spectolayouts.Resources.Spectolayouts.py.
                string scriptResourceName = assembly.GetName().Name + ".Resources.Spectolayouts.py";
                var stream = assembly.GetManifestResourceStream(scriptResourceName);
                // If no resource matches, the script is skipped and Succeeded is still returned.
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
                message = ex.Message;
                return Autodesk.Revit.UI.Result.Failed;
            }
        }
    }
}
