/*
 * Finds the panel that the SDK's pop-up screens join (the first panel inside the window's content,
 * through its frame and page), and adds a screen to a container or takes it away.
 */
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Media;

namespace SeldaLor.Utilities
{
    internal static class VisualTreeExtensions
    {
        internal static object GetRoot()
        {
            DependencyObject element = Window.Current.Content;
            while (element != null && !(element is Panel))
            {
                element = VisualTreeHelper.GetChildrenCount(element) > 0 ? VisualTreeHelper.GetChild(element, 0) : null;
            }
            return element;
        }

        /// <summary>
        /// True when the container's children changed: the child was added (not there before) or removed.
        /// </summary>
        internal static bool AddOrRemoveChild(this object container, UIElement child, bool remove)
        {
            var panel = container as Panel;
            if (panel == null)
            {
                return false;
            }
            if (remove)
            {
                return panel.Children.Remove(child);
            }
            if (panel.Children.Contains(child))
            {
                return false;
            }
            panel.Children.Add(child);
            return true;
        }
    }
}
