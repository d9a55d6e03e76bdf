/*
 * Links one or more chosen RVT files into the active document and publishes the host's shared
 * coordinates to each new link. Inside one transaction, LoadFile creates a link type and an
 * instance per file. Each instance then gets its coordinates published to the first project
 * location of its linked document. After the commit, every loaded link type saves its positions
 * back to its file through my_shared_coord, and a dialog reports how many links were processed. If
 * no file produced a link, the command ends cancelled before anything is committed.
 */
#region Namespaces

using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;

#endregion

namespace ZENVOBEX.ExtCommands.ZENVOBEX_LoadFile;

[Regeneration(RegenerationOption.Manual)]
[Transaction(TransactionMode.Manual)]
public class Command : IExternalCommand
{
    public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
    {
        UIDocument uiDocument = commandData.Application.ActiveUIDocument;
        Document document = uiDocument.Document;
        Selection selection = uiDocument.Selection;
        Autodesk.Revit.DB.View activeView = document.ActiveView;
        ElementId elementId = activeView.Id;
        
        ExternalCommandData l_comData = commandData;
        #region Transaction
        List<Element> elements_all = new List<Element>();
        // The transaction covers link creation and coordinate publishing; elements_all lives
        // outside it so the count survives for the final message.
        using (Transaction t = new Transaction(document))
        {
            t.Start("Присвоить координаты");
            List<RevitLinkInstance> links = LoadFile(commandData);
            List<Element> all_type_elements = new List<Element>();

            // Leaving here disposes the started transaction uncommitted, so nothing is kept.
            if (links.Count == 0) return Result.Cancelled;

            foreach (RevitLinkInstance rli in links)
            {
                // Link types are collected up front because SavePositions is called on them only
                // after the commit.
                all_type_elements.Add(document.GetElement(rli.GetTypeId()) as RevitLinkType);
            }
            foreach (Element element in links)
            {
                    
                // The link instance is added to the current selection before its coordinates are
                // published.
                ICollection<ElementId> ids = selection.GetElementIds();
                ids.Add(element.Id);
                selection.SetElementIds(ids);
                // LinkElementId pairs the host-side link instance id with the project location id
                // found inside the linked document.
                LinkElementId elementToCopy = new LinkElementId(element.Id, FindProjectLocation((element as RevitLinkInstance).GetLinkDocument()));
                document.PublishCoordinates(elementToCopy);
                elements_all.Add(element);
                ids.Clear();
            }
            // Link positions are saved with no transaction open, after the published coordinates
            // are committed.
            t.Commit();

            foreach (RevitLinkType type in all_type_elements)
            {
                // Only link types whose model is loaded have their positions saved.
                if (RevitLinkType.IsLoaded(document, type.Id))
                {

                    my_shared_coord sharedCoordinatesCallback = new my_shared_coord();
                    type.SavePositions(sharedCoordinatesCallback);
                }
            }
        }
        #endregion
        // The singular wording is used for exactly one link and the plural one otherwise.
        if (elements_all.Count == 1) { TaskDialog.Show("info", $"Координаты присвоены {elements_all.Count} заданию"); }
        else TaskDialog.Show("info", $"Координаты присвоены {elements_all.Count} заданиям");
        return Result.Succeeded;
    }
    /// <summary>
    /// Метод вставки и загрузки моделей
    /// </summary>
    /// <param name="commandData"> Объект с данными приложения Revit </param>
    /// <returns> Возвращает список вставленных моделей </returns>
    public List<RevitLinkInstance> LoadFile(ExternalCommandData commandData)
    {
        // Получение текущего документа
        UIDocument uiDocument = commandData.Application.ActiveUIDocument;
        Document document = uiDocument.Document;
        // Создание элемента формы для выбора моделей
        OpenFileDialog openFileDialog = new OpenFileDialog();
        // Настройки элемента формы
        openFileDialog.InitialDirectory = "C:\\";
        // Only .rvt files are offered, and several can be chosen at once.
        openFileDialog.Filter = "RVT|*.rvt";
        openFileDialog.Multiselect = true;
        openFileDialog.RestoreDirectory = true;
        // Запуск элемента формы
        openFileDialog.ShowDialog();
        // Создание списка моделей RevitLinkInstance (Вставленная модель в текущий документ)
        List<RevitLinkInstance> list_rl= new List<RevitLinkInstance>();
        // Цикл вставки выбранных моделей в текущий документ
        foreach (string str in openFileDialog.FileNames)
        {
            // Each file is linked on its own, so a failure on one shows the message and the loop
            // moves on. A cancelled dialog yields no file names and so an empty list.
            try
            {
                // Вставка модели 
                FileInfo fileInfo = new FileInfo(str);
                ModelPath convertedPath = ModelPathUtils.ConvertUserVisiblePathToModelPath(fileInfo.FullName.ToString());
                // False makes the stored link path absolute rather than relative.
                RevitLinkOptions revitLinkOptions=new RevitLinkOptions(false);
                LinkLoadResult linkLoadResult =RevitLinkType.Create(document, convertedPath, revitLinkOptions);
                // The instance is created from the id of the link type just made.
                RevitLinkInstance revitLinkInstance=RevitLinkInstance.Create(document, linkLoadResult.ElementId);
                // Добавление модели в список
                list_rl.Add(revitLinkInstance);
            }
            catch
            {
                TaskDialog.Show("Error", "Загружаемое задание уже присутствует в модели, повторите попытку без него");
            }
        };
        // Возвращаем список вставленных моделей
        return list_rl;
    }

    /// <summary>
    /// Returns the id of the first ProjectLocation in the given document, or InvalidElementId if it
    /// has none.
    /// </summary>
    private static ElementId FindProjectLocation(
        Document document)
    {
        FilteredElementCollector elements = new FilteredElementCollector(document);
        return elements.OfClass(typeof(ProjectLocation))
            .FirstElementId();
    }

    public class my_shared_coord : ISaveSharedCoordinatesCallback
    {
        /// <summary>
        /// Answers Revit's question for each modified link by always choosing to save the link.
        /// </summary>
        public SaveModifiedLinksOptions GetSaveModifiedLinksOption(RevitLinkType link)
        {
            SaveModifiedLinksOptions saveModifiedLinksOptions = SaveModifiedLinksOptions.SaveLinks;
            return saveModifiedLinksOptions;
        }

    }
    private class SynchLockCallback : ICentralLockedCallback
    {
        /// <summary>
        /// False tells Revit not to wait when the central model lock is held.
        /// </summary>
        public bool ShouldWaitForLockAvailability()
        {
            return false;
        }
    }
}
