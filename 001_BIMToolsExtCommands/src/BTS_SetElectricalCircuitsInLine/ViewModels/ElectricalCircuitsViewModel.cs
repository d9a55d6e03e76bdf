/*
 * Backs a WPF window in which the user chooses which Revit electrical systems to apply to selected
 * line segments. On construction, the view model reads the plan selection through the
 * selected-elements service and sums the length of the segments. It then loads every electrical
 * system into two lists: LeftList holds circuits whose names match the other selected MEP
 * elements, and RightListGlobal holds the rest. It also restores the last reset/add/delete mode
 * from extensible storage on the project information element. Add and Remove move items between
 * the lists, while RightList is a filtered, sorted copy of RightListGlobal that
 * UpdateFilteredItems rebuilds after each change. The apply commands clear any halftone override,
 * close the window, save the mode and pass the segments, LeftList and mode to the logic service
 * inside _revitTask.Run.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Autodesk.Revit.Exceptions;
using Autodesk.Revit.UI;
using BIMTools.ExtCommands.BTS_SetElectricalCircuitsInLine.Abstractions;
using BIMTools.ExtCommands.BTS_SetElectricalCircuitsInLine.Models;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using Miratia.Common;
using RelayCommand = GalaSoft.MvvmLight.CommandWpf.RelayCommand;

namespace BIMTools.ExtCommands.BTS_SetElectricalCircuitsInLine.ViewModels
{
    /// <summary>
    /// Change notification comes from MvvmLight's ViewModelBase, and every bound property raises
    /// RaisePropertyChanged with its name as a literal string, so renaming a property means
    /// updating that string too.
    /// </summary>
    internal class ElectricalCircuitsViewModel : ViewModelBase
    {
        private const string SelectedCircuitsText = "Выбранные цепи: "; // "Выбранные цепи: "
        private const string AllCircuitsText = "Доступные цепи: "; // "Доступные цепи: "
        /// <summary>
        /// Runs delegates that touch the Revit model; the commands await it for halftone resets,
        /// halftone overrides, storage writes and circuit assignment before moving on.
        /// </summary>
        private readonly RevitTask.RevitTask _revitTask;
        private readonly PluginSettings _pluginSettings;
        private readonly ILogicService _logicService;
        private readonly ISelectedElementsService _selectedElementsService;
        private readonly Config _config;
        private readonly UIDocument _uIDoc;
        private readonly Autodesk.Revit.DB.Document _doc;
        /// <summary>
        /// Line segments that receive the circuits: filled from the initial plan selection and
        /// replaced wholesale by SelectNewElementsAndApply; its count drives the total length and
        /// the button captions built in Checked.
        /// </summary>
        private List<Autodesk.Revit.DB.FamilyInstance> _elements;
        /// <summary>
        /// Circuit names taken from the other MEP elements of the initial selection; a system whose
        /// name is in this list starts in LeftList.
        /// </summary>
        private List<string> _selectedElementElectricalSystems;
        private List<Autodesk.Revit.DB.Electrical.ElectricalSystem> _electricalSystems;
        /// <summary>
        /// One-hot triple in the order reset, add, delete, e.g. {0, 1, 0} for add; Checked rewrites
        /// it, and both apply paths persist it to extensible storage before calling the logic
        /// service.
        /// </summary>
        private List<int> _radioButtonsPosition;

        /// <summary>
        /// Icons for the window's buttons, built once per view model instance from pack URIs in the
        /// BIMTools assembly.
        /// </summary>
        public BitmapImage ShowElements { get; } = new BitmapImage(new Uri("pack://application:,,,/BIMTools;component/Resources/Показать_60.png"));
        public BitmapImage HideElements { get; } = new BitmapImage(new Uri("pack://application:,,,/BIMTools;component/Resources/Скрыть_60.png"));
        public BitmapImage SortAz { get; } = new BitmapImage(new Uri("pack://application:,,,/BIMTools;component/Resources/Сортировка по алфавиту А-Я_60.png"));
        public BitmapImage SortZa { get; } = new BitmapImage(new Uri("pack://application:,,,/BIMTools;component/Resources/Сортировка по алфавиту Я-А_60.png"));
        public BitmapImage Sort12 { get; } = new BitmapImage(new Uri("pack://application:,,,/BIMTools;component/Resources/Сортировка по возрастанию_60.png"));
        public BitmapImage Sort21 { get; } = new BitmapImage(new Uri("pack://application:,,,/BIMTools;component/Resources/Сортировка по убыванию_60.png"));
        public BitmapImage Left { get; } = new BitmapImage(new Uri("pack://application:,,,/BIMTools;component/Resources/Стрелка налево_50.png"));
        public BitmapImage Right { get; } = new BitmapImage(new Uri("pack://application:,,,/BIMTools;component/Resources/Стрелка направо_50.png"));
        
        /// <summary>
        /// Resolves every dependency from the container before InitializeWindow, which needs the
        /// document, services and settings; SetCountElements must come after InitializeWindow
        /// because it reads RightList, which only InitializeWindow assigns. A cancelled pick or any
        /// other failure in InitializeWindow propagates out of the constructor, so no view model is
        /// produced.
        /// </summary>
        public ElectricalCircuitsViewModel(Config config)
        {
            _config = config;
            _uIDoc = _config.Container.GetInstance<UIDocument>();
            _doc = _config.Container.GetInstance<Autodesk.Revit.DB.Document>();
            _revitTask = _config.Container.GetInstance<RevitTask.RevitTask>();
            _pluginSettings = _config.Container.GetInstance<PluginSettings>();
            _logicService = _config.Container.GetInstance<ILogicService>();
            _selectedElementsService = _config.Container.GetInstance<ISelectedElementsService>();
            Title = _pluginSettings.PluginName;

            // Must exist before InitializeWindow appends the selected segments to it.
            _elements = new List<Autodesk.Revit.DB.FamilyInstance>();
            
            InitializeWindow();
            // Set after InitializeWindow, which already leaves both lists sorted by name, so later
            // calls to UpdateFilteredItems keep the order the window first shows.
            SortingMethod = SortingMethod.SortAz;
            SetCountElements();
        }

            /// <summary>
            /// _rightList is the displayed, filtered and sorted view; _rightListGlobal is the full
            /// pool of circuits not in LeftList. After InitializeWindow, both fields hold the same
            /// instance until UpdateFilteredItems replaces RightList with a new collection.
            /// </summary>
            private ObservableCollection<ElectricalCircuit> _rightList;
            private ObservableCollection<ElectricalCircuit> _rightListGlobal = new ObservableCollection<ElectricalCircuit>();
            public ObservableCollection<ElectricalCircuit> RightList
            {
                get => _rightList;
                set
                {
                    _rightList = value;
                    RaisePropertyChanged("RightList");
                }
            }

            /// <summary>
            /// Auto-property with no change notification; each sort command sets it and then calls
            /// UpdateFilteredItems itself.
            /// </summary>
            public SortingMethod SortingMethod { get; set; }


            private string _searchText;
            /// <summary>
            /// Every change re-filters the displayed list through UpdateFilteredItems.
            /// </summary>
            public string SearchText
            {
                get => _searchText;
                set
                {
                    _searchText = value;
                    RaisePropertyChanged("SearchText");
                    UpdateFilteredItems();
                }
            }


            /// <summary>
            /// Rebuilds RightList from RightListGlobal: keeps the items whose Name contains
            /// SearchText as an ordinal, case-sensitive substring, then orders them by
            /// SortingMethod (names through NaturalStringComparer, ids numerically). For example,
            /// search text "A" keeps "Gr-A1" and drops "Gr-a1". A null or empty search takes the
            /// whole pool, and a SortingMethod value not covered by the switch leaves RightList
            /// unchanged.
            /// </summary>
            private void UpdateFilteredItems()
            {
                if (!String.IsNullOrEmpty(SearchText))
                {
                    List<ElectricalCircuit> filteredItems = RightListGlobal
                        .Where(item => item.Name.Contains(SearchText))
                        .ToList();
                    switch (SortingMethod)
                    {
                        case SortingMethod.SortAz:
                            RightList = new ObservableCollection<ElectricalCircuit>(
                                filteredItems.OrderBy(i => i.Name, new NaturalStringComparer()));
                            break;
                        case SortingMethod.SortZa:
                            RightList = new ObservableCollection<ElectricalCircuit>(
                                filteredItems.OrderByDescending(i => i.Name, new NaturalStringComparer()));
                            break;
                        case SortingMethod.SortId21:
                            RightList = new ObservableCollection<ElectricalCircuit>(
                                filteredItems.OrderByDescending(i => i.Id));
                            break;
                        case SortingMethod.SortId12:
                            RightList = new ObservableCollection<ElectricalCircuit>(
                                filteredItems.OrderBy(i => i.Id));
                            break;
                    }

                    RaisePropertyChanged("RightList");

                    // Counters must follow every rebuild because AllCircuits counts the filtered
                    // RightList, not the pool.
                    SetCountElements();
                }
                else
                {
                    switch (SortingMethod)
                    {
                        case SortingMethod.SortAz:
                            RightList = new ObservableCollection<ElectricalCircuit>(
                                RightListGlobal.OrderBy(i => i.Name, new NaturalStringComparer()));
                            break;
                        case SortingMethod.SortZa:
                            RightList = new ObservableCollection<ElectricalCircuit>(
                                RightListGlobal.OrderByDescending(i => i.Name, new NaturalStringComparer()));
                            break;
                        case SortingMethod.SortId21:
                            RightList = new ObservableCollection<ElectricalCircuit>(
                                RightListGlobal.OrderByDescending(i => i.Id));
                            break;
                        case SortingMethod.SortId12:
                            RightList = new ObservableCollection<ElectricalCircuit>(
                                RightListGlobal.OrderBy(i => i.Id));
                            break;
                    }
                    
                    RaisePropertyChanged("RightList");
                    
                    SetCountElements();
                }
            }



        public string Title { get; }

        /// <summary>
        /// Text with the total segment length in meters; assigned only when at least one segment
        /// was selected.
        /// </summary>
        private string _lineLength;
        public string LineLength
        {
            get => _lineLength;
            set
            {
                _lineLength = value;
                RaisePropertyChanged("LineLength");
            }
        }
        
        private string _nameBottonNewSelect;
        public string NameBottonNewSelect
        {
            get => _nameBottonNewSelect;
            set
            {
                _nameBottonNewSelect = value;
                RaisePropertyChanged("NameBottonNewSelect");
            }
        }

        private string _nameBottonSelected;
        public string NameBottonSelected
        {
            get => _nameBottonSelected;
            set
            {
                _nameBottonSelected = value;
                RaisePropertyChanged("NameBottonSelected");
            }
        }
        
        private Brush _foregroundText;
        public Brush ForegroundText
        {
            get => _foregroundText;
            set
            {
                _foregroundText = value;
                RaisePropertyChanged("ForegroundText");
            }
        }

        private bool _isSelectNewElements;
        public bool IsSelectNewElements
        {
            get => _isSelectNewElements;
            set
            {
                _isSelectNewElements = value;
                RaisePropertyChanged("IsSelectNewElements");
            }
        }
        
        /// <summary>
        /// Also switches the text brush to black when segments exist and gray when none do;
        /// InitializeWindow sets this flag from whether _elements is empty.
        /// </summary>
        private bool _isSelectedElements;
        public bool IsSelectedElements
        {
            get => _isSelectedElements;
            set
            {
                _isSelectedElements = value;
                ForegroundText = value ? Brushes.Black : Brushes.Gray;
                RaisePropertyChanged("IsSelectedElements");
            }
        }

        private bool _isCheckedDelete;
        
        /// <summary>
        /// True while the plan carries halftone overrides from SelectElementsInPlanCommand; both
        /// reset methods check it so that ResetHalftoneSettings runs only when something was
        /// overridden, and then clear it.
        /// </summary>
        private bool _isOverrideGraphicSettings;
        
        private bool _isLeftListEmpty;
        public bool IsLeftListEmpty
        {
            get => _isLeftListEmpty;
            set
            {
                _isLeftListEmpty = value;
                RaisePropertyChanged("IsLeftListEmpty");
            }
        }
        
        private bool _isRightListEmpty;
        public bool IsRightListEmpty
        {
            get => _isRightListEmpty;
            set
            {
                _isRightListEmpty = value;
                RaisePropertyChanged("IsRightListEmpty");
            }
        }

        /// <summary>
        /// IsModeShow and IsModeNoShow are set together by the show and reset paths;
        /// SetCountElements also sets IsModeShow from whether LeftList has items.
        /// </summary>
        private bool _isModeNoShow;
        public bool IsModeShow
        {
            get => _isModeShow;
            set
            {
                _isModeShow = value;
                RaisePropertyChanged("IsModeShow");
            }
        }
        private bool _isModeShow;
        public bool IsModeNoShow
        {
            get => _isModeNoShow;
            set
            {
                _isModeNoShow = value;
                RaisePropertyChanged("IsModeNoShow");
            }
        }

        private bool _isCheckedAdd;
        private bool _isCheckedReset;
        /// <summary>
        /// Project information element holding the extensible storage entry with the mode triple;
        /// found once in InitializeWindow and reused by both apply paths.
        /// </summary>
        private Autodesk.Revit.DB.Element _projectInformation;

        /// <summary>
        /// Each of the three mode flags calls Checked after storing its value, so the triple and
        /// the button captions follow the latest radio-button change.
        /// </summary>
        public bool IsCheckedDelete
        {
            get => _isCheckedDelete;
            set
            {
                _isCheckedDelete = value;
                RaisePropertyChanged("IsCheckedDelete");
                Checked();
            }
        }

        public bool IsCheckedAdd
        {
            get => _isCheckedAdd;
            set
            {
                _isCheckedAdd = value;
                RaisePropertyChanged("IsCheckedAdd");
                Checked();
            }
        }

        public bool IsCheckedReset
        {
            get => _isCheckedReset;
            set
            {
                _isCheckedReset = value;
                RaisePropertyChanged("IsCheckedReset");
                Checked();

            }
        }
        
        private string _selectedCircuits;
        public string SelectedCircuits 
        {
            get => _selectedCircuits;
            set
            {
                _selectedCircuits = value;
                RaisePropertyChanged("SelectedCircuits");
            }
        }
        
        private string _allCircuits;
        public string AllCircuits
        {
            get => _allCircuits;
            set
            {
                _allCircuits = value;
                RaisePropertyChanged("AllCircuits");
            }
        }
        
        /// <summary>
        /// Exposes the same list instance as _radioButtonsPosition; ApplyAndClose passes this
        /// property and SelectNewElementsAndApply passes the field, with the same effect.
        /// </summary>
        public List<int> RadioInfo
        {
            get => _radioButtonsPosition;
            set
            {
                _radioButtonsPosition = value;
                RaisePropertyChanged("RadioInfo");
            }
        }
        
        private ObservableCollection<ElectricalCircuit> _leftList = new ObservableCollection<ElectricalCircuit>();
        public ObservableCollection<ElectricalCircuit> LeftList
        {
            get => _leftList;
            set
            {
                _leftList = value;
                RaisePropertyChanged("LeftList");
            }
        }

        public ObservableCollection<ElectricalCircuit> RightListGlobal
        {
            get => _rightListGlobal;
            set
            {
                _rightListGlobal = value;
                RaisePropertyChanged("RightListGlobal");
            }
        }
        

        /// <summary>
        /// Moves circuits from LeftList back into the pool: the checked ones, or the first entry of
        /// LeftList when none is checked, clearing their Selected flag. Halftone overrides are
        /// cleared first, then the pool is re-sorted by name into a new collection, and
        /// UpdateFilteredItems reapplies search and sort to the displayed list.
        /// </summary>
        public ICommand RemoveCommand => new RelayCommand(async () =>
        {
            try
            {
               await _revitTask.Run(_ => ResetGraphicOverrides());

                    // Items are collected before any are moved because an ObservableCollection
                    // cannot be modified while it is being enumerated.
                    var delItems = new ObservableCollection<ElectricalCircuit>();
                    foreach (var item in LeftList)
                    {
                        if (!item.Selected) continue;
                        item.Selected = false;
                        delItems.Add(item);
                    }

                    if (delItems.Count == 0)
                    {
                        delItems.Add(LeftList[0]);
                    }

                    foreach (var item in delItems)
                    {
                        RightListGlobal.Add(item);
                        LeftList.Remove(item);
                    }

                    // A new sorted collection replaces the pool; RightList points at it only until
                    // UpdateFilteredItems builds the filtered copy.
                    RightListGlobal = new ObservableCollection<ElectricalCircuit>(
                        RightListGlobal.OrderBy(i => i.Name, new NaturalStringComparer()));
                    RaisePropertyChanged("RightListGlobal");
                    RightList = RightListGlobal;
                    
                    IsModeShow = true;
                    
                    IsModeNoShow = false;
                    
                    UpdateFilteredItems();
            }
            catch (Exception e)
            {
                MessageUtils.ShowWarningClose(_pluginSettings.PluginName, e.Message);
                throw;
            }
        });


        /// <summary>
        /// Mirror of RemoveCommand: moves the checked circuits of the displayed RightList, or its
        /// first entry when none is checked, into LeftList. The checked state is read from
        /// RightList, so only circuits visible under the current search can be moved.
        /// </summary>
        public ICommand AddCommand => new RelayCommand(async () =>
        {
            try
            {
                await _revitTask.Run(_ => ResetGraphicOverrides());
                
                    var delItems = new ObservableCollection<ElectricalCircuit>();
                    foreach (var item in RightList)
                    {
                        if (!item.Selected) continue;
                        item.Selected = false;
                        delItems.Add(item);
                    }

                    if (delItems.Count == 0)
                    {
                        delItems.Add(RightList[0]);
                    }

                    // Removing from both collections keeps the pool and the view consistent; when
                    // RightList is still the same instance as RightListGlobal, the second Remove
                    // finds nothing and just returns false.
                    foreach (var item in delItems)
                    {
                        LeftList.Add(item);
                        RightListGlobal.Remove(item);
                        RightList.Remove(item);
                    }

                    // LeftList is re-sorted by name into a new collection, and UpdateFilteredItems
                    // then refreshes the counters for both lists through SetCountElements.
                    LeftList = new ObservableCollection<ElectricalCircuit>(
                        LeftList.OrderBy(i => i.Name, new NaturalStringComparer()));
                    RaisePropertyChanged("LeftList");

                    IsModeShow = true;
                    
                    IsModeNoShow = false;
                    
                    UpdateFilteredItems();
            }
            catch (Exception e)
            {
                MessageUtils.ShowWarningClose(_pluginSettings.PluginName, e.Message);
                throw;
            }
        });


        public ICommand DoneCommand => new RelayCommand<IClosable>(ApplyAndClose);

        /// <summary>
        /// Clears overrides and closes the window, then, in a single Revit task, saves the mode
        /// triple to extensible storage and applies LeftList to the current segments with that
        /// mode. Errors are shown in a warning but not rethrown, unlike the command lambdas.
        /// </summary>
        private async void ApplyAndClose(IClosable win)
        {
            try
            {
               await _revitTask.Run(_ => ResetGraphicOverrides());
                
                win.Close();

                await _revitTask.Run(_ =>
                {
                    MainService.WriteExtensibleStorage(_doc, _projectInformation,
                        _pluginSettings.SchemaGuidForSetElectricalCircuitsInLineRadioButtonsPosition,
                        _pluginSettings.SchemaNameForSetElectricalCircuitsInLineRadioButtonsPosition,
                        _pluginSettings.FieldNameForSetElectricalCircuitsInLineRadioButtonsPosition,
                        _radioButtonsPosition);

                    _logicService.SetElectricalSystemsInElements(_elements, LeftList, _config, RadioInfo);
                });
            }
            catch (Exception e)
            {
                MessageUtils.ShowWarningClose(_pluginSettings.PluginName, e.Message);
            }
        }

        public ICommand SelectNewElementsCommand => new RelayCommand<IClosable>(SelectNewElementsAndApply);

        /// <summary>
        /// Same flow as ApplyAndClose, except that after the window closes the user picks a new set
        /// of segments, which replaces _elements. Cancelling that pick returns without saving the
        /// mode or changing any circuit.
        /// </summary>
        private async void SelectNewElementsAndApply(IClosable win)
        {
            try
            {
                await _revitTask.Run(_ => ResetGraphicOverrides());

                win.Close();

                try
                {
                    _elements = _selectedElementsService.GetSelectedElements();
                }
                catch (Autodesk.Revit.Exceptions.OperationCanceledException)
                {
                    return;
                }

                await _revitTask.Run(_ =>
                {
                    MainService.WriteExtensibleStorage(_doc, _projectInformation,
                        _pluginSettings.SchemaGuidForSetElectricalCircuitsInLineRadioButtonsPosition,
                        _pluginSettings.SchemaNameForSetElectricalCircuitsInLineRadioButtonsPosition,
                        _pluginSettings.FieldNameForSetElectricalCircuitsInLineRadioButtonsPosition,
                        _radioButtonsPosition);

                    _logicService.SetElectricalSystemsInElements(_elements, LeftList, _config, _radioButtonsPosition);
                });
            }
            catch (Exception e)
            {
                MessageUtils.ShowWarningClose(_pluginSettings.PluginName, e.Message);
            }
        }
        
        /// <summary>
        /// The flag is set before the halftone is applied, so a later reset runs even if
        /// SetHalftoneSettings throws; the ids come from GetElementIdsForShow for the current
        /// LeftList.
        /// </summary>
        public ICommand SelectElementsInPlanCommand => new RelayCommand(async () =>
        {
            try
            {
                _isOverrideGraphicSettings = true;

                IsModeShow = true;

                List<Autodesk.Revit.DB.ElementId> ids = _selectedElementsService.GetElementIdsForShow(LeftList);

                await _revitTask.Run(_ => _selectedElementsService.SetHalftoneSettings(_uIDoc, ids, 2));

                // Once the overrides are in place, the pair flips to IsModeShow false and
                // IsModeNoShow true, which both reset methods reverse.
                IsModeShow = false;

                IsModeNoShow = true;
        
            }
            catch (Exception e)
            {
                MessageUtils.ShowWarningClose(_pluginSettings.PluginName, e.Message);
                throw;
            }
        });
        
        /// <summary>
        /// Each sort command only changes SortingMethod and rebuilds the displayed list; the pool
        /// and LeftList keep their name order.
        /// </summary>
        public ICommand SortAzCommand => new RelayCommand(() =>
        {
            try
            {
                SortingMethod = SortingMethod.SortAz;

                UpdateFilteredItems();
            }
            catch (Exception e)
            {
                MessageUtils.ShowWarningClose(_pluginSettings.PluginName, e.Message);
                throw;
            }
        });
        
        public ICommand SortZaCommand => new RelayCommand(() =>
        {
            try
            {
                SortingMethod = SortingMethod.SortZa;

                UpdateFilteredItems();
            }
            catch (Exception e)
            {
                MessageUtils.ShowWarningClose(_pluginSettings.PluginName, e.Message);
                throw;
            }
        });
        
        public ICommand SortId21Command => new RelayCommand(() =>
        {
            try
            {
                SortingMethod = SortingMethod.SortId21;

                UpdateFilteredItems();
            }
            catch (Exception e)
            {
                MessageUtils.ShowWarningClose(_pluginSettings.PluginName, e.Message);
                throw;
            }
        });
        
        public ICommand SortId12Command => new RelayCommand(() =>
        {
            try
            {
                SortingMethod = SortingMethod.SortId12;

                UpdateFilteredItems();
            }
            catch (Exception e)
            {
                MessageUtils.ShowWarningClose(_pluginSettings.PluginName, e.Message);
                throw;
            }
        });

        /// <summary>
        /// Calls the async void variant, so this try block sees only exceptions raised before that
        /// method's first await; later exceptions do not reach this catch.
        /// </summary>
        public ICommand ResetGraphicOverridesCommand => new RelayCommand(() =>
        {
            try
            {
               ResetGraphicOverridesRevitTask();
            }
            catch (Exception e)
            {
                MessageUtils.ShowWarningClose(_pluginSettings.PluginName, e.Message);
                throw;
            }
        });

        /// <summary>
        /// Builds the two counter labels from LeftList and the filtered RightList, e.g. 3 chosen
        /// and 12 shown give labels ending in "3" and "12". IsLeftListEmpty and IsModeShow become
        /// true exactly when LeftList has items, and IsRightListEmpty when RightList has items.
        /// RightList must be non-null here, which InitializeWindow ensures.
        /// </summary>
        private void SetCountElements()
        {
            SelectedCircuits = SelectedCircuitsText + LeftList.Count.ToString();
            AllCircuits = AllCircuitsText + RightList.Count.ToString();

            if (LeftList.Count == 0)
            {
                IsLeftListEmpty = false;
                IsModeShow = false;
            }
            else
            {
                IsLeftListEmpty = true;
                IsModeShow = true;
            }

           IsRightListEmpty = RightList.Count != 0;
        }

        /// <summary>
        /// Synchronous variant that runs inside the _revitTask.Run delegates of the move and apply
        /// commands; it does nothing unless SelectElementsInPlanCommand left overrides in place.
        /// </summary>
        public void ResetGraphicOverrides()
        {
           
            if (!_isOverrideGraphicSettings) return;
            _selectedElementsService.ResetHalftoneSettings(_uIDoc);
            _isOverrideGraphicSettings = false;
            IsModeShow = true;
            IsModeNoShow = false;
        }

        /// <summary>
        /// Starts its own Revit task and, being async void, cannot be awaited by callers; the flags
        /// change only after the reset completes.
        /// </summary>
        public async void ResetGraphicOverridesRevitTask()
        {
            if (!_isOverrideGraphicSettings) return;
            await _revitTask.Run(_ => _selectedElementsService.ResetHalftoneSettings(_uIDoc));
            _isOverrideGraphicSettings = false;
            IsModeShow = true;
            IsModeNoShow = false;
        }
        /// <summary>
        /// Builds the initial state in a fixed order: plan selection into _elements and circuit
        /// names, enable flags and length, all electrical systems, the stored mode triple, then the
        /// two lists. The mode flags must be set after _elements is filled because Checked puts its
        /// count into the button captions.
        /// </summary>
        public void InitializeWindow()
        {
            try
            {
                var selectedCircuitsInLeftList = new List<string>();
                
                try
                {
                    // Сначала получаем первый набор выбранных элементов с плана
      var selectedElements = _selectedElementsService.GetSelectedElementsInPlan();
    
      // Добавляем участки линии (которые мы будем модифицировать)
      _elements.AddRange(selectedElements.GetTargetSegments());
    
      // Но также запоминаем их электросистемы
      selectedCircuitsInLeftList = _selectedElementsService.GetSelectedElementElectricalSystems(
      selectedElements.GetOtherMepElements());

                }
                catch (Autodesk.Revit.Exceptions.OperationCanceledException)
                {
                    // Revit's pick cancellation is rethrown as the .NET
                    // OperationCanceledException; it then passes through the outer catch, which
                    // shows its message and rethrows it to the constructor.
                    throw new System.OperationCanceledException();
                }
                
                
                if (_elements.Count == 0)
                {
                    IsSelectedElements = false;
                    IsSelectNewElements = true;
                }
                else
                {
                    IsSelectedElements = true;
                    IsSelectNewElements = true;
                    
                    // Sums CURVE_ELEM_LENGTH for each segment that has it, converted from Revit
                    // internal feet to meters; e.g. 32.8084 ft and 16.4042 ft give "15.00".
                    // Segments without the parameter add nothing.
                    double sumLineLength = 0.0;
                    foreach (var element in _elements)
                    {
                        if (element.get_Parameter(Autodesk.Revit.DB.BuiltInParameter.CURVE_ELEM_LENGTH) != null)
                        {
                            sumLineLength += Autodesk.Revit.DB.UnitUtils.ConvertFromInternalUnits(
                                element.get_Parameter(Autodesk.Revit.DB.BuiltInParameter.CURVE_ELEM_LENGTH)
                                    .AsDouble(), Autodesk.Revit.DB.UnitTypeId.Meters);
                        }
                    }

                    LineLength = $"Общая длина: {sumLineLength:0.00} м";
                }
                
                _selectedElementElectricalSystems = selectedCircuitsInLeftList;

                _electricalSystems = _selectedElementsService.GetElectricalSystems();

                // First requires a project information element; an empty collector throws
                // InvalidOperationException, which the outer catch reports and rethrows.
                _projectInformation = new Autodesk.Revit.DB.FilteredElementCollector(_doc)
                    .OfCategory(Autodesk.Revit.DB.BuiltInCategory.OST_ProjectInformation).ToElements().First();

                #region Чтение ExtensibleStorage и запись в список int _radioButtonsPosition

                // Without stored data, the default triple {1, 0, 0} (reset mode) is written to the
                // project information element immediately.
                if (!MainService.CheckExtensibleStorage(_projectInformation,
                        _pluginSettings.SchemaGuidForSetElectricalCircuitsInLineRadioButtonsPosition))
                {
                    _radioButtonsPosition = new List<int> { 1, 0, 0 };
                
                    MainService.WriteExtensibleStorage(_doc, _projectInformation,
                        _pluginSettings.SchemaGuidForSetElectricalCircuitsInLineRadioButtonsPosition,
                        _pluginSettings.SchemaNameForSetElectricalCircuitsInLineRadioButtonsPosition,
                        _pluginSettings.FieldNameForSetElectricalCircuitsInLineRadioButtonsPosition,
                        _radioButtonsPosition);
                }
                else
                {
                    _radioButtonsPosition = MainService.ReadExtensibleStorage(_projectInformation,
                            _pluginSettings.SchemaGuidForSetElectricalCircuitsInLineRadioButtonsPosition,
                            _pluginSettings.FieldNameForSetElectricalCircuitsInLineRadioButtonsPosition, true)
                        .ToList();

                    // A stored list shorter than three values falls back to the default; a longer
                    // one is kept and then matches no case in the switch below.
                    if (_radioButtonsPosition.Count < 3)
                    {
                        _radioButtonsPosition = new List<int> { 1, 0, 0 };
                    }
                }
                #endregion

                // The triple is joined into a key such as "0-1-0", and the order of the flag
                // assignments matters because each setter calls Checked. For "0-1-0",
                // IsCheckedReset false first makes Checked take the delete branch ({0, 0, 1}),
                // IsCheckedAdd true then sets {0, 1, 0}, and IsCheckedDelete false keeps it. A key
                // that matches no case sets no flag, keeps the stored list and leaves the captions
                // unset.
                var position = String.Join("-", _radioButtonsPosition);
                
                switch (position)
                {
                    case "1-0-0":
                        IsCheckedReset = true;
                        IsCheckedAdd = false;
                        IsCheckedDelete = false;
                        break;
                    case "0-1-0":
                        IsCheckedReset = false;
                        IsCheckedAdd = true;
                        IsCheckedDelete = false;
                        break;
                    case "0-0-1":
                        IsCheckedReset = false;
                        IsCheckedAdd = false;
                        IsCheckedDelete = true;
                        break;
                }

                // Systems whose name appears among the selection's circuit names start in
                // LeftList, and every other system goes to the pool. Matching is by name, so
                // systems that share a name land in the same list.
                if (_selectedElementElectricalSystems.Any())
                {
                    foreach (var electricalSystem in _electricalSystems)
                    {
                        if (_selectedElementElectricalSystems.Any(es => es == electricalSystem.Name))
                        {
                            LeftList.Add(new ElectricalCircuit(electricalSystem.Name, electricalSystem.Id.IntegerValue,
                                true, true));
                        }
                        else
                        {
                            var locked =  selectedCircuitsInLeftList.Any(s => s == electricalSystem.Name);
                            RightListGlobal.Add(new ElectricalCircuit(electricalSystem.Name,
                                electricalSystem.Id.IntegerValue, false, locked));
                        }
                    }
                }
                else
                {
                    foreach (var electricalSystem in _electricalSystems)
                    {
                        var locked =  selectedCircuitsInLeftList.Any(s => s == electricalSystem.Name);
                        RightListGlobal.Add(new ElectricalCircuit(electricalSystem.Name, electricalSystem.Id.IntegerValue,
                            false, locked));
                    }
                }
                
                // Both lists are rebuilt sorted by name before RightList is pointed at the pool
                // instance.
                LeftList = new ObservableCollection<ElectricalCircuit>(
                    LeftList.OrderBy(i => i.Name, new NaturalStringComparer()));

                RightListGlobal = new ObservableCollection<ElectricalCircuit>(
                    RightListGlobal.OrderBy(i => i.Name, new NaturalStringComparer()));
                
                RightList = RightListGlobal;

                // When the selection supplied circuit names, the pool is reordered by Selected
                // descending; OrderByDescending is stable, so name order is kept within each
                // group.
                if (selectedCircuitsInLeftList.Any())
                {
                    RightListGlobal = new ObservableCollection<ElectricalCircuit>(
                        RightListGlobal.OrderByDescending(i => i.Selected));
                    RightList = RightListGlobal;
                }
            }
            catch (Exception e)
            {
                MessageUtils.ShowWarningClose(_pluginSettings.PluginName, e.Message);
                throw;
            }
        }

        /// <summary>
        /// Derives the mode triple and the button captions from the flags, tested as reset, then
        /// add, then anything else as delete; with reset and add both false, the delete branch runs
        /// even when IsCheckedDelete is false. Captions include the segment count (4 segments give
        /// a caption ending in ": 4") or a no-segments text when _elements is empty. Backing fields
        /// are written directly, and the notifications are raised afterwards.
        /// </summary>
        public void Checked()
        {
            if (IsCheckedReset)
            {
                _radioButtonsPosition = new List<int> { 1, 0, 0 };
                _nameBottonSelected = _elements.Count == 0 ? "Нет выбранных участков" : $"Заменить цепи в выбранных участках: {_elements.Count}";
                _nameBottonNewSelect = "Выбрать новые участки и заменить цепи";
                RaisePropertyChanged("NameBottonSelected");
                RaisePropertyChanged("NameBottonNewSelect");
            }
            else if (IsCheckedAdd)
            {
                _radioButtonsPosition = new List<int> { 0, 1, 0 };
                _nameBottonSelected = _elements.Count == 0 ? "Нет выбранных участков" : $"Добавить цепи в выбранные участки: {_elements.Count}";
                _nameBottonNewSelect = "Выбрать новые участки и добавить цепи";
                RaisePropertyChanged("NameBottonSelected");
                RaisePropertyChanged("NameBottonNewSelect");
            }
            else
            {
                _radioButtonsPosition = new List<int> { 0, 0, 1 };
                _nameBottonSelected = _elements.Count == 0 ? "Нет выбранных участков" : $"Удалить цепи в выбранных участках: {_elements.Count}";
                _nameBottonNewSelect = "Выбрать новые участки и удалить цепи";
                RaisePropertyChanged("NameBottonSelected");
                RaisePropertyChanged("NameBottonNewSelect");
            }
        }
    }
}
