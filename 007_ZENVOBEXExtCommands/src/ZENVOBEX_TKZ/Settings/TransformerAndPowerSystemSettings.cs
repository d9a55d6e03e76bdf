/*
 * Transformer and power system section: Ik, Sk, Unn and Uvn held as text, check flags for the Ik
 * and Sk data and for each transformer table, the two tables and a combo box list. The collections
 * start null.
 */
using System.Collections.ObjectModel;
using ZENVOBEX.ExtCommands.ZENVOBEX_TKZ.Models;

namespace ZENVOBEX.ExtCommands.ZENVOBEX_TKZ.Settings
{
    public class TransformerAndPowerSystemSettings
    {
        public string Ik { get; set; }
        public bool IsChekIkData { get; set; }
        public bool IsChekSkData { get; set; }
        public bool IsTransformer1Data { get; set; }
        public bool IsTransformer2Data { get; set; }
        public string Sk { get; set; }
        public ObservableCollection<Transformer1> Transformer1Data { get; set; }
        public ObservableCollection<Transformer2> Transformer2Data { get; set; }
        public string Unn { get; set; }
        public string Uvn { get; set; }
        public ObservableCollection<string> ComboBoxView { get; set; }
    }
}
