/*
 * Backs a WPF window built on MvvmLight: each Out/In parameter name and each option flag is a
 * bindable property whose setter raises PropertyChanged. The constructor copies a GetTaskSettings
 * object into these properties, using one of two layouts picked by how many parameter pairs it
 * holds. It also builds the RevitLinks list and keeps IsRevitLink in step with whether any link is
 * selected. SetSettingsByDefault overwrites every name and flag from the DefaultSettings JSON, and
 * IsSelectAll pushes its value to the four main flags through CheckedSelectAll.
 */
using BIMTools.ExtCommands.BTS_GetTask.Models;
using BIMTools.ExtCommands.BTS_GetTask.Settings;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Miratia.Common;

namespace BIMTools.ExtCommands.BTS_GetTask.ViewModels
{
    public class SelectedViewModel : ViewModelBase
    {
        /// <summary>
        /// True while at least one entry of RevitLinks has Selected set; it is updated only by the
        /// handlers attached in the constructor.
        /// </summary>
        private bool _isRevitLink;
        private FamilyParameterData _familyParameterNames;
        /// <summary>
        /// Kept after construction so the SetSettingsByDefault command can read DefaultSettings
        /// from it.
        /// </summary>
        private GetTaskSettings _getTaskSettings;
        private string _inParameterNameCoefficientPower;
        private string _inParameterNameElectricalPower;
        private string _inParameterNameLoadName;
        private string _inParameterNameNumOfPoles;
        private string _inParameterNameOther1;
        private string _inParameterNameOther2;
        private bool _isAllowLightingFixtures;
        private bool _isCoefficientPower;
        private bool _isDelNoIdSearch;
        private bool _isElectricalPower;
        private bool _isInsertByConnectors;
        private bool _isLoadName;
        private bool _isNumOfPoles;
        private bool _isOther1;
        private bool _isOther2;
        private bool _isSelectAll;
        private string _outParameterNameCoefficientPower;
        private string _outParameterNameElectricalPower;
        private string _outParameterNameLoadName;
        private string _outParameterNameNumOfPoles;
        private string _outParameterNameOther1;
        private string _outParameterNameOther2;
        /// <summary>
        /// Filled once in the constructor, one RevitLink per name in the order given; duplicate
        /// names become separate entries.
        /// </summary>
        public ObservableCollection<RevitLink> RevitLinks { get; set; } = [];

        /// <summary>
        /// getTaskSettings must hold at least four pairs, each with two elements, plus a matching
        /// number of flags (nine or seven, depending on the branch below), and familyParameterData
        /// must not be null because Voltage is read from it in both branches.
        /// </summary>
        public SelectedViewModel(string caption, List<string> revitLinkNames, GetTaskSettings getTaskSettings,
            FamilyParameterData familyParameterData)
        {
            Title = caption;
            _getTaskSettings = getTaskSettings;
            _familyParameterNames = familyParameterData;

            // Example: the default JSON has six pairs, so Count 6 > 4 selects this branch, which
            // reads pair indices 0 through 5 and flag indices 0 through 8. It therefore needs at
            // least six pairs and nine flags. A settings object with exactly four pairs goes to
            // the else branch.
            if (_getTaskSettings.ParameterPairNames.Count > 4)
            {
                // In every pair, element [0] feeds the Out name and element [1] feeds the In name.
                OutParameterNameElectricalPower = getTaskSettings.ParameterPairNames[0][0];
                InParameterNameElectricalPower = getTaskSettings.ParameterPairNames[0][1];
                OutParameterNameCoefficientPower = getTaskSettings.ParameterPairNames[1][0];
                InParameterNameCoefficientPower = getTaskSettings.ParameterPairNames[1][1];
                OutParameterNameNumOfPoles = getTaskSettings.ParameterPairNames[2][0];
                InParameterNameNumOfPoles = getTaskSettings.ParameterPairNames[2][1];
                OutParameterNameLoadName = getTaskSettings.ParameterPairNames[3][0];
                InParameterNameLoadName = getTaskSettings.ParameterPairNames[3][1];
                OutParameterNameOther1 = getTaskSettings.ParameterPairNames[4][0];
                InParameterNameOther1 = getTaskSettings.ParameterPairNames[4][1];
                OutParameterNameOther2 = getTaskSettings.ParameterPairNames[5][0];
                InParameterNameOther2 = getTaskSettings.ParameterPairNames[5][1];
                // The voltage name comes from the family parameter data, not from the saved pairs,
                // and is set the same way in both branches.
                InParameterNameVoltage = familyParameterData.Voltage;
                
                IsElectricalPower = getTaskSettings.CheckBoxesPosition[0];
                IsCoefficientPower = getTaskSettings.CheckBoxesPosition[1];
                IsNumOfPoles = getTaskSettings.CheckBoxesPosition[2];
                IsLoadName = getTaskSettings.CheckBoxesPosition[3];
                IsOther1 = getTaskSettings.CheckBoxesPosition[4];
                IsOther2 = getTaskSettings.CheckBoxesPosition[5];
                IsInsertByConnectors = getTaskSettings.CheckBoxesPosition[6];
                IsAllowLightingFixtures = getTaskSettings.CheckBoxesPosition[7];
                IsDelNoIdSearch = getTaskSettings.CheckBoxesPosition[8];
            }
            else
            {
                // Four-pair layout: Other1 and Other2 are not assigned, so their names stay null
                // and their flags stay false.
                OutParameterNameElectricalPower = getTaskSettings.ParameterPairNames[0][0];
                InParameterNameElectricalPower = getTaskSettings.ParameterPairNames[0][1];
                OutParameterNameCoefficientPower = getTaskSettings.ParameterPairNames[1][0];
                InParameterNameCoefficientPower = getTaskSettings.ParameterPairNames[1][1];
                OutParameterNameNumOfPoles = getTaskSettings.ParameterPairNames[2][0];
                InParameterNameNumOfPoles = getTaskSettings.ParameterPairNames[2][1];
                OutParameterNameLoadName = getTaskSettings.ParameterPairNames[3][0];
                InParameterNameLoadName = getTaskSettings.ParameterPairNames[3][1];
                InParameterNameVoltage = familyParameterData.Voltage;
                
                IsElectricalPower = getTaskSettings.CheckBoxesPosition[0];
                IsCoefficientPower = getTaskSettings.CheckBoxesPosition[1];
                IsNumOfPoles = getTaskSettings.CheckBoxesPosition[2];
                IsLoadName = getTaskSettings.CheckBoxesPosition[3];
                // In the seven-flag layout the last three options sit at indices 4, 5 and 6
                // instead of 6, 7 and 8. For example, [true,true,true,true,false,true,false] turns
                // on only AllowLightingFixtures among the options.
                IsInsertByConnectors = getTaskSettings.CheckBoxesPosition[4];
                IsAllowLightingFixtures = getTaskSettings.CheckBoxesPosition[5];
                IsDelNoIdSearch = getTaskSettings.CheckBoxesPosition[6];
            }

            foreach (var item in revitLinkNames)
            {
                RevitLinks.Add(new RevitLink(item));
            }

            // Handlers are attached only after every link is added, and only to links present now;
            // an entry added to RevitLinks later gets no handler.
            foreach (var item in RevitLinks)
            {
                item.PropertyChanged += (o, eventArgs) =>
                {
                    // Only changes to Selected trigger a recount. Any rescans the whole
                    // collection, so deselecting one link leaves IsRevitLink true if another link
                    // is still selected.
                    if (eventArgs.PropertyName == nameof(RevitLink.Selected))
                    {
                        IsRevitLink = RevitLinks.Any(x => x.Selected);
                    }
                };
            }
        }
        
        /// <summary>
        /// Like the other name and flag setters below, this setter stores the value and raises
        /// PropertyChanged every time, even when the value is unchanged.
        /// </summary>
        public string InParameterNameCoefficientPower
        {
            get => _inParameterNameCoefficientPower;
            set
            {
                _inParameterNameCoefficientPower = value;
                RaisePropertyChanged(nameof(InParameterNameCoefficientPower));
            }
        }

        public string InParameterNameElectricalPower
        {
            get => _inParameterNameElectricalPower;
            set
            {
                _inParameterNameElectricalPower = value;
                RaisePropertyChanged(nameof(InParameterNameElectricalPower));
            }
        }

        public string InParameterNameLoadName
        {
            get => _inParameterNameLoadName;
            set
            {
                _inParameterNameLoadName = value;
                RaisePropertyChanged(nameof(InParameterNameLoadName));
            }
        }

        public string InParameterNameNumOfPoles
        {
            get => _inParameterNameNumOfPoles;
            set
            {
                _inParameterNameNumOfPoles = value;
                RaisePropertyChanged(nameof(InParameterNameNumOfPoles));
            }
        }

        public string InParameterNameOther1
        {
            get => _inParameterNameOther1;
            set
            {
                _inParameterNameOther1 = value;
                RaisePropertyChanged(nameof(InParameterNameOther1));
            }
        }

        public string InParameterNameOther2
        {
            get => _inParameterNameOther2;
            set
            {
                _inParameterNameOther2 = value;
                RaisePropertyChanged(nameof(InParameterNameOther2));
            }
        }

        /// <summary>
        /// Plain auto-property with no change notification, so a bound control shows the value
        /// present when the binding first reads it.
        /// </summary>
        public string InParameterNameVoltage { get; set; }

        public bool IsAllowLightingFixtures
        {
            get => _isAllowLightingFixtures;
            set
            {
                _isAllowLightingFixtures = value;
                RaisePropertyChanged(nameof(IsAllowLightingFixtures));
            }
        }
        
        public bool IsCoefficientPower
        {
            get => _isCoefficientPower;
            set
            {
                _isCoefficientPower = value;
                RaisePropertyChanged(nameof(IsCoefficientPower));
            }
        }

        public bool IsDelNoIdSearch
        {
            get => _isDelNoIdSearch;
            set
            {
                _isDelNoIdSearch = value;
                RaisePropertyChanged(nameof(IsDelNoIdSearch));
            }
        }

        public bool IsElectricalPower
        {
            get => _isElectricalPower;
            set
            {
                _isElectricalPower = value;
                RaisePropertyChanged(nameof(IsElectricalPower));
            }
        }

        public bool IsInsertByConnectors
        {
            get => _isInsertByConnectors;
            set
            {
                _isInsertByConnectors = value;
                RaisePropertyChanged(nameof(IsInsertByConnectors));
            }
        }

        public bool IsLoadName
        {
            get => _isLoadName;
            set
            {
                _isLoadName = value;
                RaisePropertyChanged(nameof(IsLoadName));
            }
        }

        public bool IsNumOfPoles
        {
            get => _isNumOfPoles;
            set
            {
                _isNumOfPoles = value;
                RaisePropertyChanged(nameof(IsNumOfPoles));
            }
        }

        public bool IsOther1
        {
            get => _isOther1;
            set
            {
                _isOther1 = value;
                RaisePropertyChanged(nameof(IsOther1));
            }
        }

        public bool IsOther2
        {
            get => _isOther2;
            set
            {
                _isOther2 = value;
                RaisePropertyChanged(nameof(IsOther2));
            }
        }

        public bool IsRevitLink
        {
            get => _isRevitLink;
            set
            {
                _isRevitLink = value;
                RaisePropertyChanged(nameof(IsRevitLink));
            }
        }

        /// <summary>
        /// Unlike the other flags, this setter raises no PropertyChanged for itself. It hands its
        /// value to CheckedSelectAll, whose assignments each raise their own notification.
        /// </summary>
        public bool IsSelectAll
        {
            get => _isSelectAll;
            set
            {
                _isSelectAll = value;
                CheckedSelectAll();
            }
        }

        public string OutParameterNameCoefficientPower
        {
            get => _outParameterNameCoefficientPower;
            set
            {
                _outParameterNameCoefficientPower = value;
                RaisePropertyChanged(nameof(OutParameterNameCoefficientPower));
            }
        }

        public string OutParameterNameElectricalPower
        {
            get => _outParameterNameElectricalPower;
            set
            {
                _outParameterNameElectricalPower = value;
                RaisePropertyChanged(nameof(OutParameterNameElectricalPower));
            }
        }

        public string OutParameterNameLoadName
        {
            get => _outParameterNameLoadName;
            set
            {
                _outParameterNameLoadName = value;
                RaisePropertyChanged(nameof(OutParameterNameLoadName));
            }
        }

        public string OutParameterNameNumOfPoles
        {
            get => _outParameterNameNumOfPoles;
            set
            {
                _outParameterNameNumOfPoles = value;
                RaisePropertyChanged(nameof(OutParameterNameNumOfPoles));
            }
        }

        public string OutParameterNameOther1
        {
            get => _outParameterNameOther1;
            set
            {
                _outParameterNameOther1 = value;
                RaisePropertyChanged(nameof(OutParameterNameOther1));
            }
        }

        public string OutParameterNameOther2
        {
            get => _outParameterNameOther2;
            set
            {
                _outParameterNameOther2 = value;
                RaisePropertyChanged(nameof(OutParameterNameOther2));
            }
        }

        /// <summary>
        /// The getter builds a new RelayCommand on every read. Each run parses the fixed
        /// DefaultSettings text rather than the lists of the settings object passed in, so it
        /// always uses the six-pair, nine-flag layout.
        /// </summary>
        public ICommand SetSettingsByDefault
        {
            get => new RelayCommand(() =>
            {
                try
                {
                    // With the default JSON, the first four pairs set matching Out and In names,
                    // the two Other pairs become null, and the first four flags become true while
                    // the other five become false.
                    var defaultGetTaskSettings =
                        JsonConvert.DeserializeObject<GetTaskSettings>(_getTaskSettings.DefaultSettings);
                    OutParameterNameElectricalPower = defaultGetTaskSettings.ParameterPairNames[0][0];
                    InParameterNameElectricalPower = defaultGetTaskSettings.ParameterPairNames[0][1];

                    OutParameterNameCoefficientPower = defaultGetTaskSettings.ParameterPairNames[1][0];
                    InParameterNameCoefficientPower = defaultGetTaskSettings.ParameterPairNames[1][1];

                    OutParameterNameNumOfPoles = defaultGetTaskSettings.ParameterPairNames[2][0];
                    InParameterNameNumOfPoles = defaultGetTaskSettings.ParameterPairNames[2][1];

                    OutParameterNameLoadName = defaultGetTaskSettings.ParameterPairNames[3][0];
                    InParameterNameLoadName = defaultGetTaskSettings.ParameterPairNames[3][1];

                    OutParameterNameOther1 = defaultGetTaskSettings.ParameterPairNames[4][0];
                    InParameterNameOther1 = defaultGetTaskSettings.ParameterPairNames[4][1];

                    OutParameterNameOther2 = defaultGetTaskSettings.ParameterPairNames[5][0];
                    InParameterNameOther2 = defaultGetTaskSettings.ParameterPairNames[5][1];

                    IsElectricalPower = defaultGetTaskSettings.CheckBoxesPosition[0];
                    IsCoefficientPower = defaultGetTaskSettings.CheckBoxesPosition[1];
                    IsNumOfPoles = defaultGetTaskSettings.CheckBoxesPosition[2];
                    IsLoadName = defaultGetTaskSettings.CheckBoxesPosition[3];
                    IsOther1 = defaultGetTaskSettings.CheckBoxesPosition[4];
                    IsOther2 = defaultGetTaskSettings.CheckBoxesPosition[5];
                    IsInsertByConnectors = defaultGetTaskSettings.CheckBoxesPosition[6];
                    IsAllowLightingFixtures = defaultGetTaskSettings.CheckBoxesPosition[7];
                    IsDelNoIdSearch = defaultGetTaskSettings.CheckBoxesPosition[8];
                }
                catch (Exception)
                {
                    // The caught exception is rethrown unchanged, so a parse or index error
                    // reaches whatever executed the command, with its original stack trace.
                    throw;
                }
            });
        }

        /// <summary>
        /// Set from the caption in the constructor; it has no change notification.
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// Copies IsSelectAll into the four main flags only. Other1, Other2, InsertByConnectors,
        /// AllowLightingFixtures and DelNoIdSearch keep their values, so selecting all does not
        /// turn on the extra options.
        /// </summary>
        public void CheckedSelectAll()
        {
            IsElectricalPower = IsSelectAll;
            IsCoefficientPower = IsSelectAll;
            IsNumOfPoles = IsSelectAll;
            IsLoadName = IsSelectAll;
        }
    }
}
