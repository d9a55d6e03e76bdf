/*
 * Runs as a Revit external command that finds every mirrored family instance in the active
 * document and lists them in a modeless window. Execute runs only when the active view is a floor
 * plan, ceiling plan, section or 3D view. It collects the instances and passes them, with the
 * caption and the UIApplication, to MirroredViewModel, which becomes the window's DataContext. The
 * window is kept in a field, so running the command again on the same object brings that window
 * forward instead of opening a second one.
 */
using System;
using System.Linq;
using System.Windows;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.UI;
using Miratia.Common;
using BIMTools.ExtCommands.BTS_Mirrored.ViewModels;

namespace BIMTools.ExtCommands.BTS_Mirrored
{
    /// <summary>
    /// With manual transaction mode, Revit opens no transaction for Execute, so any model change
    /// must start its own.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class Command : IExternalCommand
    {
        private const string Caption = "Найти отзеркаленные элементы";
        private Window _mirroredView;

        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            try
            {
                var uiApp = commandData.Application;
                var uiDoc = uiApp.ActiveUIDocument;
                var doc = uiDoc.Document;
                var selection = uiDoc.Selection;

                MetricService.SendMetrics(Caption, nameof(BTS_Mirrored), uiApp.Application.VersionNumber);
                
                if (doc.ActiveView.ViewType != ViewType.FloorPlan &&
                    doc.ActiveView.ViewType != ViewType.CeilingPlan &&
                    doc.ActiveView.ViewType != ViewType.Section &&
                    doc.ActiveView.ViewType != ViewType.ThreeD)
                {
                    MessageUtils.ShowWarningClose(Caption, "Выполнение прервано!",
                        "Активный вид не позволяет сделать выбор, перейдите на план этажа, план потолка, разрез или 3D вид.");

                    return Result.Cancelled;
                }

                // The collector scans the whole document, not only the active view, so instances
                // outside the view are listed too.
                var mirroredInstances= new FilteredElementCollector(doc)
                    .WhereElementIsNotElementType()
                    .OfType<FamilyInstance>()
                    .Where(fi => fi.Mirrored)
                    .ToList();
                
                if (_mirroredView == null)
                {
                    _mirroredView = new MirroredView();
                    SetOwner(_mirroredView, commandData.Application);

                    var mirroredViewModel = new MirroredViewModel(Caption, mirroredInstances, uiApp);
                    _mirroredView.DataContext = mirroredViewModel;
                    // Clearing the field on close lets the next run build a fresh window instead
                    // of activating a closed one.
                    _mirroredView.Closed += (_, _) => { _mirroredView = null; };
                    _mirroredView?.Show();
                }
                else
                {
                    _mirroredView.Activate();
                }

                return Result.Succeeded;
            }
            catch (Autodesk.Revit.Exceptions.OperationCanceledException)
            {
                // A cancelled Revit operation is reported as a user cancel, not as a failure.
                return Result.Cancelled;
            }
            catch (Exception e)
            {
                // Any other exception is passed back to Revit through message, and the command is
                // marked as failed.
                message = e.Message;
                return Result.Failed;
            }
        }

        /// <summary>
        /// Passes Revit's main window handle to WindowHandleSearch, which makes Revit's main window
        /// the owner of the WPF window.
        /// </summary>
        private static void SetOwner(Window window, UIApplication uiApplication)
        {
            var windowHandleSearch = new WindowHandleSearch(GetRevitWindowHandle(uiApplication));
            windowHandleSearch.SetAsOwner(window);
        }

        public static IntPtr GetRevitWindowHandle(UIApplication uiApplication) => uiApplication.MainWindowHandle;
    }
}
