using BIMTools.ExtCommands.BTS_ImportDx.ViewModels;
using System.Windows;
using System.Windows.Input;
using Microsoft.Xaml.Behaviors;

namespace BIMTools.ExtCommands.BTS_ImportDx.Views
{
    /// <summary>
    /// Логика взаимодействия для FinalView.xaml
    /// </summary>
    public partial class FinalView : Window
    {
        public FinalView()
        {
            InitializeComponent();
            // Handled at preview level so Escape closes the window even while a grid cell or combo
            // box has focus.
            PreviewKeyDown += CloseEsc; //Регистрируем событие нажатия ESC
        }
        public FinalView(FinalViewModel context) : this()
        {
            DataContext = context;
        }

        /// <summary>
        /// Событие закрытия окна по нажатию ESC
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CloseEsc(object sender, KeyEventArgs e)//Событие закрытия окна по нажатию ESC
        {
            if (e.Key == Key.Escape)
                Close();
        }

        /// <summary>
        /// Закрытие окна по кнопке ок
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtClick(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult also closes a window opened with ShowDialog; Escape closes
            // without it, so the caller sees false.
            DialogResult = true;
        }

        /// <summary>
        /// Блокировка передвижения по ComboBox колёсиком мыши
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ComboBox_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // The wheel is blocked only while the list is closed, so scrolling the grid cannot
            // silently change a row's chosen family; an open list still scrolls.
            if (sender is System.Windows.Controls.ComboBox comboBox &&
            !comboBox.IsDropDownOpen)
            {
                e.Handled = true;
            }
        }
    }
    /// <summary>
    /// Swallows the wheel event on the attached element and re-raises it as a bubbling MouseWheel,
    /// so a parent such as the grid scrolls instead.
    /// </summary>
    public sealed class IgnoreMouseWheelBehavior : Behavior<UIElement>
    {
        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.PreviewMouseWheel += AssociatedObject_PreviewMouseWheel;
        }

        protected override void OnDetaching()
        {
            AssociatedObject.PreviewMouseWheel -= AssociatedObject_PreviewMouseWheel;
            base.OnDetaching();
        }

        private void AssociatedObject_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            e.Handled = true;
            // A fresh args object is needed because the original is already marked handled and
            // routed as the preview event.
            var e2 = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta)
            {
                RoutedEvent = UIElement.MouseWheelEvent
            };
            AssociatedObject.RaiseEvent(e2);
        }
    }
}
