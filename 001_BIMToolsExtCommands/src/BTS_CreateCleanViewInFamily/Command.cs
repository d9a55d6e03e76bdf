/*
 * Entry command that creates a clean view in the family editor. It sends a usage metric, refuses
 * to run outside a family document, and otherwise hands all work to
 * MainService.CreateCleanViewInFamily.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System;
using Miratia.Common;
using Autodesk.Revit.Exceptions;
using Document = Autodesk.Revit.DB.Document;

namespace BIMTools.ExtCommands.BTS_CreateCleanViewInFamily
{
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class Command : IExternalCommand
    {
        private const string Caption = "Создать чистый вид в семействе";

        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            try
            {
                var uiApplication = commandData.Application;
                var uiDocument = uiApplication.ActiveUIDocument;
                var doc = uiDocument.Document;

                // The metric is sent before the document check, so a run that is later refused is
                // still recorded, along with the Revit version number.
                MetricService.SendMetrics(Caption, "BTS_CreateCleanViewInFamily", uiApplication.Application.VersionNumber);

                // In a project document the command shows a warning and returns Succeeded rather
                // than Cancelled, so no error message goes back to Revit.
                if (!doc.IsFamilyDocument)
                {
                    MessageUtils.ShowWarningClose(Caption, "Выполнение прервано!",
                        "Необходимо перейти в редактор семейств.");
                    return Result.Succeeded;
                }

                MainService.CreateCleanViewInFamily(Caption, uiDocument, doc);

                return Result.Succeeded;
            }
            catch (Autodesk.Revit.Exceptions.OperationCanceledException)
            {
                return Result.Cancelled;
            }
            catch (Exception ex)
            {
                message = ex.Message;
                return Result.Failed;
            }
        }
    }
}
