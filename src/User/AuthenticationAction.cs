/*
 * What a sign-in flow did to the user, as DetectType works it out from the profile.
 */
namespace SeldaLor.User
{
    internal enum AuthenticationAction
    {
        None,
        SignIn,
        SignOut,
        Switch,
    }
}
