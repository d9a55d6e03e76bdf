/*
 * Sets the view model as DataContext, closes the window on Escape, and reports confirmation
 * through a button.
 */
using System.Windows;
using System.Windows.Input;

namespace BIMTools.ExtCommands.BTS_ResetScheme
{
    public partial class BtsResetSchemeWindow : Window
    {
        public BtsResetSchemeWindow()
        {
            InitializeComponent();
            PreviewKeyDown += CloseEsc;
        }

        /// <summary>
        /// Chaining to the parameterless constructor runs InitializeComponent and attaches the
        /// Escape handler before DataContext is assigned.
        /// </summary>
        public BtsResetSchemeWindow(BTS_ResetSchemeVm context) : this()
        {
            DataContext = context;
        }
        private void CloseEsc(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape) { Close(); }
        }

        private void ButtonClick(object sender, RoutedEventArgs e)
        {
            // With ShowDialog, setting this closes the window and makes ShowDialog return true;
            // closing with Escape returns false.
            DialogResult = true;
        }
    }
}
