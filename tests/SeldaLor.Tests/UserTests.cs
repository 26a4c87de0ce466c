/*
 * Tests AuthenticationManager2's sign-in flows against the test backend by driving its screens:
 * password sign-in with a wrong and then a right password, phone sign-up with a code read from the
 * backend's records, a quick tourist account, cancelling a screen opened twice, and the cached
 * user id and cache file. Each test starts the flow's task first, then finds the screen's controls
 * and acts on them, and only then awaits the task, since it completes only after the user's input.
 * NewDeviceTests sits in its own collection and expects that no sign-in has yet written the cache
 * file.
 */
using System;
using System.Threading.Tasks;
using SeldaLor.User;
using Windows.Storage;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Xunit;

namespace SeldaLor.Tests
{
    /// <summary>Runs before any other sign-in, on the test run's empty local folder.</summary>
    [Collection("1 new device")]
    public class NewDeviceTests
    {
        [Fact]
        public async Task PhoneSignUpWithNoSavedUserSignsInAndWritesTheCache()
        {
            await BackendHost.SetupAsync();
            // Precondition: no cache file yet, so this has to run before any successful sign-in.
            Assert.Null(await ApplicationData.Current.LocalFolder.TryGetItemAsync(UserTests.CacheFile));

            var signIn = AuthenticationManager2.AuthenticateAsync().AsTask();
            var phoneIcon = await Ui.Find<FrameworkElement>("btnPhoneSignUp");
            var number = await Ui.Find<TextBox>("txtBindNumber");
            // The phone sign-up control is tapped as a FrameworkElement, not clicked as a Button.
            await Ui.Run(() => { phoneIcon.PerformTap(); number.PerformTyping("13800000001"); });
            await Ui.Press("btnGetCode");
            // The backend records each sent code as three space-separated fields, "code", the
            // number, then the code.
            await Ui.Until(() => BackendHost.Backend.Records.Exists(r => r.StartsWith("code 13800000001 ")));
            // Split(' ')[2] takes the third field, the code itself, from the matching record.
            var code = BackendHost.Backend.Records.Find(r => r.StartsWith("code 13800000001 ")).Split(' ')[2];
            await Ui.Run(() => ((TextBox)Ui.Root.FindName("txtCode")).PerformTyping(code));
            await Ui.Press("btnPhoneSignUpAndSignIn");
            var result = await Ui.WithTimeout(signIn);

            // Passing result.ToString() as the message shows the flow's outcome when it did not
            // complete.
            Assert.True(result.IsCompleted, result.ToString());
            Assert.Equal("13800000001", AuthenticationManager2.UserProfile.Account);
            // A successful sign-up must leave the cache file in the local folder.
            Assert.NotNull(await ApplicationData.Current.LocalFolder.TryGetItemAsync(UserTests.CacheFile));
        }
    }

    public class UserTests
    {
        /// <summary>
        /// Name of the local-folder file that holds the cached user; NewDeviceTests shares it.
        /// </summary>
        internal const string CacheFile = "05C684B7-E422-4BE3-B9FF-CE3474E5F9DC.oauth";

        [Fact]
        public async Task SignInChecksThePasswordAndFillsTheProfile()
        {
            await BackendHost.SetupAsync();
            BackendHost.Backend.AddAccount("bob", "secret2");

            var signIn = AuthenticationManager2.AuthenticateAsync().AsTask();
            var account = await Ui.Find<TextBox>("txtAccount");
            var password = await Ui.Find<TextBox>("txtPassword");
            var button = await Ui.Find<Button>("btnSignIn");
            // The error TextBlock is already present, empty, before any attempt.
            var error = await Ui.Find<TextBlock>("txtSignInError");

            await Ui.Run(() => { account.PerformTyping("bob"); password.PerformTyping("wrong"); button.PerformClick(); });
            // After a failed attempt the screen stays open, so the same signIn task can still
            // complete after the retry.
            await Ui.Until(() => !string.IsNullOrEmpty(error.Text));
            // The shown message ends with the backend's error code 30001.
            Assert.Equal("Wrong account or password (错误代码:30001)", error.Text);

            await Ui.Run(() => { password.PerformTyping("secret2"); button.PerformClick(); });
            var result = await Ui.WithTimeout(signIn);

            Assert.True(result.IsCompleted, result.ToString());
            Assert.Equal("bob", AuthenticationManager2.UserProfile.Account);
        }

        [Fact]
        public async Task AScreenOpenedTwiceClosesAndBothCallsAreAnswered()
        {
            await BackendHost.SetupAsync();

            var first = AuthenticationManager2.AuthenticateAsync().AsTask();
            var webPanel = await Ui.Find<Grid>("PriviniaSigninPanel");
            // Shows the web sign-in panel, then posts the page's LOGIN_CANCEL message; Run returns
            // once this dispatcher call has finished.
            await Ui.Run(() => { webPanel.Visibility = Visibility.Visible; ((WebView)Ui.Root.FindName("WebView")).PostMessage("{\"msg\":\"LOGIN_CANCEL\"}"); });
            Assert.Equal(Visibility.Collapsed, webPanel.Visibility);
            // A second call made after the cancel, and the first one, must both complete, whatever
            // the first call's state is.
            var second = AuthenticationManager2.AuthenticateAsync().AsTask();

            Assert.True((await Ui.WithTimeout(first)).IsCompleted);
            Assert.True((await Ui.WithTimeout(second)).IsCompleted);
        }

        [Fact]
        public async Task TheCachedUserIdIsReadAndUpdatedFromTheUiThread()
        {
            await BackendHost.SetupAsync();
            string id = null;

            // Reads and writes the cached id inside a dispatcher call, then writes the original
            // value back so later tests see it unchanged.
            var done = Ui.Run(() => { id = AuthenticationManager2.CachedUserId; AuthenticationManager2.UpdateCacheUserId("someone"); AuthenticationManager2.UpdateCacheUserId(id); });

            // WhenAny returns done only if the dispatcher call ends within 10 seconds; a call that
            // blocked on the UI thread would never finish.
            Assert.Same(done, await Task.WhenAny(done, Task.Delay(10000)));
            Assert.Equal(id, AuthenticationManager2.CachedUserId);
        }

        [Fact]
        public async Task NewQuickAccountIsMadeAndSignedIn()
        {
            await BackendHost.SetupAsync();

            var quick = AuthenticationManager2.NewAuthenticateAsync(new AuthenticationNavigationCommand()).AsTask();
            await Ui.Press("btnTouristSignIn");
            // Waits until the generated tourist account name is shown, so its text can be compared
            // after sign-in.
            var name = await Ui.Find<TextBlock>("tblTouristAccount", b => !string.IsNullOrEmpty(b.Text));
            await Ui.Press("btnTouristSignUp");
            await Ui.Find<Grid>("TouristSignInTipPanel", p => p.Visibility == Visibility.Visible);
            // Choosing not to save ends the flow; the account that was shown must be the one
            // signed in.
            await Ui.Press("btnTouristNotSave");
            var result = await Ui.WithTimeout(quick);

            Assert.True(result.IsCompleted, result.ToString());
            Assert.Equal(name.Text, AuthenticationManager2.UserProfile.Account);
        }

        [Fact]
        public async Task DeletingTheCachedUserRemovesItsFile()
        {
            await Ui.SignedInAsync();
            // A signed-in user must already have the cache file before deletion is tested.
            Assert.NotNull(await ApplicationData.Current.LocalFolder.TryGetItemAsync(CacheFile));

            await AuthenticationManager2.DeleteUserIntoCacheAsync();

            Assert.Null(await ApplicationData.Current.LocalFolder.TryGetItemAsync(CacheFile));
        }
    }
}
