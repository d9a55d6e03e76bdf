/*
 * WPF window for electrical circuits that closes on Escape. It cancels the dialog result only when
 * shown modally, and it can be closed through IClosable. When the window closes, it asks its view
 * model to reset graphic overrides.
 */
using System;
using System.Windows.Input;
using BIMTools.ExtCommands.BTS_SetElectricalCircuitsInLine.Abstractions;
using BIMTools.ExtCommands.BTS_SetElectricalCircuitsInLine.ViewModels;

namespace BIMTools.ExtCommands.BTS_SetElectricalCircuitsInLine
{
    public partial class ElectricalCircuitsView : IClosable
    {
        public ElectricalCircuitsView()
        {
            InitializeComponent();
        }

        private void ElectricalCircuitsView_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                // WPF throws if DialogResult is set on a window not opened with ShowDialog, so it
                // is set only for modal windows.
                if (IsModal())
                    DialogResult = false;
                try
                {
                    Close();
                }
                catch
                {
                    // ignored
                }
            }
        }

        private bool IsModal()
        {
            // WPF has no public modal flag, so this reads Window's private field; if the field is
            // absent, the window counts as non-modal.
            var fi = typeof(System.Windows.Window).GetField(
                "_showingAsDialog",
                System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
            return fi != null && (bool)fi.GetValue(this);
        }

        private void ElectricalCircuitsView_Closed(object sender, EventArgs e)
        {
            // Runs after any close, whether by Escape, IClosable or the title bar.
            if (DataContext is ElectricalCircuitsViewModel vm)
            {
                vm.ResetGraphicOverridesRevitTask();
            }
        }

        void IClosable.Close() => this.Close();
    }
}
