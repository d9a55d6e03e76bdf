/*
 * Runs an embedded IronPython script that replaces text in parameters, after recording a usage
 * metric. The active document, its UI document and an icon from an embedded resource go into a
 * fresh script scope as doc, uidoc and iconmy, and the script reads them from there. Errors raised
 * by the script come back as exceptions that end in Failed with their message.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using IronPython.Hosting;
using Microsoft.Scripting.Hosting;
using System;
using System.IO;
using System.Reflection;
using Exception = System.Exception;

namespace Paramtextreplace
{
    [Transaction(TransactionMode.Manual)]
    public class ParamtextreplaceClass : IExternalCommand
    {
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            var uiapp = commandData.Application;
            // With no open document, uidoc and doc stay null and reach the script as None.
            var uidoc = uiapp?.ActiveUIDocument;
            var doc = uidoc?.Document;

            try
            {
                ZaltaLor.Library.MetricService.SendMetrics("Замена текста в параметрах", "Paramtextreplace", uiapp.Application.VersionNumber);

                var engine = Python.CreateEngine();
                var scope = engine.CreateScope();
                scope.SetVariable("doc", doc);
                scope.SetVariable("uidoc", uidoc);
                var myAssembly = Assembly.GetExecutingAssembly();
                var myStream = myAssembly.GetManifestResourceStream(myAssembly.GetName().Name +
                                                                      ".Resources.PrivibexLogo.ico");
                // Unlike the script stream below, this stream is not null-checked before being
                // wrapped in an Icon.
                var iconmy = new System.Drawing.Icon(myStream);
                scope.SetVariable("iconmy", iconmy);

                string fileName = myAssembly.GetName().Name +
                                  ".Resources.Paramtextreplace.py";
                Stream stream = Assembly.GetExecutingAssembly().
                    GetManifestResourceStream(fileName);
                // When the script resource is not found, nothing runs and the command still
                // reports Succeeded.
                if (stream != null)
                {
                    string source = new StreamReader(stream).ReadToEnd();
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
                message = e.Message;
                return Result.Failed;
            }
        }
    }
}
