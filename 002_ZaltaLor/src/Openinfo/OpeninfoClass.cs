/*
 * Records a usage metric, then opens a fixed web address through Process.Start. A cancel returns
 * Cancelled, and other exceptions return Failed with the exception text.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System;
using System.Diagnostics;
using Exception = System.Exception;

namespace Openinfo
{
    [Transaction(TransactionMode.Manual)]
    public class OpeninfoClass : IExternalCommand
    {
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            var uiapp = commandData.Application;

            try
            {
                // The metric call runs first, so if it throws, the page is never opened.
                ZaltaLor.Library.MetricService.SendMetrics("Информация", "Openinfo", uiapp.Application.VersionNumber);
                var site = "https://www.product-site.example/revit-addin";
                Process.Start(site);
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
