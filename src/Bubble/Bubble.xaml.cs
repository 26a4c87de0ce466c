/*
 * A floating button that the user can drag around its canvas or click to open content through
 * BubbleManager. ManipulationDelta sets the _drag flag and the next Click clears it, so releasing
 * a drag doesn't also open the content.
 */
using System.CodeDom.Compiler;
using SeldaLor.Utilities;
using Windows.Foundation;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Markup;

namespace SeldaLor.Bubble
{
    internal sealed partial class Bubble
    {
        /// <summary>
        /// Margin for the drag bounds; at -15 the button may extend 15 units past each canvas edge.
        /// </summary>
        private double _btnBorder;
        private object _popupContainer;

        private bool _drag;

        internal Bubble()
        {
            _btnBorder = -15;
            InitializeComponent();

            _Btn.ManipulationMode = ManipulationModes.TranslateX | ManipulationModes.TranslateY;
            _Btn.ManipulationDelta += _Btn_ManipulationDelta;
            _Btn.Click += _Btn_Click;
            _Btn.PointerEntered += _Btn_PointerEntered;
            _Btn.PointerExited += _Btn_PointerExited;
        }

        private void _Btn_PointerExited(object sender, PointerRoutedEventArgs e)
        {
        }

        private void _Btn_PointerEntered(object sender, PointerRoutedEventArgs e)
        {
        }

        private void _Btn_Click(object sender, RoutedEventArgs e)
        {
            if (_drag)
            {
                _drag = false;
                return;
            }

            BubbleManager.ShowBubbleContent();
        }

        internal void Show(object popupContainer = null)
        {
            Grid.SetRowSpan(this, 32768);
            Grid.SetColumnSpan(this, 32768);
            // 32768 is above the 32760 the game control uses, so the bubble stays on top of it in
            // a shared panel.
            Canvas.SetZIndex(this, 32768);

            _popupContainer = popupContainer;
            if (_popupContainer == null)
            {
                _popupContainer = VisualTreeExtensions.GetRoot();
            }

            var changed = _popupContainer.AddOrRemoveChild(this, false);
            if (changed)
            {
                
                    // Runs only when the control was newly added. With a top of 0 and a window 800
                    // high, the button lands at 300.
                    var top = Canvas.GetTop(_Btn) + Window.Current.Bounds.Height/2 - 100;
                    Canvas.SetTop(_Btn, top);
                
            }
        }

        private void _Btn_ManipulationDelta(object sender, ManipulationDeltaRoutedEventArgs e)
        {
            var button = sender as Button;
            if (button == null)
            {
                return;
            }
            if (System.Math.Abs(e.Delta.Translation.X) > 1 || System.Math.Abs(e.Delta.Translation.Y) > 1)
            {
                _drag = true;
            }

            var left = Canvas.GetLeft(button) + e.Delta.Translation.X;
            var top = Canvas.GetTop(button) + e.Delta.Translation.Y;

            // With a root 400 wide and a button 60 wide, left may range from -15 to 355. Each axis
            // is checked separately, so an out-of-range step on one axis is dropped while the
            // other still moves.
            if (left >= _btnBorder && left <= _Root.ActualWidth - button.ActualWidth - _btnBorder)
            {
                Canvas.SetLeft(button, left);
            }
            if (top >= _btnBorder && top <= _Root.ActualHeight - button.ActualHeight - _btnBorder)
            {
                Canvas.SetTop(button, top);
            }
        }
    }
}
