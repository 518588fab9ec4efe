/*
 * Asks for the password of a bound account and logs in with it before opening the account's web
 * page. The caller fills the public fields before showing the dialog; the title comes from
 * bindingAccountData when it loads. The secondary button sends the hashed password, and on success
 * navigates webViewPage and closes; on failure a toast is shown and the dialog stays open.
 */
using MKey.Common;
using RendaRa;
using RendaRa.Common.BU;
using RendaRa.Data.DBModel;
using RendaRa.Encryption;
using RendaRa.Network;
using Windows.Foundation;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Controls.Primitives;
using Windows.UI.Xaml.Documents;


namespace MKey.View
{
    public sealed partial class ContentDialog_Login : ContentDialog
    {
        public BindingAccountData bindingAccountData;
        public RendaRa.Model.GameInfoModel gameInfoModel;
        public View.WebViewPage webViewPage;
        public string featureid;
        public ContentDialog_Login()
        {
            this.InitializeComponent();
        }

        private void ContentDialog_EditDesc_Loaded(object sender, RoutedEventArgs e)
        {
            // Title is the login label followed by the account's Urs_Short.
            this.Title = "登录 " + this.bindingAccountData.Urs_Short;
        }

        private async void ContentDialog_PrimaryButtonClick(ContentDialog sender, ContentDialogButtonClickEventArgs args)
        {
        }

        /// <summary>
        /// args.Cancel is set on every path, so the dialog closes only through the explicit Hide
        /// after a successful login.
        /// </summary>
        private async void ContentDialog_SecondaryButtonClick(ContentDialog sender, ContentDialogButtonClickEventArgs args)
        {
            // 取消对话框的关闭
            args.Cancel = true;

            if (password.Password == "")
            {
                Util.ShowToast("请输入密码");
                return;
            }

            // The password is hashed with Crypto.MD5Str32 before being sent, never passed as
            // typed.
            var ret = await ViewModel.ViewModelLocator.Main.UrsLogin(this.bindingAccountData.Urs, Crypto.MD5Str32(password.Password));
            if (ret.IsSuccess)
            {
                // Navigation is awaited first so the dialog stays up until GotoWeb finishes.
                await webViewPage.GotoWeb(this.bindingAccountData, this.gameInfoModel, this.featureid);
                this.Hide();
            }
            else
            {
                Util.ShowToast(ret.ErroString);
            }
        }

        /// <summary>
        /// Runs on every close, whichever way the dialog was dismissed.
        /// </summary>
        private void ContentDialog_Closed(ContentDialog sender, ContentDialogClosedEventArgs args)
        {
            Util.ChangeToAppTheme();
        }
    }
}
