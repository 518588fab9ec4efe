/*
 * Lets the user switch on one-time-password verification for an already bound account by binding
 * it again with the open flag set. SetupUIUsingApi reads the navigation parameters and prefills
 * the account box, and the next button depends on the BindingAccount it stores. The click handler
 * checks both inputs, hashes the password and picks which account name to send. It then passes
 * everything to the shared binding view model behind a progress indicator.
 */
using RendaRa.Data.DBModel;
using RendaRa.Encryption;
using System;
using Windows.Foundation;
using Windows.Foundation.Collections;
using Windows.UI.Popups;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Controls.Primitives;
using Windows.UI.Xaml.Data;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Navigation;

namespace MKey
{
    public sealed partial class Open_Otp_Page : MKey.Controls.BasePage
    {
        PivotPage From_Page = null;
        BindingAccountData BindingAccount;

		protected override void SetupUIUsingApi()
		{
            // Both parameters default to null when absent, so BindingAccount can stay null and the
            // next button then just navigates back.
            From_Page = this.GetParameter<PivotPage>("From_Page", null);
            BindingAccount = this.GetParameter<BindingAccountData>("BindingAccount", null);

            if (BindingAccount != null)
            {
                userTB.Text = BindingAccount.Urs_Short;
            }
		}

		public Open_Otp_Page()
        {
            this.InitializeComponent();
        }

        private async void nextAppBarButton_Click(object sender, RoutedEventArgs e)
        {
            // With no bound account there is nothing to pass to Binding, so the page returns to
            // the previous one.
            if (BindingAccount==null)
            {
                Frame.GoBack();
                return;
            }

            if (userTB.Text == "")
            {
                await new MessageDialog("请输入网易帐号").ShowAsync();
            }
            else if(passwordPB.Password=="")
            {
                await new MessageDialog("请输入密码").ShowAsync();
            }
            else
            {
                var progress = Common.Util.ShowProgress("正在尝试打开动态密码验证", this);

                // Binding receives the 32-character MD5 digest of the typed password rather than
                // the password itself.
                string password2 = RendaRa.Encryption.Crypto.MD5Str32(passwordPB.Password);
                string urs = BindingAccount.Urs;
                // The box is prefilled with the short name, so if it still matches after trimming
                // (for example " abc " against "abc") the full Urs is sent; otherwise the typed
                // text is sent untrimmed.
                if (userTB.Text.Trim() != BindingAccount.Urs_Short)
                {
                    urs = userTB.Text;
                }
                bool open_otp_flag = true;
                string desc = BindingAccount.Desc;
                bool success = await MKey.ViewModel.ViewModelLocator.Binding.Binding(this,From_Page, urs, password2,
                    open_otp_flag, desc,BindingAccount);

                // Runs after Binding returns, whether it succeeded or not, but is skipped if the
                // awaited call throws.
                Common.Util.HideProgress(progress);

                if (success)
                {
                    await new MessageDialog("成功打开动态密码验证").ShowAsync();
                }
            }
        }
    }


}
