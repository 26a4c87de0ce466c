using System;
using System.Threading.Tasks;
using SeldaLor.User;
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

        internal static FrameworkElement Root => (FrameworkElement)Window.Current.Content;

        /// <summary>Waits for a screen's element to appear in the window (and to be ready).</summary>
        internal static Task<T> Find<T>(string name, Func<T, bool> ready = null) where T : class =>
            Poll(() => Root.FindName(name) is T found && (ready == null || ready(found)) ? found : null, name);

        /// <summary>Waits for an unnamed element of the window that matches.</summary>
        internal static Task<T> FindFirst<T>(Func<T, bool> match) where T : class => Poll(() => First(Root, match), typeof(T).Name);

        static async Task<T> Poll<T>(Func<T> probe, string what) where T : class
        {
            for (int i = 0; i < 100; i++)
            {
                T found = null;
                await Run(() => found = probe());
                if (found != null) return found;
                await Task.Delay(50);
            }
            throw new TimeoutException(what + " did not appear");
        }

        /// <summary>The first element under (or at) the given one that matches.</summary>
        internal static T First<T>(DependencyObject element, Func<T, bool> match) where T : class
        {
            if (element is T found && match(found)) return found;
            for (int i = 0; i < Windows.UI.Xaml.Media.VisualTreeHelper.GetChildrenCount(element); i++)
                if (First(Windows.UI.Xaml.Media.VisualTreeHelper.GetChild(element, i), match) is T inner) return inner;
            return null;
        }

        internal static async Task Press(string name)
        {
            var button = await Find<Button>(name);
            await Run(() => button.PerformClick());
        }

        internal static async Task<T> WithTimeout<T>(Task<T> task)
        {
            if (await Task.WhenAny(task, Task.Delay(10000)) != task) throw new TimeoutException("the job did not finish");
            return await task;
        }

        internal static async Task Until(Func<bool> condition)
        {
            for (int i = 0; i < 100 && !condition(); i++) await Task.Delay(50);
        }

        /// <summary>A signed-in user for the jobs that need one: the user signs in on the sign-in screen.</summary>
        internal static async Task SignedInAsync()
        {
            await BackendHost.SetupAsync();
            if (AuthenticationManager2.UserProfile.IsSignedIn) return;
            BackendHost.Backend.AddAccount("alice", "secret1");
            var signIn = AuthenticationManager2.AuthenticateAsync().AsTask();
            var account = await Find<TextBox>("txtAccount");
            var password = await Find<TextBox>("txtPassword");
            await Run(() => { account.PerformTyping("alice"); password.PerformTyping("secret1"); ((Button)Root.FindName("btnSignIn")).PerformClick(); });
            Xunit.Assert.True((await WithTimeout(signIn)).IsCompleted);
        }
    }
}
