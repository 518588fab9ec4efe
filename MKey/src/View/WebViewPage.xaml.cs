/*
 * Shows a web feature page for the selected bound account and game inside a WebView, and asks for
 * a password first when it is needed. SetupUIUsingApi reads the account and game from AppDatas and
 * the navigation parameters, and leaves the page if either is missing. It then sets the title and
 * a feature id from either a Feature object or a tile name. If the account uses an ekey or is
 * already logged in, GotoWeb fetches the web app URL and loads it. Otherwise a login panel is
 * shown, and login_Click logs in and then calls GotoWeb with the feature id stored during setup.
 */
using RendaRa.Data;
using RendaRa.Data.DBModel;
using RendaRa.Model;
using System;
using System.Threading.Tasks;
using Windows.UI.Popups;
using Windows.UI.ViewManagement;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Automation.Peers;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Navigation;
using MKey.Common;
using MKey.Controls;
using MKey.ViewModel;
using Windows.System.Threading;

namespace MKey.View
{
    public sealed partial class WebViewPage : BasePage
    {
        BindingAccountData bindingAccountData;
        GameInfoModel gameInfoModel;
        Feature feature = null;
        /// <summary>
        /// Holds an empty string when no "TileName" parameter was passed, and setup compares it
        /// against "" to choose its path.
        /// </summary>
        string tileName;
        /// <summary>
        /// Written during setup and read by login_Click. It stays null if neither a feature nor a
        /// tile name was given, and is empty if the tile name matches no case in GetFeatureid.
        /// </summary>
        string featureid;
        

        public WebViewPage()
        {

            this.InitializeComponent();
        }

        private void WebViewPage_Loaded(object sender, RoutedEventArgs e)
        {
            
           
        }

        #region 生命周期事件
        protected override void OnNavigatedFrom(NavigationEventArgs e)
        {
            base.OnNavigatedFrom(e);
            App.BackPressedAction = null;
        }

        protected override async void SetupUIUsingApi()
        {
  
            #region 输入验证
            // Hidden first, so the login panel appears only when the login check below fails.
            loginGrid.Visibility = Windows.UI.Xaml.Visibility.Collapsed;

            bindingAccountData = AppDatas.SelectedBindingAccountData;
            gameInfoModel = AppDatas.SelectedGameInfoModel;
            tileName = GetParameter<string>("TileName", "");
            feature = GetParameter<Feature>("Feature", null);
            // Each failed check shows a message, goes back and returns, so the code below can rely
            // on both values being non-null.
            if (bindingAccountData == null)
            {
                await new MessageDialog("帐号非法").ShowAsync();
                this.Frame.GoBack();
                return;
            }
            if (gameInfoModel == null)
            {
                await new MessageDialog("未选择具体的游戏").ShowAsync();
                this.Frame.GoBack();
                return;
            }
            #endregion

            // The hardware back button is routed here only once setup has passed its checks, and
            // before any await that may leave the page. It is cleared again in OnNavigatedFrom, so
            // a later page never calls into this one.
            App.BackPressedAction = HandleBackPressed;

            #region 自动登录
            // Asks whether this URS account already has a session. An ekey account skips the
            // password either way.
            var isLogin =await ViewModelLocator.Main.IsUrsLogin(bindingAccountData.Urs);

            if (bindingAccountData.IsUseEkey|| isLogin)
            {
                var progressControl = Util.ShowProgress("", this);

                // A Feature parameter takes precedence over a tile name. If neither is present, no
                // URL is loaded and the progress indicator is only shown and hidden.
                if (feature != null)
                {
                    title.Text = feature.View_title;
                    featureid = feature.Feature_id;
                    await GotoWeb(bindingAccountData, gameInfoModel, feature.Feature_id);
                }
                else if (tileName != "")
                {
                    title.Text = gameInfoModel.Name + tileName;
                    // For example, the tile "百宝箱" gives the feature id "tools".
                    featureid = GetFeatureid(tileName);
                    await GotoWeb(bindingAccountData, gameInfoModel, featureid);
                }
                Util.HideProgress(progressControl);
            }
            else
            {
                // The title is set and the feature id worked out now, so that login_Click can use
                // it after the password is entered. If there is neither a feature nor a tile name,
                // it stays null.
                if (feature != null)
                {
                    title.Text = feature.View_title;
                    featureid = feature.Feature_id;
                }
                else if (tileName != "")
                {
                    title.Text = gameInfoModel.Name + tileName;
                    featureid = GetFeatureid(tileName);
                }
                loginTitleTB.Text = "登录 "+bindingAccountData.Urs_Short;
                loginGrid.Visibility = Windows.UI.Xaml.Visibility.Visible;

            }
            #endregion



        }

        #endregion




        #region 内部成员

        /// <summary>
        /// Requests the web app URL for the game's Pid, the account's URS and the feature id, and
        /// passes the ekey flag on. On success Browser navigates to it as an absolute URI. On
        /// failure the error is shown and the page goes back.
        /// </summary>
        public async Task GotoWeb(BindingAccountData bindingAccountData, GameInfoModel gameInfoModel, string featureid)
        {          
            var result = await ViewModelLocator.Main.GetCsaWebappUrl(this,gameInfoModel.Pid, bindingAccountData.Urs, featureid, bindingAccountData.IsUseEkey);
            if (result.IsSuccess)
            {
                Browser.Navigate(new Uri(result.Result.Webapp_url, UriKind.Absolute));
            }
            else
            {
                await result.ShowErro(this, false);
                this.Frame.GoBack();
            }
        }

        /// <summary>
        /// Maps a tile's display name to a feature id. A name with no matching case returns an
        /// empty string, which callers pass on to GotoWeb unchanged.
        /// </summary>
        private string GetFeatureid(string name)
        {
            string featureid = "";
            switch (name)
            {
                case "游戏精灵":
                    featureid = "fairy";
                    break;
                case "百宝箱":
                    featureid = "tools";
                    break;
                case "我的问题":
                    featureid = "questions";
                    break;
                case "角色查询":
                    featureid = "rolequery";
                    break;
                case "游戏论坛":
                    featureid = "forum";
                    break;
                case "工具箱":
                    featureid = "toolkit";
                    break;
            }
            return featureid;
        }

        private async void WebView_FrameNavigationStarting(WebView sender, WebViewNavigationStartingEventArgs args)
        {
        }

        private async void WebView_NavigationCompleted(WebView sender, WebViewNavigationCompletedEventArgs args)
        {
        }

        private async void WebView_NavigationFailed(object sender, WebViewNavigationFailedEventArgs e)
        {
        }
        private async void WebView_LoadCompleted(object sender, NavigationEventArgs e)
        {
        }
        private void Browser_ScriptNotify(object sender, NotifyEventArgs e)
        {
        }

        private async void login_Click(object sender, RoutedEventArgs e)
        {
            // An empty password is rejected with a toast before any request is made.
            if (password.Password == "")
            {
                Util.ShowToast("请输入密码");
                return;
            }
            var progressControl = Util.ShowProgress("正在登录",this);
            // The password is not sent as typed but as the string returned by Crypto.MD5Str32.
            var result = await ViewModelLocator.Main.UrsLogin(bindingAccountData.Urs, RendaRa.Encryption.Crypto.MD5Str32(password.Password));
            if (result.IsSuccess)
            {
                // On success the panel is hidden and the page loads with the featureid saved
                // during setup. On failure the panel stays visible so the user can try again.
                loginGrid.Visibility = Windows.UI.Xaml.Visibility.Collapsed;
                await this.GotoWeb(bindingAccountData, gameInfoModel, featureid);
            }
            else
            {
                Util.ShowToast(result.ErroString);
            }
            // Reached on both paths, so the progress indicator is hidden only after GotoWeb has
            // finished or the error toast has been shown.
            Util.HideProgress(progressControl);
        }

        private void cancel_Click(object sender, RoutedEventArgs e)
        {
            this.Frame.GoBack();
        }

        /// <summary>
        /// Set as App.BackPressedAction during setup. The back button first steps through the
        /// WebView's own history, and it leaves the page only when that history is empty.
        /// </summary>
        private void HandleBackPressed()
        {
            if (Browser.CanGoBack)
            {
                Browser.GoBack();
            }
            else
            {
                this.Frame.GoBack();
            }
        }
        #endregion        
    }
}
