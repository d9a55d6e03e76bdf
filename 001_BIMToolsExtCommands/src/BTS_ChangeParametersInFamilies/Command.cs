/*
 * Opens a single modeless parameter-manager window for the active Revit document. Settings are
 * first loaded from JSON kept in extensible storage on the project-information element. If that
 * storage is absent, Mode defaults to 1. If the JSON cannot be deserialized, the user chooses
 * between defaults and cancelling. The window instance is held in a static field, so a repeated
 * run activates the existing window rather than opening a second one.
 */
using System;
using System.Linq;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System.Windows;

using Newtonsoft.Json;
using Miratia.Common;

namespace BIMTools.ExtCommands.BTS_ChangeParametersInFamilies
{
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class Command : IExternalCommand
    {
        /// <summary>
        /// Shared across every run of the command, and null while no window is open; it is reset by
        /// the window's Closed handler.
        /// </summary>
        private static ChangeParametersInFamiliesView _changeParametersInFamiliesView;
        private const string Title = "Диспетчер параметров";

        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            try
            {
                var uiApplication = commandData.Application;
                var uiDocument = uiApplication.ActiveUIDocument;
                var application = uiApplication.Application;
                var doc = uiDocument.Document;

                // First() throws if the document has no project-information element; the outer
                // catch then returns Failed with the exception text.
                var projectInformation = new FilteredElementCollector(doc).OfCategory(BuiltInCategory.OST_ProjectInformation).ToElements().First();

                CyneniaSettings cyneniaSettings = new CyneniaSettings();

                // The same schema GUID is used for the existence check and the read, so both
                // target one storage entry. When it is missing, the new settings object keeps Mode
                // = 1.
                if (!MainService.CheckExtensibleStorage(projectInformation, "636b3df5-2a21-4d9f-a452-e56c24fcca76"))
                {
                    cyneniaSettings.Mode = 1;
                }
                else
                {
                    // The stored settings are read as a string from the field named "JSON" and
                    // then deserialized into CyneniaSettings.
                    string settingsCynenia = MainService.ReadExtensibleStorage(projectInformation, "636b3df5-2a21-4d9f-a452-e56c24fcca76", "JSON");
                    try
                    {
                        cyneniaSettings = JsonConvert.DeserializeObject<CyneniaSettings>(settingsCynenia);
                    }
                    catch (Exception ex)
                    {
                        // Only a deserialization exception reaches this dialog. Yes keeps the
                        // freshly constructed settings with Mode = 1; No or any other dialog
                        // result cancels the command before a window is created.
                        message = ex.Message;
                        var dialog = new TaskDialog("Пакетная замена параметров в семействах");
                        dialog.MainIcon = TaskDialogIcon.TaskDialogIconWarning;
                        dialog.MainInstruction = "Не удалось получить настройки из модели!";
                        dialog.MainContent = $"Установить значения по умолчанию?";

                        dialog.CommonButtons = TaskDialogCommonButtons.Yes | TaskDialogCommonButtons.No;
                        var result = dialog.Show();

                        switch (result)
                        {
                            case TaskDialogResult.Yes:
                                cyneniaSettings.Mode = 1;
                                break;
                            case TaskDialogResult.No:
                                {
                                    return Result.Cancelled;
                                }
                            default:
                                {
                                    return Result.Cancelled;
                                }
                        }
                    }
                }

                // Show is modeless, so Execute returns Succeeded while the window stays open. The
                // view model receives the UI document, title, project information and settings
                // once, at window creation.
                if (_changeParametersInFamiliesView == null)
                {
                    _changeParametersInFamiliesView = new ChangeParametersInFamiliesView();
                    SetOwner(_changeParametersInFamiliesView, commandData.Application);
                    ChangeParametersInFamiliesViewModel familyViewModel = new ChangeParametersInFamiliesViewModel(uiDocument, Title, projectInformation, cyneniaSettings);
                    _changeParametersInFamiliesView.DataContext = familyViewModel;
                    // Clearing the static field on close lets the next run build a new window and
                    // view model instead of activating a closed one.
                    _changeParametersInFamiliesView.Closed += (_, _) => { _changeParametersInFamiliesView = null; };
                    _changeParametersInFamiliesView?.Show();
                }
                else
                {
                    _changeParametersInFamiliesView.Activate();
                }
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

        /// <summary>
        /// Makes the Revit main window the owner of the WPF window, using the handle returned by
        /// GetRevitWindowHandle.
        /// </summary>
        private static void SetOwner(Window window, UIApplication uiApplication)
        {
            var result = new WindowHandleSearch(Command.GetRevitWindowHandle(uiApplication));
            result.SetAsOwner(window);
        }

        /// <summary>
        /// Получения хендла окна приложения Revit
        /// </summary>
        /// <param name="uiApplication"></param>
        /// <returns>IntPtr</returns>
        public static IntPtr GetRevitWindowHandle(UIApplication uiApplication)
        {
            return uiApplication.MainWindowHandle;
        }
    }

    public class CyneniaSettings
    {
        public int Mode { get; set; }
    }
}
