/*
 * Lets the user choose, in a Revit task dialog, whether to create or delete a reference plane,
 * then opens the matching WPF window modelessly, with a view model built from the active document.
 * Each window kind is held in a static field. Running the command again while that window is open
 * brings it forward instead of creating a second one, and the window's Closed handler clears the
 * field. Errors other than cancellation go back to Revit through the message argument.
 */
using System;
using System.Windows;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using BIMTools.ExtCommands.BTS_CreateReferencePlane.View;
using BIMTools.ExtCommands.BTS_CreateReferencePlane.ViewModels;
using Miratia.Common;

namespace BIMTools.ExtCommands.BTS_CreateReferencePlane
{
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class Command : IExternalCommand
    {
        private const string Caption = "Создать/удалить опорную плоскость";
        /// <summary>
        /// Static, so the open window outlives a single command run; null means no create window is
        /// open.
        /// </summary>
        private static CreateReferencePlaneView _createReferencePlaneView;
        /// <summary>
        /// Same role as the create-window field, for the delete window.
        /// </summary>
        private static DeleteReferencePlaneView _deleteReferencePlaneView;
        public Result Execute(ExternalCommandData commandData,
            ref string message, ElementSet elements)
        {
            try
            {
                UIApplication uiApp = commandData.Application;
                UIDocument uiDoc = uiApp.ActiveUIDocument;
                Document doc = uiDoc.Document;
                MetricService.SendMetrics(Caption, "BTS_CreateReferencePlane", uiApp.Application.VersionNumber);
                
                var mainDialog = new TaskDialog(Caption)
                {
                    MainInstruction = "Создать или удалить рабочую плоскость?"
                };
                mainDialog.AddCommandLink(TaskDialogCommandLinkId.CommandLink1, "Создать");
                mainDialog.AddCommandLink(TaskDialogCommandLinkId.CommandLink2, "Удалить");
                // Show blocks until the user picks a link or dismisses the dialog.
                var result = mainDialog.Show();

                // A result other than the two links or Cancel falls through and still returns
                // Succeeded.
                switch (result)
                {
                    case TaskDialogResult.CommandLink1:
                        if (_createReferencePlaneView== null)
                        {
                            _createReferencePlaneView = new View.CreateReferencePlaneView();
                            // The owner is set before Show, using Revit's main window handle.
                            SetOwner(_createReferencePlaneView, commandData.Application);
                            var viewModel = new CreateReferencePlaneViewModel(doc, Caption);
                            _createReferencePlaneView.DataContext = viewModel;
                            // Clearing the field on close lets the next run build a fresh window
                            // rather than calling Activate on a closed one.
                            _createReferencePlaneView.Closed += (_, _) =>
                            {
                                _createReferencePlaneView = null;
                            };
                            // Show is modeless, so Execute returns while the window stays open.
                            _createReferencePlaneView?.Show();
                        }
                        else
                        {
                            // A window of this kind is already open, so it is brought forward
                            // instead of duplicated.
                            _createReferencePlaneView.Activate();
                        }

                        break;
                    case TaskDialogResult.CommandLink2:
                        if (_deleteReferencePlaneView== null)
                        {
                            _deleteReferencePlaneView = new View.DeleteReferencePlaneView();
                            SetOwner(_deleteReferencePlaneView, commandData.Application);
                            var viewModel2 = new DeleteReferencePlaneViewModel(doc, Caption);
                            _deleteReferencePlaneView.DataContext = viewModel2;
                            _deleteReferencePlaneView.Closed += (_, _) =>
                            {
                                _deleteReferencePlaneView = null;
                            };
                            _deleteReferencePlaneView?.Show();
                        }
                        else
                        {
                            _deleteReferencePlaneView.Activate();
                        }

                        break;
                    case TaskDialogResult.Cancel:
                        return Result.Cancelled;
                }
                
                
                return Result.Succeeded;
            }
            catch (Autodesk.Revit.Exceptions.OperationCanceledException)
            {
                return Result.Cancelled;
            }
            catch (Exception ex)
            {
                // The exception text goes back to Revit through message, with a Failed result.
                message = ex.Message;
                return Result.Failed;
            }
            
        }
        private static void SetOwner(Window window, UIApplication uiApplication)
        {
            // Passes Revit's main window handle to WindowHandleSearch, whose SetAsOwner then
            // receives the WPF window.
            var revitHandle = new WindowHandleSearch(GetRevitWindowHandle(uiApplication));
            revitHandle.SetAsOwner(window);
        }

        public static IntPtr GetRevitWindowHandle(UIApplication uiApplication)
        {
            return uiApplication.MainWindowHandle;
        }        
    }
}
