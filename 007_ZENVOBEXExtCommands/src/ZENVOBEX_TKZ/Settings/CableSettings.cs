/*
 * Cable section of the settings: a Kk text value, the aluminium and copper cable tables and a
 * combo box list. All three collections start null.
 */
using System.Collections.ObjectModel;
using ZENVOBEX.ExtCommands.ZENVOBEX_TKZ.Models;

namespace ZENVOBEX.ExtCommands.ZENVOBEX_TKZ.Settings
{
    public class CableSettings
    {
        public string Kk { get; set; }
        public ObservableCollection<CableAluminum> AluminumCablesData { get; set; }
        public ObservableCollection<CableCuprum> CuprumCablesData { get; set; }
        public ObservableCollection<string> ComboBoxView { get; set; }
    }
}
