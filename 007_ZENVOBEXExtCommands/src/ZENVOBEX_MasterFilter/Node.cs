/*
 * A tree item with a label, a check flag read back by Checked, and child items.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;

namespace ZENVOBEX.ExtCommands.ZENVOBEX_MasterFilter
{
    public class Node
    {
        public string Name { get; set; }

        public bool IsChecked { get; set; }

        public ObservableCollection<Node> Nodes { get; set; }
    }
}
