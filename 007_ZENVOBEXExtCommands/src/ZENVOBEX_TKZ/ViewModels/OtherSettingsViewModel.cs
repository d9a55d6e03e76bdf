/*
 * A WPF view model for editing five tables of short-circuit element settings, plus an Rd string
 * and a list of strings for a combo box. The constructor takes the tables and Rd from an
 * OtherSettings object. Each table has a matching pair of commands: AddRowCommandN appends a
 * default row to table N, and RemoveRowCommandN drops that table's last row. Because the tables
 * are the settings' own collections, the view edits OtherSettings directly and nothing copies
 * values back.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Input;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using ZENVOBEX.ExtCommands.ZENVOBEX_TKZ.Models;
using ZENVOBEX.ExtCommands.ZENVOBEX_TKZ.Settings;

namespace ZENVOBEX.ExtCommands.ZENVOBEX_TKZ.ViewModels
{
    public class OtherSettingsViewModel:ViewModelBase
    {
        /// <summary>
        /// Each assignment goes through a property setter, so it raises PropertyChanged; this
        /// happens before any view can have subscribed.
        /// </summary>
        public OtherSettingsViewModel(OtherSettings otherSettings)
        {
            Title = "Настройки элементов КЗ";

            // These assign the collections from otherSettings, not copies, so rows added or removed here
            // change the same collections held by otherSettings.
            BusbarData = otherSettings.BusbarData;
            CircuitBreakersData = otherSettings.CircuitBreakersData;
            ContactsCableData = otherSettings.ContactsCableData;
            CurrentTransformerData = otherSettings.CurrentTransformerData;
            // Rd is copied as a string, so editing Rd here does not update otherSettings.Rd.
            Rd = otherSettings.Rd;
            СontactsDeviceData = otherSettings.СontactsDeviceData;

        }
        /// <summary>
        /// Title and Rd have plain auto setters and raise no PropertyChanged, so a bound view only
        /// sees their values from when the binding is first read.
        /// </summary>
        public string Title { get; set; }

        public string Rd { get; set; }

        /// <summary>
        /// This empty collection exists only until the constructor replaces it with the settings'
        /// collection.
        /// </summary>
        ObservableCollection<CurrentTransformer> _currentTransformerData = new ObservableCollection<CurrentTransformer>();
        public ObservableCollection<CurrentTransformer> CurrentTransformerData
        {
            get => _currentTransformerData;
            set
            {
                _currentTransformerData = value;
                // The name passed must match the property name exactly, or bound views will not
                // refresh when the whole collection is replaced.
                RaisePropertyChanged("CurrentTransformerData");
            }
        }
        /// <summary>
        /// Each read of this getter builds a new RelayCommand, so the view gets a fresh instance
        /// every time it reads the property.
        /// </summary>
        public ICommand AddRowCommand1
        {
            get
            {
                return new RelayCommand(() =>
                {
                    try
                    {
                        // A new row starts as empty text and two zeros, for the user to fill in
                        // through the bound table.
                        CurrentTransformerData.Add(new CurrentTransformer(string.Empty, 0, 0));
                    }
                    catch (Exception e)
                    {
                        // The catch only rethrows the same exception with its stack intact, so
                        // errors reach the command's caller as if there were no try.
                        throw;
                    }
                });
            }
        }
        public ICommand RemoveRowCommand1
        {
            get
            {
                return new RelayCommand(() =>
                {
                    try
                    {
                        // On an empty table there is no row to remove, so nothing is done.
                        if (CurrentTransformerData.Count > 0)
                            CurrentTransformerData.RemoveAt(CurrentTransformerData.Count - 1);
                    }
                    catch (Exception e)
                    {
                        throw;
                    }
                });
            }
        }

        ObservableCollection<CircuitBreaker> _circuitBreakersData = new ObservableCollection<CircuitBreaker>();
        public ObservableCollection<CircuitBreaker> CircuitBreakersData
        {
            get => _circuitBreakersData;
            set
            {
                _circuitBreakersData = value;
                RaisePropertyChanged("CircuitBreakersData");
            }
        }
        public ICommand AddRowCommand2
        {
            get
            {
                return new RelayCommand(() =>
                {
                    try
                    {
                        // A new breaker row is all zeros.
                        CircuitBreakersData.Add(new CircuitBreaker(0, 0, 0));
                    }
                    catch (Exception e)
                    {
                        throw;
                    }
                });
            }
        }
        public ICommand RemoveRowCommand2
        {
            get
            {
                return new RelayCommand(() =>
                {
                    try
                    {
                        // There is no count check here, unlike the transformer table. On an empty
                        // table, Count - 1 is -1, RemoveAt throws ArgumentOutOfRangeException, and
                        // the catch rethrows it.
                        CircuitBreakersData.RemoveAt(CircuitBreakersData.Count - 1);
                    }
                    catch (Exception e)
                    {
                        throw;
                    }
                });
            }
        }

        ObservableCollection<Busbar> _busbarData = new ObservableCollection<Busbar>();
        public ObservableCollection<Busbar> BusbarData
        {
            get => _busbarData;
            set
            {
                _busbarData = value;
                RaisePropertyChanged("BusbarData");
            }
        }
        public ICommand AddRowCommand3
        {
            get
            {
                return new RelayCommand(() =>
                {
                    try
                    {
                        // A new busbar row is empty text followed by five zeros.
                        BusbarData.Add(new Busbar(string.Empty, 0, 0, 0,0,0));
                    }
                    catch (Exception e)
                    {
                        throw;
                    }
                });
            }
        }
        public ICommand RemoveRowCommand3
        {
            get
            {
                return new RelayCommand(() =>
                {
                    try
                    {
                        // With no rows, the index is -1 and RemoveAt throws. With three rows, the
                        // row at index 2 is removed.
                        BusbarData.RemoveAt(BusbarData.Count - 1);
                    }
                    catch (Exception e)
                    {
                        throw;
                    }
                });
            }
        }

        ObservableCollection<ContactsCable> _contactsCableData = new ObservableCollection<ContactsCable>();
        public ObservableCollection<ContactsCable> ContactsCableData
        {
            get => _contactsCableData;
            set
            {
                _contactsCableData = value;
                RaisePropertyChanged("ContactsCableData");
            }
        }
        public ICommand AddRowCommand4
        {
            get
            {
                return new RelayCommand(() =>
                {
                    try
                    {
                        // A new cable-contact row is two zeros.
                        ContactsCableData.Add(new ContactsCable(0, 0));
                    }
                    catch (Exception e)
                    {
                        throw;
                    }
                });
            }
        }
        public ICommand RemoveRowCommand4
        {
            get
            {
                return new RelayCommand(() =>
                {
                    try
                    {
                        // This always removes the last row, whatever row the view has selected. On
                        // an empty table it throws, as in the other tables without a guard.
                        ContactsCableData.RemoveAt(ContactsCableData.Count - 1);
                    }
                    catch (Exception e)
                    {
                        throw;
                    }
                });
            }
        }

        ObservableCollection<ContactsDevice> _contactsDeviceData = new ObservableCollection<ContactsDevice>();
        public ObservableCollection<ContactsDevice> СontactsDeviceData
        {
            get => _contactsDeviceData;
            set
            {
                _contactsDeviceData = value;
                // The raised name is spelled exactly like the property it belongs to, so the
                // property's first character must be kept as it is in any binding path.
                RaisePropertyChanged("СontactsDeviceData");
            }
        }
        public ICommand AddRowCommand5
        {
            get
            {
                return new RelayCommand(() =>
                {
                    try
                    {
                        // Rows are added to the collection shared with OtherSettings, so the new
                        // row is in the settings object at once.
                        СontactsDeviceData.Add(new ContactsDevice(0, 0));
                    }
                    catch (Exception e)
                    {
                        throw;
                    }
                });
            }
        }
        public ICommand RemoveRowCommand5
        {
            get
            {
                return new RelayCommand(() =>
                {
                    try
                    {
                        // On an empty device table, RemoveAt(-1) throws
                        // ArgumentOutOfRangeException, which the catch rethrows.
                        СontactsDeviceData.RemoveAt(СontactsDeviceData.Count - 1);
                    }
                    catch (Exception e)
                    {
                        throw;
                    }
                });
            }
        }

        /// <summary>
        /// The constructor never fills this list from the settings, so it stays empty until
        /// something assigns ComboBoxView or adds items to it.
        /// </summary>
        ObservableCollection<string> _comboBoxView = new ObservableCollection<string>();


        public ObservableCollection<string> ComboBoxView
        {
            get => _comboBoxView;
            set
            {
                _comboBoxView = value;
                // Replacing the list raises PropertyChanged so the combo box rebinds. Adding items
                // to the existing list notifies through the collection's own change events
                // instead.
                RaisePropertyChanged("ComboBoxView");
            }
        }
    }

    
}
