/*
 * Backs a WPF window that renames or replaces user-defined parameters across many Revit family
 * files in one pass. The constructor reads the session's shared parameter file into
 * _sharedParametersFromFop. SelectFamilies then opens each chosen family once and builds one grid
 * row per distinct non-built-in parameter name, offering shared-parameter names whose data-type
 * label matches. ReplaceParametersInFamiliesRevitTask rejects duplicate choices, then inside
 * RevitTask reopens every family, applies the rows through ChangeParametersInFamily and saves.
 * SelectFamilies must run first, since it fills _pathsFamilies. Mode 1 writes copies to a new
 * timestamped subfolder, mode 2 saves in place, and the mode is stored back into the project.
 */
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using RevitTask;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows;
using Miratia.Common;
using System.Collections.Generic;
using Application = Autodesk.Revit.ApplicationServices.Application;
using Parameter = Autodesk.Revit.DB.Parameter;
using TaskDialog = Autodesk.Revit.UI.TaskDialog;
using System.Windows.Forms;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB.Structure;
using Newtonsoft.Json;


namespace BIMTools.ExtCommands.BTS_ChangeParametersInFamilies;

public class ChangeParametersInFamiliesViewModel : ViewModelBase
{
    /// <summary>
    /// Sentinel offered as the first choice for shared-parameter rows. A row still holding it is
    /// skipped when replacing and ignored by the duplicate check. NewFamilyParameter compares
    /// against the same literal.
    /// </summary>
    private const string ZeroIndexName = "<Не менять>";
    /// <summary>
    /// Revit application used to open family files and to read or switch the session's shared
    /// parameter file.
    /// </summary>
    public Autodesk.Revit.ApplicationServices.Application _app;
    private readonly RevitTask.RevitTask _revitTask;
    private int _countFamilies;
    /// <summary>
    /// Exactly one mode flag is set in the constructor from saved settings. Mode 1 picks individual
    /// files and saves copies into a subfolder; mode 2 takes a whole folder recursively and saves
    /// in place.
    /// </summary>
    private bool _isCheckedMode1;
    private bool _isCheckedMode2;
    private bool _isFamilyListEmpty;
    private bool _isParameterListEmpty;
    private string _pathFop;
    /// <summary>
    /// Family paths from the last selection. ReplaceParametersInFamilies iterates them, so
    /// SelectFamilies must have filled them first.
    /// </summary>
    private List<string> _pathsFamilies;
    /// <summary>
    /// Project information element that receives the saved mode in SetSettings.
    /// </summary>
    private readonly Element _projectInformation;
    private UIDocument _uiDoc;
    private string _title;
    /// <summary>
    /// Names of opened family files; SelectFamilies appends to it.
    /// </summary>
    private ObservableCollection<string> _familyNames = [];
    private string _pathFamilies = "Семейства не выбраны!";

    private List<NewFamilyParameter> _sharedParametersFromFamilies = [];
    /// <summary>
    /// Shared parameters read by ReadFop. SelectFamilies removes every name already present in an
    /// opened family, so the list shrinks during a selection and is refilled only by ReadFop.
    /// </summary>
    private List<ParameterData> _sharedParametersFromFop = [];
    /// <summary>
    /// Grid rows, one per distinct parameter name, replaced as a whole after a successful
    /// selection.
    /// </summary>
    private ObservableCollection<NewFamilyParameter> _sortedSharedParametersFromFamilies = [];

    #region Прогрессбар

    private int _progressValue;
    private bool _isProgressVisible;
    private string _statusMessage;
    private bool _isProcessing;
    private bool _isProgressVis = false;

    #endregion

    #region Конструктор

    /// <summary>
    /// Reads the shared parameter file first, prompting for one if the session has none. It then
    /// restores the mode from saved settings; any Mode other than 1 selects mode 2.
    /// </summary>
    public ChangeParametersInFamiliesViewModel(UIDocument uiDoc, string title, Element projectInformation, CyneniaSettings cyneniaSettings)
    {
        _uiDoc = uiDoc;
        _projectInformation = projectInformation;
        _app = (uiDoc.Application).Application;
        _title = title;
        _revitTask = new RevitTask.RevitTask();

        OpenFOP();
        
        IsFamilyListEmpty = true;

        if (cyneniaSettings.Mode == 1)
        {
            IsCheckedMode1 = true;
            IsCheckedMode2 = false;
        }
        else
        {
            IsCheckedMode1 = false;
            IsCheckedMode2 = true;
        }
    }

    #endregion

    #region Прогрессбар

    public bool IsProcessing
    {
        get => _isProcessing;
        set
        {
            _isProcessing = value;
            RaisePropertyChanged("IsProcessing");
        }
    }

    public int ProgressValue
    {
        get => _progressValue;
        set
        {
            _progressValue = value;
            RaisePropertyChanged("ProgressValue");
        }
    }

    public bool IsProgressVisible
    {
        get => _isProgressVisible;
        set
        {
            _isProgressVisible = value;
            RaisePropertyChanged("IsProgressVisible");
        }
    }

    /// <summary>
    /// The flag ReplaceParametersInFamiliesRevitTask raises during a run and clears in its finally
    /// block.
    /// </summary>
    public bool IsProgressVis
    {
        get => _isProgressVis;
        set
        {
            _isProgressVis = value;
            RaisePropertyChanged("IsProgressVis");
        }
    }

    public string StatusMessage
    {
        get => _statusMessage;
        set
        {
            _statusMessage = value;
            RaisePropertyChanged("StatusMessage");
        }
    }

    #endregion

    public string Title
    {
        get => _title;
        set
        {
            _title = value;
            RaisePropertyChanged("Title");
        }
    }

    public int CountFamilies
    {
        get => _countFamilies;
        set
        {
            _countFamilies = value;
            RaisePropertyChanged("CountFamilies");
        }
    }

    public ObservableCollection<string> FamilyNames
    {
        get => _familyNames;
        set
        {
            _familyNames = value;
            RaisePropertyChanged("FamilyNames");
        }
    }

    /// <summary>
    /// Lets the user pick a different shared parameter file. PathFop is raised here because GetFop
    /// writes the backing field directly.
    /// </summary>
    public ICommand GetFopCommand
    {
        get
        {
            return new RelayCommand(() =>
            {
                try
                {
                    GetFop();
                    RaisePropertyChanged("PathFop");
                }
                catch (Exception ex)
                {
                    TaskDialog.Show(Title, ex.Message);
                }
            });
        }
    }
    public bool IsCheckedMode1
    {
        get => _isCheckedMode1;
        set
        {
            _isCheckedMode1 = value;
            RaisePropertyChanged("IsCheckedMode1");
        }
    }

    public bool IsCheckedMode2
    {
        get => _isCheckedMode2;
        set
        {
            _isCheckedMode2 = value;
            RaisePropertyChanged("IsCheckedMode2");
        }
    }

    public bool IsFamilyListEmpty
    {
        get => _isFamilyListEmpty;
        set
        {
            _isFamilyListEmpty = value;
            RaisePropertyChanged("IsFamilyListEmpty");
        }
    }

    public bool IsParameterListEmpty
    {
        get => _isParameterListEmpty;
        set
        {
            _isParameterListEmpty = value;
            RaisePropertyChanged("IsParameterListEmpty");
        }
    }

    public string PathFamilies
    {
        get => _pathFamilies;
        set
        {
            _pathFamilies = value;
            RaisePropertyChanged("PathFamilies");
        }
    }

    public string PathFop
    {
        get => _pathFop;
        set
        {
            _pathFop = value;
            RaisePropertyChanged("PathFop");
        }
    }

    public ICommand ReplaceParametersInFamiliesCommand
    {
        get
        {
            return new RelayCommand(() =>
            {
                try
                {
                    ReplaceParametersInFamiliesRevitTask();
                }
                catch (Exception ex)
                {
                    TaskDialog.Show(Title, ex.Message);
                }
            });
        }
    }

    /// <summary>
    /// The grid is replaced only when SelectFamilies returns rows. Null, from a cancelled selection
    /// or an error already shown, leaves the previous rows and flags untouched.
    /// </summary>
    public ICommand SelectFamiliesCommand
    {
        get
        {
            return new RelayCommand(() =>
            {
                try
                {
                    ObservableCollection<NewFamilyParameter> sortedSharedParametersFromFamilies = SelectFamilies();
                    if (sortedSharedParametersFromFamilies != null)
                    {
                        SortedSharedParametersFromFamilies = sortedSharedParametersFromFamilies;
                        IsFamilyListEmpty = false;
                        IsParameterListEmpty = true;
                    }
                }
                catch (Exception ex)
                {
                    TaskDialog.Show(Title, ex.Message);
                }
            });
        }
    }

    public ObservableCollection<NewFamilyParameter> SortedSharedParametersFromFamilies
    {
        get => _sortedSharedParametersFromFamilies;
        set
        {
            _sortedSharedParametersFromFamilies = value;
            RaisePropertyChanged("SortedSharedParametersFromFamilies");
        }
    }

    public BitmapImage UploadFamilies { get; } = new BitmapImage(new Uri("pack://application:,,,/BIMTools;component/Resources/UploadFamilies_80.png"));

    public async void ReplaceParametersInFamiliesRevitTask()
    {
        // Example: choices A, A, <Не менять>, <Не менять> give duplicates [A]. Because the
        // sentinel is excluded, any number of untouched rows is allowed.
        List<string> duplicates = SortedSharedParametersFromFamilies.Select(newFamilyParameter => newFamilyParameter.SelectedParameter) // Создаем список выбранных параметров
            .Where(newFamilyParameter => newFamilyParameter != ZeroIndexName) // Исключаем индекс, указывающий "не менять"
            .GroupBy(newFamilyParameter => newFamilyParameter) // Группируем по выбранным параметрам
            .Where(group => group.Count() > 1) // Выбираем группы, в которых больше одного элемента (то есть дубликаты)
            .Select(group => group.Key) // Извлекаем ключ каждой группы (выбранный параметр, который является дубликатом)
            .ToList(); // Преобразуем результат в список

        if (duplicates.Any())
        {
            // Stops before any family is opened, listing each duplicated name on its own line.
            MessageUtils.ShowWarningClose("Пакетная замена параметров в семействах", "Список параметров не уникален, имеются дубликаты!", String.Join("\n", duplicates));
            return;
        }

        IsProcessing = true;
        ProgressValue = 0;
        IsProgressVis = true;

        // All opening, editing and saving of families happens inside this RevitTask call, and the
        // progress callback sets bound properties from there. The flags below are reset once the
        // call ends, whether or not it succeeded.
        try
        {
            await _revitTask.Run(_ => { ReplaceParametersInFamilies(_app, _pathsFamilies, SortedSharedParametersFromFamilies, (progress, status) =>
            {
                ProgressValue = progress;
                StatusMessage = status;
            }); });

            // Reached only when the task finished without throwing.
            ProgressValue = 100;
        }
        catch (Exception ex)
        {
            TaskDialog.Show(Title, ex.Message);
        }
        finally
        {
            IsProgressVis = false;
            IsProcessing = false;
        }
    }

    /// <summary>
    /// Applies every grid row to one open family document and returns the selected names whose
    /// change threw. Rows are matched to family parameters by name; rows with no match or still on
    /// the sentinel are skipped. Each applied row runs in its own transaction, which is committed
    /// even when the change failed, so earlier rows stay applied.
    /// </summary>
    private List<string> ChangeParametersInFamily(Document doc, ObservableCollection<NewFamilyParameter> sortedSharedParametersFromFamilies)
    {
        List<string> strings = [];
        FamilyManager fManager = doc.FamilyManager;
        // Opens the session's current shared parameter file, which is the one chosen through
        // OpenFOP or GetFop.
        DefinitionFile defFile = doc.Application.OpenSharedParameterFile();

        foreach (NewFamilyParameter newParameter in sortedSharedParametersFromFamilies)
        {
            FamilyParameter familyParameter = fManager.Parameters
                .OfType<FamilyParameter>()
                .FirstOrDefault(x => x.Definition.Name == newParameter.Name);

            if (familyParameter != null)
            {
                bool isInstanceParameter = familyParameter.IsInstance;
                string selectedParameter = newParameter.SelectedParameter;

                if (selectedParameter == ZeroIndexName) continue;

                using (Transaction transaction = new Transaction(doc))
                {
                    transaction.Start("Пакетная замена параметров в семействах");

                    // Shared parameters are replaced rather than renamed. With IsFamily set, the
                    // row becomes a family parameter with the typed name; otherwise the chosen
                    // shared definition is looked up by name. Both paths keep the row's group and
                    // its instance or type choice.
                    if (newParameter.IsShared)
                    {
                        try
                        {
                            ForgeTypeId forgeTypeId = familyParameter.Definition.GetGroupTypeId();

                            if (newParameter.IsFamily)
                            {
                                fManager.ReplaceParameter(familyParameter, newParameter.SelectedParameter, ParameterGroupModel.GetForgeTypeId(newParameter.SelectedParameterGroup), newParameter.IsInstance);
                            }
                            else
                            {
                                // Takes the first group that contains the name. If no group does,
                                // First throws and the name is recorded as a failure.
                                Definition definition = defFile.Groups
                                    .Select(x => x.Definitions[newParameter.SelectedParameter])
                                    .First(g => g != null);
                                
                                fManager.ReplaceParameter(familyParameter, (ExternalDefinition) definition, ParameterGroupModel.GetForgeTypeId(newParameter.SelectedParameterGroup), newParameter.IsInstance);
                            }
                        }
                        catch (Exception)
                        {
                            strings.Add(newParameter.SelectedParameter);
                        }

                    }
                    else
                    {
                        // Family parameters are renamed in place and then switched to instance or
                        // type. A failure of that switch is ignored, while a failed rename is
                        // recorded.
                        try
                        {
                            // Попытаться переименовать параметр
                            fManager.RenameParameter(familyParameter, newParameter.SelectedParameter);

                            try
                            {
                                if (newParameter.IsInstance)
                                {
                                    // Установить его как параметр экземпляра
                                    fManager.MakeInstance(familyParameter);
                                }
                                else
                                {
                                    // Установить его как параметр типа
                                    fManager.MakeType(familyParameter);
                                }
                            }
                            catch (Exception)
                            {
                            }
                        }
                        catch (Exception)
                        {
                            strings.Add(newParameter.SelectedParameter);
                        }
                    }

                    transaction.Commit();
                }
            }
        }
        return strings;
    }

    /// <summary>
    /// Asks for a .txt shared parameter file. On OK the path becomes the Revit session's
    /// SharedParametersFilename and the file is read; otherwise PathFop is set to a notice. The
    /// backing field is written without raising PropertyChanged, so callers raise it.
    /// </summary>
    private void GetFop()
    {
        OpenFileDialog openFileDialog = new OpenFileDialog();

        openFileDialog.Filter = "Текстовые файлы (*.txt)|*.txt";
        string filePath = string.Empty;
        DialogResult result = openFileDialog.ShowDialog();

        // Проверка, выбрал ли пользователь файл
        switch (result)
        {
            case DialogResult.OK:
                filePath = openFileDialog.FileName;
                // Switching the session's file is what makes the later OpenSharedParameterFile
                // call in ChangeParametersInFamily return this file.
                _app.SharedParametersFilename = filePath;
                DefinitionFile sharedParameterFile = _app.OpenSharedParameterFile();
                ReadFop(sharedParameterFile);
                break;
            case DialogResult.Cancel:
                _pathFop = "Не выбран файл общих параметров!";
                break;
            default:
                _pathFop = "Не выбран файл общих параметров!";
                break;
        }
    }

    /// <summary>
    /// Uses the session's existing shared parameter file when Revit can open one, and otherwise
    /// prompts for a file.
    /// </summary>
    private void OpenFOP()
    {
        DefinitionFile sharedParameterFile = _app.OpenSharedParameterFile();

        if (sharedParameterFile == null)
            GetFop();
        else
            ReadFop(sharedParameterFile);
    }

    /// <summary>
    ///     Читает все общие параметры из файла общих параметров.
    /// </summary>
    private void ReadFop(DefinitionFile sharedParameterFile)
    {
        _pathFop = sharedParameterFile.Filename;
        // The list is recreated here, which undoes any pruning SelectFamilies did.
        _sharedParametersFromFop = [];

        foreach (DefinitionGroup group in sharedParameterFile.Groups)
        {
            foreach (Definition param in group.Definitions)
            {
                try
                {
                    // SelectFamilies compares this type label with each family parameter's label.
                    // A definition whose label lookup throws is left out of the list.
                    ParameterData newPar = new ParameterData
                    {
                        Name = param.Name,
                        Type = LabelUtils.GetLabelForSpec(param.GetDataType()),
                        Group = group.Name
                    };
                    _sharedParametersFromFop.Add(newPar);
                }
                catch (Exception)
                {
                }
            }
        }
    }

    /// <summary>
    /// Runs inside the Revit task. For each path it opens the document, applies the rows, saves
    /// according to the mode and closes it, reporting progress once per file. Failed parameter
    /// names from all families are gathered into one warning shown at the end, after the mode is
    /// saved.
    /// </summary>
    private void ReplaceParametersInFamilies(Application app, List<string> pathFamilies, ObservableCollection<NewFamilyParameter> sortedSharedParametersFromFamilies,
        Action<int, string> reportProgress)
    {
        string directoryPath = string.Empty;
        string folderName = string.Empty;
        int totalFiles = pathFamilies.Count;

        if (IsCheckedMode1)
        {
            // Outputs go into a new subfolder named _ProcessedFiles_ plus the current date and
            // time to the second. It is created next to the first selected file, so the originals
            // stay untouched.
            directoryPath = Path.GetDirectoryName(pathFamilies.First());
            folderName = $"_ProcessedFiles_{DateTime.Now:yyyy-MM-dd_HH-mm-ss}";

            if (directoryPath != null)
            {
                var directory = new System.IO.DirectoryInfo(directoryPath);
                if (!directory.Exists)
                    directory.Create();

                directory.CreateSubdirectory(folderName);
            }
        }

        int count = 0;
        List<string> errors = new List<string>();

        for (var index = 0; index < pathFamilies.Count; index++)
        {
            var pathFamily = pathFamilies[index];
            if (Path.GetFileName(pathFamily) != null)
            {
                var fileName = Path.GetFileName(pathFamily);
                Document doc = app.OpenDocumentFile(pathFamily);
                int currentFileIndex = index + 1;
                // Integer percent after each file is opened; with 3 files the values are 33, 66
                // and 100.
                var percentCompleted = (currentFileIndex * 100 / totalFiles);
                reportProgress(percentCompleted, $"Обрабатывается: {fileName}");

                errors.AddRange(ChangeParametersInFamily(doc, sortedSharedParametersFromFamilies));
                MainService.CreateCleanViewInFamily("Пакетная замена параметров в семействах", _uiDoc, doc);
                if (IsCheckedMode1)
                {
                    try
                    {
                        // The copy keeps the original file name inside the subfolder.
                        doc.SaveAs(directoryPath + $"\\{folderName}\\" + fileName);
                    }
                    catch (Exception)
                    {
                        // If SaveAs throws, the copy is saved again with a run-wide error counter
                        // prefix, so the second failure yields _Error2_ before the name.
                        count++;
                        doc.SaveAs(directoryPath + $"\\{folderName}\\" + $"_Error{count}_" + fileName);
                    }

                    // Closed without saving, since the copy has already been written.
                    doc.Close(false);
                }
                else
                {
                    // Mode 2 overwrites the original file.
                    try
                    {
                        doc.Save();
                    }
                    catch (Exception)
                    {
                        count++;
                        doc.Save();
                    }

                    doc.Close();
                }
            }
        }

        // The mode used for this run is stored for later sessions before the summary message
        // appears.
        SetSettings();
        
        if (errors is { Count: > 0 })
        {
            MessageUtils.ShowWarningClose("Пакетная замена параметров в семействах", "Ошибка в параметре:\n" + String.Join("\n", errors));
        }
        else
        {
            MessageUtils.ShowInformationClose("Пакетная замена параметров в семействах", "Обработка семейств выполнена без ошибок!");
        }
    }

    /// <summary>
    /// Asks for families according to the mode and builds the grid rows. It returns null when
    /// nothing is selected, or after showing any exception. Each family is opened, its parameters
    /// are collected, and it is closed without saving; CountFamilies counts the families read.
    /// </summary>
    private ObservableCollection<NewFamilyParameter> SelectFamilies()
    {
        CountFamilies = 0;
        string parameterName = string.Empty;
        try
        {
            if (IsCheckedMode1)
            {
                // Mode 1 picks individual .rfa files. Mode 2 takes every .rfa under a chosen
                // folder, including subfolders.
                _pathsFamilies = MainService.SelectFiles("Revit family ", "rfa");
            }
            else
            {
                using (FolderBrowserDialog dialog = new FolderBrowserDialog())
                {
                    if (dialog.ShowDialog() == DialogResult.OK)
                    {
                        string selectedPath = dialog.SelectedPath;
                        _pathsFamilies = Directory.GetFiles(selectedPath, "*.rfa", SearchOption.AllDirectories).ToList();
                    }
                }
            }
            
            if (_pathsFamilies == null || _pathsFamilies.Count == 0)
                return null;
            

            // The displayed path is the folder of the first file only.
            PathFamilies = Path.GetDirectoryName(_pathsFamilies.First());
            // Rows are keyed by parameter name across all families. The first family that has a
            // name defines its row, and later families with the same name are skipped.
            List<NewFamilyParameter> alreadyProcessed = new List<NewFamilyParameter>();

            foreach (string path in this._pathsFamilies)
            {
                if (Path.GetFileName(path) != null)
                {
                    string fileName = Path.GetFileName(path);
                    _familyNames.Add(fileName);
                    Document doc = _app.OpenDocumentFile(path);
                    
                    if (!doc.IsFamilyDocument) continue;

                    FamilyManager fm = doc.FamilyManager;

                    // Преобразуем все параметры в HashSet для ускорения поиска
                    HashSet<string> familyParametersSet = new HashSet<string>(fm.Parameters.OfType<FamilyParameter>().Select(p => p.Definition.Name));

                    // Удаляем из _sharedParametersFromFop те параметры, которые есть в familyParametersSet
                    _sharedParametersFromFop.RemoveAll(p => familyParametersSet.Contains(p.Name));
                    RaisePropertyChanged("_sharedParametersFromFop");

                    foreach (FamilyParameter oldFamilyParameter in fm.Parameters)
                    {
                        if (alreadyProcessed.Any(p => p.Name == oldFamilyParameter.Definition.Name))
                            continue;

                        InternalDefinition internalDefinition = oldFamilyParameter.Definition as InternalDefinition;

                        // Built-in parameters, meaning those whose BuiltInParameter is anything
                        // but INVALID, are not offered for change.
                        if (internalDefinition.BuiltInParameter != BuiltInParameter.INVALID)
                            continue;

                        try
                        {
                            NewFamilyParameter newFamilyParameter = new NewFamilyParameter
                            {
                                Name = oldFamilyParameter.Definition.Name,
                                IsInstance = oldFamilyParameter.IsInstance
                            };

                            // A parameter driven by a formula is marked as not free.
                            if (!string.IsNullOrEmpty(oldFamilyParameter.Formula))
                            {
                                newFamilyParameter.IsFree = false;
                            }

                            newFamilyParameter.TypeName = LabelUtils.GetLabelForSpec(oldFamilyParameter.Definition.GetDataType());
                            // Reverse lookup of the group's display key. A group missing from
                            // ParameterGroupMap leaves the key null.
                            newFamilyParameter.SelectedParameterGroup = ParameterGroupModel.ParameterGroupMap.FirstOrDefault(g => g.Value == oldFamilyParameter.Definition.GetGroupTypeId()).Key;

                            // A shared parameter is offered every shared parameter in the file
                            // whose data-type label matches, so a Length parameter sees only
                            // Length entries. Because the list was pruned above, names already
                            // used by this or earlier families are not offered. A family parameter
                            // starts with only its own name.
                            if (oldFamilyParameter.IsShared)
                            {
                                newFamilyParameter.IsShared = true;
                                newFamilyParameter.IsFamily = false;

                                foreach (ParameterData parameterData in _sharedParametersFromFop)
                                {
                                    if (parameterData.Type != newFamilyParameter.TypeName)
                                        continue;

                                    newFamilyParameter.NamesForType.Add(parameterData.Name);
                                }
                            }
                            else
                                newFamilyParameter.NamesForType.Add(oldFamilyParameter.Definition.Name);

                            alreadyProcessed.Add(newFamilyParameter);
                        }
                        catch (Exception)
                        {
                        }
                    }

                    doc.Close(false);
                    CountFamilies++;
                }
            }
                
            // Rows, and each row's option list, are sorted with NaturalStringComparer.
            IOrderedEnumerable<NewFamilyParameter> orderedSharedParametersFromFamilies = alreadyProcessed.OrderBy(sp => sp.Name, new NaturalStringComparer());
            ObservableCollection<NewFamilyParameter> newSharedParametersFromFamilies = new ObservableCollection<NewFamilyParameter>();

            foreach (NewFamilyParameter orderedFamilyParameter in orderedSharedParametersFromFamilies)
            {
                List<string> orderedSharedParametersFromFop = orderedFamilyParameter.NamesForType.OrderBy(n => n, new NaturalStringComparer()).ToList();

                if (!orderedFamilyParameter.IsFamily)
                {
                    // Only shared rows get the sentinel at the head of their options.
                    orderedSharedParametersFromFop.Insert(0, ZeroIndexName);
                }

                // Rows are rebuilt as fresh objects with IsModified cleared.
                NewFamilyParameter newFamilyParameter = new NewFamilyParameter
                {
                    Name = orderedFamilyParameter.Name,
                    TypeName = orderedFamilyParameter.TypeName,
                    NamesForType = orderedSharedParametersFromFop,
                    IsShared = orderedFamilyParameter.IsShared,
                    IsInstance = orderedFamilyParameter.IsInstance,
                    IsFree = orderedFamilyParameter.IsFree,
                    IsFamily = orderedFamilyParameter.IsFamily,
                    IsModified = false,
                    SelectedParameterGroup = orderedFamilyParameter.SelectedParameterGroup,
                    ParameterGroups = orderedFamilyParameter.ParameterGroups
                };

                // A family row starts on its own name, which leaves IsModified false. A shared row
                // starts on the sentinel, so nothing changes unless the user picks a name.
                if (orderedFamilyParameter.IsFamily)
                {
                    newFamilyParameter.SelectedParameter = orderedFamilyParameter.Name;
                }
                else
                {
                    newFamilyParameter.SelectedParameter = ZeroIndexName;
                }

                newSharedParametersFromFamilies.Add(newFamilyParameter);
            }

            return newSharedParametersFromFamilies;
        }
        catch (Exception ex)
        {
            TaskDialog.Show("Ошибка", $"Ошибка в параметре:{parameterName} \n\n{ex.Message}");
        }

        return null;
    }

    /// <summary>
    /// Serializes a new settings object carrying the current mode to JSON. It writes that JSON to
    /// extensible storage on the project information element of the active document.
    /// </summary>
    private void SetSettings()
    {
        CyneniaSettings newCyneniaSettings = new CyneniaSettings();

        if (IsCheckedMode1)
        {
            newCyneniaSettings.Mode = 1;
        }
        else
        {
            newCyneniaSettings.Mode = 2;
        }

        string json = JsonConvert.SerializeObject(newCyneniaSettings, new JsonSerializerSettings());
        MainService.WriteExtensibleStorage(_uiDoc.Document, _projectInformation, json, "636b3df5-2a21-4d9f-a452-e56c24fcca76", "CyneniaSettings_ChangeParametersInFamilies", "JSON");
    }
}
