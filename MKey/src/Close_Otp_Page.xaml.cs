/*
 * Collects an account name and password, asks the user to confirm, then passes the MD5-hashed
 * password and the bound account's description to the shared binding view model to turn off
 * dynamic-code verification. The originating pivot page and the bound account arrive as navigation
 * parameters read in SetupUIUsingApi, and the click handler relies on both. The account box
 * suggests email addresses built from a list of common mail hosts. A flag set when a suggestion is
 * picked makes the next text change skip rebuilding that list.
 */
using RendaRa.Data.DBModel;
using RendaRa.Encryption;
using MKey.ViewModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization.Json;
using Windows.Foundation;
using Windows.Foundation.Collections;
using Windows.UI.Popups;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Controls.Primitives;
using Windows.UI.Xaml.Media;

namespace MKey
{
    public sealed partial class Close_Otp_Page : Controls.BasePage
    {
        private PivotPage From_Page;
        private BindingAccountData BindingAccount;

        public Close_Otp_Page()
        {
            this.InitializeComponent();
        }

        protected override void SetupUIUsingApi()
        {
            // A missing parameter leaves these fields null, and the click handler reads
            // BindingAccount.Desc, so this setup must run before that handler.
            From_Page = this.GetParameter<PivotPage>("From_Page", null);
            BindingAccount = this.GetParameter<BindingAccountData>("BindingAccount", null);
        }

        private async void nextAppBarButton_Click(object sender, RoutedEventArgs e)
        {
            #region 检测必填项

            // Only empty input is rejected; whitespace-only text passes both checks.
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

            #endregion

            var ConfirmDiag = new MessageDialog("关闭动态码验证后将不能登录藏宝阁，绑定密保时间被归零，继续？");

            UICommand ContinueCommand = new UICommand();
            ContinueCommand.Id = "1";
            ContinueCommand.Label = "继续";

            UICommand CancelCommand = new UICommand();
            CancelCommand.Id = "0";
            CancelCommand.Label = "取消";

            ConfirmDiag.Commands.Add(ContinueCommand);
            ConfirmDiag.Commands.Add(CancelCommand);

            var dialogResult = await ConfirmDiag.ShowAsync();

            // ShowAsync returns the pressed command, and this reference comparison picks the
            // continue path; cancelling or dismissing sends no request.
            if (dialogResult == ContinueCommand)
            {
                var progress = Common.Util.ShowProgress("正在尝试关闭动态密码验证", this);
                nextAppBarButton.Focus(FocusState.Programmatic);

                #region 读取输入

                // Only the 32-character MD5 hex string of the password is passed on, never the
                // plain text.
                var password = Crypto.MD5Str32(this.passwordPB.Password);
                var username = this.userTB.Text;
                bool isRobot = false;
                string Desc = this.BindingAccount.Desc;

                #endregion

                // The progress indicator is hidden whatever the result, and a false result shows
                // nothing further from this page.
                var guestBinding = await ViewModelLocator.Binding.Binding(this, this.From_Page, username, password, isRobot, Desc, BindingAccount);

                Common.Util.HideProgress(progress);
                if (guestBinding)
                    await new MessageDialog("成功关闭动态密码验证").ShowAsync();
            }
        }

        private void UserName_TextChanged(AutoSuggestBox sender, AutoSuggestBoxTextChangedEventArgs args)
        {
            // Choosing a suggestion rewrites the text and raises this event. The flag swallows
            // exactly that one event, so the list is not rebuilt around the chosen value.
            if (this.chosen)
            {
                this.chosen = false;
                return;
            }

            if (this.userTB.Text == "")
            {
                this.userTB.ItemsSource = null;
                return;
            }

            // Assigning Text raises TextChanged again; this pass carries on with the lowercased
            // text.
            if (this.userTB.Text != this.userTB.Text.ToLower())
            {
                this.userTB.Text = this.userTB.Text.ToLower();
            }

            var NewSuggestions = new List<string>();

            // For "abc@q", pos is 3 and the base is "abc". Each host yields "abc@host", kept only
            // if it contains "abc@q". Text without '@' is used whole as the base.
            int pos = this.userTB.Text.IndexOf('@');
            if (pos < 0)
            {
                pos = this.userTB.Text.Length;
            }
            string NameWithoutEmailDomain = this.userTB.Text.Substring(0, pos);

            var MailHosts = RendaRa.Common.RendaRaUtil.CommonEmailHosts;

            foreach (var t in MailHosts)
            {
                var NewEmail = NameWithoutEmailDomain + "@" + t;
                //遍历确保不重复
                if (!NewSuggestions.Contains(NewEmail, StringComparer.CurrentCultureIgnoreCase))
                    if (NewEmail.ToLower().Contains(this.userTB.Text.ToLower()))
                        NewSuggestions.Add(NewEmail);
            }

            this.userTB.ItemsSource = NewSuggestions;
        }

        /// <summary>
        /// Set by SuggestionChosen and cleared by the next TextChanged.
        /// </summary>
        private bool chosen = false;
        private void UserName_SuggestionChosen(AutoSuggestBox sender, AutoSuggestBoxSuggestionChosenEventArgs args)
        {
            this.chosen = true;
        }
    }
}
