/*
 * Groups the remaining settings tables: busbars, circuit breakers, cable contacts, device contacts
 * and current transformers, plus an Rd text value and a combo box list. Every collection starts
 * null, so code reading a fresh instance must check before iterating.
 */
using System.Collections.ObjectModel;
using ZENVOBEX.ExtCommands.ZENVOBEX_TKZ.Models;

namespace ZENVOBEX.ExtCommands.ZENVOBEX_TKZ.Settings
{
    public class OtherSettings
    {
        public ObservableCollection<Busbar> BusbarData { get; set; }
        public ObservableCollection<CircuitBreaker> CircuitBreakersData { get; set; }
        public ObservableCollection<ContactsCable> ContactsCableData { get; set; }
        public ObservableCollection<CurrentTransformer> CurrentTransformerData { get; set; }
        
        public string Rd { get; set; }
        public ObservableCollection<ContactsDevice> СontactsDeviceData { get; set; }
        public ObservableCollection<string> ComboBoxView { get; set; }
    }
}
