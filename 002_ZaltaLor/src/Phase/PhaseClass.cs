/*
 * Hands phase balancing to an embedded IronPython script after recording a usage metric. The scope
 * receives doc and uidoc, family name lists from GlobalsClass, the model parameter names, and an
 * identifier string with settings field names, each under a fixed variable name. On failure, the
 * message joins the output of MethodsLibraryClass.RunInspector with the exception text.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using GLOBALS;
using IronPython.Hosting;
using Microsoft.Scripting.Hosting;
using MethodsLibrary;
using System;
using System.IO;
using System.Reflection;
using Exception = System.Exception;

namespace Phase
{
    /// <summary>
    /// Manual mode means Revit opens no transaction around the command, so any model edits must be
    /// wrapped in transactions by the script it runs.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class PhaseClass : IExternalCommand
    {
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            var uiapp = commandData.Application;
            var uidoc = uiapp?.ActiveUIDocument;
            var doc = uidoc?.Document;

            try
            {
                ZaltaLor.Library.MetricService.SendMetrics("Фазировка", "Phase", uiapp.Application.VersionNumber);
                var engine = Python.CreateEngine();
                var scope = engine.CreateScope();
                scope.SetVariable("doc", doc);
                scope.SetVariable("uidoc", uidoc);

                // The script can only see values under the variable names given here, so a rename
                // on either side must be matched on the other.
                scope.SetVariable("avt_family_names", GlobalsClass.Family_names_avt);
                scope.SetVariable("phase_table_family_names", GLOBALS.GlobalsClass.Family_names_phase_tables);
                scope.SetVariable("Param_3phase_CB", "3-фазный аппарат");
                scope.SetVariable("Param_Ip", "Ip");
                scope.SetVariable("Param_Kc", "Kc");
                scope.SetVariable("Param_Phase_of_Group", "Фаза группы");
                scope.SetVariable("Param_PhaseAcurrent", "Ток фазы А");
                scope.SetVariable("Param_PhaseBcurrent", "Ток фазы В");
                scope.SetVariable("Param_PhaseCcurrent", "Ток фазы С");
                scope.SetVariable("Guidstr", "c94ca2e5-771e-407d-9c09-f62feb4448b6");
                scope.SetVariable("FieldName_for_Privibex_settings", "Privibex_settings_list");
                scope.SetVariable("Round_value_for_Privibex_settings", "Round_value_ts");
                scope.SetVariable("Require_PHtables_select_for_Privibex_settings", "Require_PHtables_select_ts");
                scope.SetVariable("PhaseNaming_for_Privibex_settings", "Phase_Naming");
                string fileName = Assembly.GetExecutingAssembly().GetName().Name +
                                  ".Resources.Phase.py";
                Stream stream = Assembly.GetExecutingAssembly().
                    GetManifestResourceStream(fileName);
                if (stream != null)
                {
                    string source = new StreamReader(stream).ReadToEnd();
                    // Exceptions raised inside the script propagate out of Execute into the
                    // catches below.
                    engine.Execute(source, scope);
                }
                return Result.Succeeded;
            }
            catch (Autodesk.Revit.Exceptions.OperationCanceledException)
            {
                return Result.Cancelled;
            }
            catch (Exception e)
            {
                // RunInspector gets the same doc and uidoc, which are null if no document was
                // open.
                var errorMsg = MethodsLibrary.MethodsLibraryClass.RunInspector(doc, uidoc);
                message = errorMsg + "\n" + e.Message;
                return Result.Failed;
            }
        }
    }
}
