/*
 * Presents an about page whose click handlers either move to other pages through the inherited
 * Navigate helper with a null parameter, or hand the system launcher a URI carrying the current
 * app's store id.
 */
using MKey.Controls;
using System;
using System.Runtime.InteropServices.WindowsRuntime;
using Windows.Foundation;
using Windows.Foundation.Collections;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Controls.Primitives;
using Windows.UI.Xaml.Data;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Navigation;

namespace MKey.View
{
    public sealed partial class About_Page : BasePage
    {
        public About_Page()
        {
            this.InitializeComponent();
        }

        private void feedbackHB_Click(object sender, RoutedEventArgs e)
        {
            this.Navigate(typeof(Feedback_Page), null);
        }

        /// <summary>
        /// Handlers are async void because event handler signatures must return void; the
        /// launcher's result is awaited but discarded.
        /// </summary>
        private async void checkupdateHB_Click(object sender, RoutedEventArgs e)
        {
            await Windows.System.Launcher.LaunchUriAsync(new Uri("zune:navigate?appid=" + Windows.ApplicationModel.Store.CurrentApp.AppId.ToString()));
        }
        
        private void changemoblieHB_Click(object sender, RoutedEventArgs e)
        {
            this.Navigate(typeof(ChangeMoblie_Page), null);
        }

        private void aboutusHB_Click(object sender, RoutedEventArgs e)
        {
            this.Navigate(typeof(AboutUs_Page), null);
        }
    
        /// <summary>
        /// Same pattern as the update handler, using the reviewapp verb instead of navigate.
        /// </summary>
        private async void reviewHB_Click(object sender, RoutedEventArgs e)
        {
            await Windows.System.Launcher.LaunchUriAsync(new Uri("zune:reviewapp?appid=" + Windows.ApplicationModel.Store.CurrentApp.AppId.ToString()));
        }
    }
}
