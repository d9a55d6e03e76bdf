// Stand-in of Microsoft.Xaml.Behaviors.Wpf, which is not served here: a behavior attached to one
// WPF element, which it sees as AssociatedObject between OnAttached and OnDetaching.
using System.Windows;

namespace Microsoft.Xaml.Behaviors
{
    public abstract class Behavior<T> : DependencyObject where T : DependencyObject
    {
        protected T AssociatedObject { get; private set; }

        protected virtual void OnAttached() { }

        protected virtual void OnDetaching() { }
    }
}
