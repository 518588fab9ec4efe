using MKey.Controls;
using MKey.ViewModel;
using RendaRa.Data.DBModel;
using RendaRa.Encryption;
using Windows.UI.Popups;
using Windows.UI.Xaml;

namespace MKey
{
    /// <summary>
    /// 解除绑定: an account that uses the dynamic code is unbound with its password and the code.
    /// </summary>
    public sealed partial class UnBinding_Page : BasePage
    {
        /// <summary>
        /// The page this one was opened from. It is passed to the unbind call together with the
        /// account.
        /// </summary>
        BasePage From_Page = null;
        BindingAccountData BindingAccount;

        protected override void SetupUIUsingApi()
        {
            // Both parameters fall back to null when the caller leaves them out. The user name is
            // filled in only when an account was passed.
            From_Page = this.GetParameter<BasePage>("From_Page", null);
            BindingAccount = this.GetParameter<BindingAccountData>("BindingAccount", null);
            if (BindingAccount != null)
            {
                userTB.Text = BindingAccount.Urs_Short;
            }
        }

        public UnBinding_Page()
        {
            this.InitializeComponent();
        }

        private async void okAppBarButton_Click(object sender, RoutedEventArgs e)
        {
            // An empty password is rejected before any progress indicator appears.
            if (passwordPB.Password == "")
            {
                await new MessageDialog("请输入密码").ShowAsync();
                return;
            }
            var progress = Common.Util.ShowProgress("正在解除绑定", this);
            // Only the 32-character MD5 string of the password is sent.
            bool success = await ViewModelLocator.Binding.UnBindingUrs(this, From_Page, BindingAccount.Urs, BindingAccount, Crypto.MD5Str32(passwordPB.Password));
            Common.Util.HideProgress(progress);
            // On failure the page stays open with the typed password, so the user can try again.
            if (success)
            {
                Common.Util.ShowToast("解绑成功");
                Frame.GoBack();
            }
        }
    }
}
