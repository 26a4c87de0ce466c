using System;
using System.Threading.Tasks;
using Windows.ApplicationModel.Core;
using Windows.UI.Core;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;

namespace SeldaLor.Tests
{
    /// <summary>The user's input, given on the UI thread, and the screens it finds in the window.</summary>
    static class Ui
    {
        internal static Task Run(Action action) =>
            CoreApplication.MainView.CoreWindow.Dispatcher.RunAsync(CoreDispatcherPriority.Normal, () => action()).AsTask();

        /// <summary>Waits for a screen's element to appear in the window.</summary>
        internal static async Task<T> Find<T>(string name) where T : class
        {
            for (int i = 0; i < 100; i++)
            {
                T found = null;
                await Run(() => found = (Window.Current.Content as FrameworkElement).FindName(name) as T);
                if (found != null) return found;
                await Task.Delay(50);
            }
            throw new TimeoutException(name + " did not appear");
        }

        internal static async Task<T> WithTimeout<T>(Task<T> task)
        {
            Assert(await Task.WhenAny(task, Task.Delay(10000)) == task, "the job did not finish");
            return await task;
        }

        static void Assert(bool condition, string message) { if (!condition) throw new TimeoutException(message); }
    }
}
