/*
 * Binds an account to this key: it checks that a name and password were entered, hashes the
 * password with MD5, and passes it with the toggle state and description to the binding view model
 * while a progress indicator shows. An optional "From_Page" parameter decides the back-button
 * behaviour, which is reset on leaving the page. Switching the toggle off opens a dialog that can
 * turn it back on. The name box suggests email addresses built from the text before any '@' plus
 * each common host.
 */
using GalaSoft.MvvmLight.Ioc;
using MKey.Common;
using MKey.Controls;
using MKey.ViewModel;
using RendaRa.Common;
using RendaRa.Encryption;
using System;
using System.Collections.Generic;
using System.Linq;
using Windows.UI.Popups;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;

namespace MKey
{
    public sealed partial class Activation_Binding_Page : BasePage
    {

        /// <summary>
        /// Stays null when the page was opened without a "From_Page" parameter; it is passed on to
        /// the binding call as given.
        /// </summary>
        private BasePage From_Page = null;

        protected override void SetupUIUsingApi()
        {
			From_Page = this.GetParameter<BasePage>("From_Page", null);

			// With no source page, the back button goes to PivotPage instead of the default back
			// behaviour.
			if (From_Page == null)
                App.BackPressedAction = () => Frame.Navigate(typeof(PivotPage));    
        }
        
        protected override void OnNavigatedFrom(Windows.UI.Xaml.Navigation.NavigationEventArgs e)
        {
            base.OnNavigatedFrom(e);
            // Cleared so the back-button override set in SetupUIUsingApi does not apply on other
            // pages.
            App.BackPressedAction = null;
        }

        public Activation_Binding_Page()
        {
            this.InitializeComponent();
            this.Loaded += Activation_Binding_Page_Loaded;
        }

        private void Activation_Binding_Page_Loaded(object sender, RoutedEventArgs e)
        {
            ekeyTS.Toggled += ToggleSwitch_Toggled;
        }

        private async void ToggleSwitch_Toggled(object sender, RoutedEventArgs e)
        {
            if (!ekeyTS.IsOn)
            {
                var ms = new MessageDialog("不开启动态密码验证，将不能用本将军令密保登录藏宝阁及领取相应游戏奖励等。");

                var btnOK = new UICommand { Label = "重新考虑下", Id = "0" };
                var btnCancel = new UICommand { Label = "我知道了", Id = "1" };

                ms.Commands.Add(btnCancel);
                ms.Commands.Add(btnOK);

                var res = await ms.ShowAsync();

                // Only the button with Id "0" sets the toggle back on; the other button leaves it
                // off.
                if (res == btnOK)
                {
                    ekeyTS.IsOn = true;
                }
            }

        }

        private async void nextBt_Click(object sender, RoutedEventArgs e)
        {
            if (userTB.Text == "")
            {
                await new MessageDialog("请输入网易帐号").ShowAsync();
                return;

            }
            if (passwordPB.Password == "")
            {
                await new MessageDialog("请输入密码").ShowAsync();
                return;
            }
            var ctrlProgress = Util.ShowProgress("正在绑定", this);
            // Only the 32-character MD5 text of the password is sent, never the typed password.
            var pwMd5 = Crypto.MD5Str32(passwordPB.Password);
            string userName = userTB.Text;
            bool ekeyTSIsOn = ekeyTS.IsOn;
			string descTBText = descTB.Text;

            var ret = await ViewModelLocator.Binding.Binding(this, From_Page, userName, pwMd5, ekeyTSIsOn, descTBText, null, "", "","");
            // Runs only after the binding call's await returns, so the indicator covers the whole
            // request.
            Util.HideProgress(ctrlProgress);
        }

        private void bar_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            descTB.Focus(Windows.UI.Xaml.FocusState.Programmatic);
        }

        private void HyperlinkButton_Click(object sender, RoutedEventArgs e)
        {
            Navigate(typeof(View.Binding_Help_Page), null);
        }

        private bool chosen = false;

        private void UserName_TextChanged(AutoSuggestBox sender, AutoSuggestBoxTextChangedEventArgs args)
        {
            // Skips one rebuild after a suggestion is picked, so the list is not rebuilt for the
            // chosen address.
            if (chosen) { chosen = false; return; }

            if (userTB.Text == "")
            {
                userTB.ItemsSource = null;
                return;
            }
            List<string> hints = new List<string>();

            var indexAT = userTB.Text.IndexOf('@');
            // With no '@' the whole text is the name. For "abc@16", name is "abc", and a host is
            // kept only if "abc@host" contains "abc@16", ignoring case.
            if (indexAT < 0) indexAT = userTB.Text.Length;

            var name = userTB.Text.Substring(0, indexAT);
            foreach (var host in RendaRaUtil.CommonEmailHosts)
            {
                var w = name + "@" + host;

                // A candidate is skipped if the list already holds it, ignoring case.
                if (!hints.Contains(w, StringComparer.CurrentCultureIgnoreCase))
                    if (w.ToLower().Contains(userTB.Text.ToLower()))
                    {
                        hints.Add(w);
                    }
            }

            userTB.ItemsSource = hints;

        }

        private void UserName_SuggestionChosen(AutoSuggestBox sender, AutoSuggestBoxSuggestionChosenEventArgs args)
        {
            // SuggestionChosen comes before the text changes; choosing the text already there
            // changes nothing, so nothing is to be skipped.
            chosen = (args.SelectedItem as string) != sender.Text;
        }

    }
}
