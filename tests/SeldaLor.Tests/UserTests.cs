using System;
using System.Threading.Tasks;
using SeldaLor.User;
using Windows.UI.Xaml.Controls;
using Xunit;

namespace SeldaLor.Tests
{
    public class UserTests
    {
        [Fact]
        public async Task SignInChecksThePasswordAndFillsTheProfile()
        {
            await BackendHost.SetupAsync();
            BackendHost.Backend.AddAccount("alice", "secret1");

            var signIn = AuthenticationManager2.AuthenticateAsync().AsTask();
            var account = await Ui.Find<TextBox>("txtAccount");
            var password = await Ui.Find<TextBox>("txtPassword");
            var button = await Ui.Find<Button>("btnSignIn");
            var error = await Ui.Find<TextBlock>("txtSignInError");

            await Ui.Run(() => { account.PerformTyping("alice"); password.PerformTyping("wrong"); button.PerformClick(); });
            for (int i = 0; i < 100 && string.IsNullOrEmpty(error.Text); i++) await Task.Delay(50);
            Assert.Contains("Wrong account or password", error.Text);

            await Ui.Run(() => { password.PerformTyping("secret1"); button.PerformClick(); });
            var result = await Ui.WithTimeout(signIn);

            Assert.True(result.IsCompleted, result.ToString());
            Assert.True(AuthenticationManager2.UserProfile.IsSignedIn);
            Assert.Equal("alice", AuthenticationManager2.UserProfile.Account);
        }
    }
}
