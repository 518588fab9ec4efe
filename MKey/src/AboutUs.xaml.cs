/*
 * Shows the app's version and build number on an about page, and its three hyperlink buttons each
 * open a fixed web page in the system's default browser.
 */
using MKey.Common;
using RendaRa.Common;
using System;
using Windows.ApplicationModel.Resources;
using Windows.Globalization.Collation;
using Windows.System;
using Windows.UI;
using Windows.UI.Popups;
using Windows.UI.Text;
using Windows.UI.Xaml.Controls;

namespace MKey
{
    public sealed partial class AboutUs_Page : MKey.Controls.BasePage
    {
        public AboutUs_Page()
        {
            // InitializeComponent must run first so the named elements from the markup exist
            // before their Text is set.
            this.InitializeComponent();

            this.v.Text = RendaRaUtil.GetVersion();
            this.b.Text = RendaRaUtil.GetBuildNo();
        }

        private async void HyperlinkButton_Click(object sender, Windows.UI.Xaml.RoutedEventArgs e)
        {
            // LaunchUriAsync hands the address to the system and the page itself stays where it
            // is.
            await Windows.System.Launcher.LaunchUriAsync(new Uri("http://authenticator.example"));
        }

        private async void HyperlinkButton_Click_1(object sender, Windows.UI.Xaml.RoutedEventArgs e)
        {
            await Windows.System.Launcher.LaunchUriAsync(new Uri("http://authenticator.example/m/guide.html"));
        }

        private async void HyperlinkButton_Click_2(object sender, Windows.UI.Xaml.RoutedEventArgs e)
        {
            await Windows.System.Launcher.LaunchUriAsync(new Uri("http://authenticator.example/m/agreement.html"));
        }
    }
}
