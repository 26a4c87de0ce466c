/*
 * Creates a game control for a URI, shows it in the command's container, and re-raises the page's
 * ad requests as its own ShowAdvertisement event.
 */
using System;
using System.CodeDom.Compiler;
using System.Runtime.CompilerServices;
using SeldaLor.Bubble;
using Windows.Foundation;
using Windows.Foundation.Metadata;
using Windows.Storage;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Media;

namespace SeldaLor.Game
{
    public sealed class H5Launcher
    {
        public H5Launcher()
        {
        }

        public event EventHandler<RoutedEventArgs> ShowAdvertisement;

        public void Load(INavigationCommand command, string uri)
        {
            var h5Control = new H5();
            h5Control.LoadCommand(command, true, uri);
            h5Control.showAdvertisement += ShowAd;
            h5Control.Show();
        }

        private void ShowAd()
        {
            // The event is raised with a null sender and null arguments, so handlers cannot rely
            // on either.
            ShowAdvertisement?.Invoke(null, null);
        }
    }
}
