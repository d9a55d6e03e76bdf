/*
 * A WPF window that closes on Escape, first setting DialogResult to false only when it was opened
 * with ShowDialog, which it detects by reflection.
 */
using System.Windows;
using System.Windows.Input;

namespace BIMTools.ExtCommands.BTS_Mirrored
{
    public partial class MirroredView : Window
    {
        public MirroredView()
        {
            InitializeComponent();
        }

        private void MirroredView_KeyDown(object sender, KeyEventArgs e)
        {
            // Cho Esc đóng cửa sổ
            if (e.Key == Key.Escape)
            {
                // DialogResult may only be set on a modal window, so a modeless window skips this.
                if (IsModal()) DialogResult = false;
                try { Close(); } catch { }
            }
        }

        private bool IsModal()
        {
            var fi = typeof(Window).GetField("_showingAsDialog",
                System.Reflection.BindingFlags.Instance |
                System.Reflection.BindingFlags.NonPublic);
            // If the private field is missing, the window is treated as modeless.
            return fi != null && (bool)fi.GetValue(this)!;
        }
    }
}
