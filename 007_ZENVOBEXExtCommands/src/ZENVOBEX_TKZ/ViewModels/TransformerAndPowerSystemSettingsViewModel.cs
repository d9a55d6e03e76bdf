/*
 * Edits the transformer and power system settings. The constructor copies scalar values from a
 * TransformerAndPowerSystemSettings and shares its two transformer collections; row commands grow
 * or shrink those collections. CheckedTransformer fills ComboBoxView with names from whichever
 * table IsTransformer1Data selects, and toggling either transformer flag rebuilds that list.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using ZENVOBEX.ExtCommands.ZENVOBEX_TKZ.Models;
using ZENVOBEX.ExtCommands.ZENVOBEX_TKZ.Settings;

namespace ZENVOBEX.ExtCommands.ZENVOBEX_TKZ.ViewModels
{
    public class TransformerAndPowerSystemSettingsViewModel : ViewModelBase
    {
        public TransformerAndPowerSystemSettingsViewModel(TransformerAndPowerSystemSettings settings)
        {
            Title = "Настройки трансформатора и энергосистемы";
            // Strings and flags are copied, so editing them here leaves the settings object
            // unchanged. The two collections are shared references, so rows added or removed here
            // also appear in the settings. The collection that CheckedTransformer reads must be
            // non-null, or the constructor throws.
            Ik = settings.Ik;
            IsChekIkData = settings.IsChekIkData;
            IsChekSkData = settings.IsChekSkData;
            IsTransformer1Data = settings.IsTransformer1Data;
            IsTransformer2Data = settings.IsTransformer2Data;
            Sk = settings.Sk;
            Transformer1Data = settings.Transformer1Data;
            Transformer2Data = settings.Transformer2Data;
            Unn = settings.Unn;
            Uvn = settings.Uvn;
            // The flag setters above already ran CheckedTransformer, but before the tables were
            // assigned, so they built the list from the empty default collections. This call
            // rebuilds the list from the real rows.
            CheckedTransformer();
        }

        private ObservableCollection<string> _comboBoxView = new();

        public ICommand AddRowCommand1 => new RelayCommand(() =>
        {
            try
            {
                // A new row has an empty name and zeros for every figure. An exception, for
                // example from a null collection, is swallowed and nothing is added.
                Transformer1Data.Add(new Transformer1(string.Empty, 0, 0, 0, 0));
            }
            catch (Exception ex)
            {
            }
        });

        public ICommand AddRowCommand2 => new RelayCommand(() =>
        {
            try
            {
                // Same as AddRowCommand1, but for the Transformer2 table, with five zero values.
                Transformer2Data.Add(new Transformer2(string.Empty, 0, 0, 0, 0, 0));
            }
            catch (Exception ex)
            {
            }
        });

        public ObservableCollection<string> ComboBoxView
        {
            get => _comboBoxView;
            set
            {
                _comboBoxView = value;
                RaisePropertyChanged();
            }
        }

        public string Ik { get; set; }

        private bool _isChekIkData;

        public bool IsChekIkData
        {
            get => _isChekIkData;
            set
            {
                _isChekIkData = value;
                RaisePropertyChanged();
            }
        }

        private bool _isChekSkData;

        public bool IsChekSkData
        {
            get => _isChekSkData;
            set
            {
                _isChekSkData = value;
                // Passes the property name explicitly; this has the same effect as the
                // parameterless call used by the other setters.
                RaisePropertyChanged("IsChekSkData");
            }
        }

        private bool _isTransformer1Data;

        public bool IsTransformer1Data
        {
            get => _isTransformer1Data;
            set
            {
                _isTransformer1Data = value;
                RaisePropertyChanged();
                // Rebuilds ComboBoxView so its names follow the newly selected table.
                CheckedTransformer();
            }
        }

        private bool _isTransformer2Data;

        public bool IsTransformer2Data
        {
            get => _isTransformer2Data;
            set
            {
                _isTransformer2Data = value;
                RaisePropertyChanged();
                // Also rebuilds the list, although the list itself depends only on
                // IsTransformer1Data.
                CheckedTransformer();
            }
        }

        public ICommand RemoveRowCommand1 => new RelayCommand(() =>
        {
            try
            {
                // Removes the last row. On an empty table RemoveAt(-1) throws
                // ArgumentOutOfRangeException, which is caught, so the command then does nothing.
                Transformer1Data.RemoveAt(Transformer1Data.Count - 1);
            }
            catch (Exception ex)
            {
            }
        });

        public ICommand RemoveRowCommand2 => new RelayCommand(() =>
        {
            try
            {
                // Same as RemoveRowCommand1, but for the Transformer2 table.
                Transformer2Data.RemoveAt(Transformer2Data.Count - 1);
            }
            catch (Exception ex)
            {
            }
        });

        public string Sk { get; set; }
        public string Title { get; set; }

        private ObservableCollection<Transformer1> _transformer1Data = new();

        public ObservableCollection<Transformer1> Transformer1Data
        {
            get => _transformer1Data;
            set
            {
                _transformer1Data = value;
                RaisePropertyChanged();
            }
        }

        private ObservableCollection<Transformer2> _transformer2Data = new();

        public ObservableCollection<Transformer2> Transformer2Data
        {
            get => _transformer2Data;
            set
            {
                _transformer2Data = value;
                RaisePropertyChanged();
            }
        }

        public string Unn { get; set; }
        public string Uvn { get; set; }

        /// <summary>
        /// Assigns a fresh collection so bindings receive PropertyChanged. When IsTransformer1Data
        /// is true, the list holds the T1Name of each Transformer1 row; otherwise it holds the
        /// T2Name of each Transformer2 row, whatever IsTransformer2Data says. For example, two
        /// Transformer1 rows named T-1 and T-2 with the flag set give [T-1, T-2]. Adding, removing
        /// or renaming rows does not call this method, so the list refreshes only on a flag change
        /// or in the constructor.
        /// </summary>
        private void CheckedTransformer()
        {
            ComboBoxView = new ObservableCollection<string>();
            if (IsTransformer1Data)
            {
                foreach (var item in Transformer1Data)
                {
                    ComboBoxView.Add(item.T1Name);
                }
            }
            else
            {
                foreach (var item in Transformer2Data)
                {
                    ComboBoxView.Add(item.T2Name);
                }
            }
        }
    }
}
