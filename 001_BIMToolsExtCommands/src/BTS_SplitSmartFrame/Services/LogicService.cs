/*
 * Runs the smart-frame split command inside a single Revit transaction. It checks the active view,
 * reads parameter names from the project information element's extensible storage, and asks the
 * user to process either the whole model or picked instances. It then passes the chosen family
 * instances and the parameter data to the split service and shows any returned error messages. The
 * transaction is committed only on the paths that reach the end of the using block.
 */
using Autodesk.Revit.Exceptions;
using BIMTools.ExtCommands.BTS_SplitSmartFrame.Abstractions;
using BIMTools.ExtCommands.BTS_SplitSmartFrame.Models;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using OperationCanceledException = Autodesk.Revit.Exceptions.OperationCanceledException;
using Autodesk.Revit.UI.Selection;
using Miratia.Common;

namespace BIMTools.ExtCommands.BTS_SplitSmartFrame.Services;

internal class LogicService : ILogicService
{
    private readonly Document _doc;
    private readonly Selection _sel;
    private readonly IValidatorService _validatorService;
    private readonly ISplitSmartFrameService _splitSmartFrameService;
    /// <summary>
    /// Set in Start from one of the two dialog choices and read immediately by the split call, so
    /// it does not carry state between runs in any meaningful way.
    /// </summary>
    private IEnumerable<FamilyInstance> _pickedObjs;
    private readonly PluginSettings _pluginSettings;

    public LogicService(Document document, Selection selection, IValidatorService validatorService,
        ISplitSmartFrameService splitSmartFrameService, PluginSettings pluginSettings)
    {
        _doc = document;
        _sel = selection;
        _validatorService = validatorService;
        _splitSmartFrameService = splitSmartFrameService;
        _pluginSettings = pluginSettings;
    }

    public void Start()
    {
        try
        {
            // Leaving this block without Commit, through the cancel return or an exception such as
            // a cancelled pick, disposes the transaction uncommitted, so Revit rolls back any
            // changes made inside it.
            using (Transaction t = new Transaction(_doc))
            {
                t.Start(_pluginSettings.PluginName);
                if (_validatorService.CheckActiveView())
                {
                    // Parameter names come from the project information element. First() assumes
                    // the collector returns at least one such element.
                    var projectInformation = new FilteredElementCollector(_doc)
                        .OfCategory(BuiltInCategory.OST_ProjectInformation)
                        .ToElements()
                        .First();
                    FamilyParameterData paramData = MainService.GetParameterNamesFromExtensibleStorage(projectInformation);
                    TaskDialog actionDialog = new TaskDialog(_pluginSettings.PluginName)
                    {
                        CommonButtons = TaskDialogCommonButtons.Cancel
                    };
                    actionDialog.AddCommandLink(
                        TaskDialogCommandLinkId.CommandLink1,
                        "Обработать всю модель",
                        "Семейства Смарт-рамки будут разделены на составляющие компоненты и преобразованы в группы во всей модели");
                    actionDialog.AddCommandLink(
                        TaskDialogCommandLinkId.CommandLink2,
                        "Выбрать Смарт-рамки",
                        "Выберите семейства Смарт-рамки которые будут разделены на составляющие компоненты и преобразованы в группы");
                    // Closing the dialog or pressing Cancel gives a result other than the two
                    // command links, so the default branch exits before any split happens.
                    TaskDialogResult tResult = actionDialog.Show();
                    switch (tResult)
                    {
                        case TaskDialogResult.CommandLink1:
                            // Whole-model mode selects by a substring of the family name among
                            // electrical fixtures, not by the TargetFamilies setting used in pick
                            // mode.
                            _pickedObjs = new FilteredElementCollector(_doc)
                                .OfCategory(BuiltInCategory.OST_ElectricalFixtures)
                                .OfType<FamilyInstance>()
                                .Where(i => i.Symbol.FamilyName.Contains("_Смарт-рамка_"))
                                .ToList();
                            break;
                        case TaskDialogResult.CommandLink2:
                            FamilySelectionByNameFilter typeSelFilter = 
                                new FamilySelectionByNameFilter(_pluginSettings.TargetFamilies);
                            // If the user cancels picking, Revit throws
                            // OperationCanceledException. The catch below rethrows it unchanged.
                            // The Select/OfType chain is deferred, so GetElement runs only when
                            // the split service enumerates the sequence.
                            _pickedObjs = _sel.PickObjects(
                                    ObjectType.Element,
                                    typeSelFilter,
                                    "Выберите Смарт-рамку")
                                .Select(_doc.GetElement)
                                .OfType<FamilyInstance>();
                            break;
                        default:
                            return;
                    }
                    var errMessage = _splitSmartFrameService.SplitSmartFrame(_pickedObjs, paramData);
                    // Nothing is shown on success. The dialog appears only when the service
                    // reports at least one error, with all messages joined by "; ".
                    if (errMessage.Count > 0)
                    {
                        MessageUtils.ShowWarningClose(
                            _pluginSettings.PluginName, 
                            "Выполнение завершено!",
                            $"Ошибок: {errMessage.Count}\n" +
                                       $"{string.Join("; ", errMessage)}");
                    }
                }
                else
                {
                    MessageUtils.ShowWarningClose(
                        _pluginSettings.PluginName,
                        "Выполнение прервано!",
                        $"Активный вид не позволяет сделать выбор, " +
                        $"перейдите на план этажа, план потолка или 3D вид.");
                }
                // Reached after the view-check warning as well, so the transaction is committed
                // even when nothing was changed.
                t.Commit();
            }
        }
        catch (OperationCanceledException)
        {
            throw;
        }        
    }
}
