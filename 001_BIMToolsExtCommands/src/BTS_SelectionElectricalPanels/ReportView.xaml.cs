/*
 * Code-behind for the report window. The parameterless constructor builds the XAML content and
 * makes Escape close the window. The other constructor also attaches a ReportViewModel as the data
 * context.
 */
using System.Windows;
using BIMTools.ExtCommands.BTS_SelectionElectricalPanels.ViewModels;
using System.Windows.Input;

namespace BIMTools.ExtCommands.BTS_SelectionElectricalPanels
{
    /// <summary>
    /// Логика взаимодействия для ReportView.xaml
    /// </summary>
    public partial class ReportView
    {
        public ReportView()
        {
            InitializeComponent();

            PreviewKeyDown += CloseEsc;
        }

        /// <summary>
        /// Chaining to this() means InitializeComponent and the Escape handler are set up before
        /// the data context is assigned.
        /// </summary>
        public ReportView(ReportViewModel context) : this()
        {
            DataContext = context;
        }

        private void CloseEsc(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
                Close();
        }

        private void BtClick(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult closes a window that was opened with ShowDialog and reports
            // true to the caller; WPF throws if the window was not shown as a dialog.
            DialogResult = true;
        }

        private void Hyperlink_OnClick(object sender, RoutedEventArgs e)
        {
            // Dropping Topmost lets windows opened from the hyperlink appear in front of the
            // report.
            Topmost = false;
        }
    }
}
