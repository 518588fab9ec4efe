/*
 * Shows the main pivot screen: a one-time code refreshed on every rendered frame with a bar for
 * the time left in its window, the list of bound accounts, and the game helper buttons for the
 * chosen game and account. Messenger messages and the account pivot reload the accounts. Selecting
 * the game pivot loads the game list, and then the features whose buttons are shown, after the
 * account info has loaded. The chosen account and game are kept in AppDatas, so the pickers, the
 * reloads and the feature request all work from one shared selection.
 */
using MKey.Common;
using RendaRa.Tasks;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Windows.ApplicationModel.Activation;
using Windows.ApplicationModel.Store;
using Windows.System;
using Windows.UI.Popups;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Controls.Primitives;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;

namespace MKey
{
    using global::MKey.Controls;
    using global::MKey.View;
    using global::MKey.ViewModel;
    using global::RendaRa.Common;
    using global::RendaRa.Common.BU;
    using global::RendaRa.Data;
    using global::RendaRa.Data.DBModel;
    using global::RendaRa.Encryption;
    using global::RendaRa.Model;

    public sealed partial class PivotPage : BasePage
    {
        /// <summary>
        /// Set around the code fetch in the rendering handler; the handler's fallback condition
        /// fetches only while it is false.
        /// </summary>
        private bool gettingOtp = false;
        /// <summary>
        /// Starts as default(DateTime), so on the first frame the difference from now is huge and a
        /// code is fetched at once.
        /// </summary>
        private DateTime preGetOtpTime;
        /// <summary>
        /// Lock taken by the rendering handler around its time read, bar update and code fetch.
        /// </summary>
        object o = new object();
        /// <summary>
        /// Set true before the account info request and then overwritten with its result, so a
        /// failed load is tried again on the next switch to pivot 1 or 2.
        /// </summary>
        private bool isGetAccountList;
        /// <summary>
        /// Together with a non-null game picker source, this lets GetGameInfo skip a second load.
        /// </summary>
        private bool isGetGameList;
        /// <summary>
        /// Cleared by the first Loaded run; every later Loaded event returns at once.
        /// </summary>
        private bool isFirstLoad = true;
        private BasePage FromPage;
        /// <summary>
        /// Registers this page as the messenger recipient for both tokens and hooks the per-frame
        /// rendering event.
        /// </summary>
        public PivotPage()
        {
            this.InitializeComponent();
            // The account list and its loading are refreshed by messages on these tokens, and the
            // code and its bar by every rendered frame.
            GalaSoft.MvvmLight.Messaging.Messenger.Default.Register<object>(this, TokenHelper.BindingAccountData_ListView_Token, RefreshBindingAccountList);
            GalaSoft.MvvmLight.Messaging.Messenger.Default.Register<object>(this, TokenHelper.BindingAccountData_Loading_Token, ReloadMyInfo);
            CompositionTarget.Rendering += CompositionTarget_Rendering;

        }
        /// <summary>
        /// Only calls the inherited RemoveAllBackEntryPage when the base page sets up its UI.
        /// </summary>
        protected async override void SetupUIUsingApi()
        {
            RemoveAllBackEntryPage();
        }
        /// <summary>
        /// Runs on the UI thread and reloads the accounts into both the list view and the picker.
        /// The stored selection is kept if an account with the same Urs is still listed. Otherwise
        /// it falls back to the first account and writes that back to AppDatas. An empty or null
        /// list shows the no-account tips and clears the selection to null.
        /// </summary>
        private void RefreshBindingAccountList(object o)
        {
            DispatcherHelper.CheckBeginInvokeOnUI(async () =>
            {
                var datas = await ViewModelLocator.Main.GetBindingAccountData();
                this.accountLV.ItemsSource = datas;
                if (datas != null && datas.Count > 0)
                {
                    this.noUrsTipsTB.Visibility = Visibility.Collapsed;
                    this.ursNoneBt.Visibility = Visibility.Collapsed;
                    this.listPickerFlyout.ItemsSource = datas;
                    var selectedBindingAccountData = AppDatas.SelectedBindingAccountData;
                    if (selectedBindingAccountData != null)
                    {
                        // Matches by the Urs value rather than by reference, so the selection
                        // survives a reload that returns new items for the same account.
                        var data = datas.Where(item => item.Urs == selectedBindingAccountData.Urs).FirstOrDefault();
                        if (data != null)
                        {
                            this.ursnameTB.Text = data.Urs_Short;
                            this.listPickerFlyout.ClearValue(Selector.SelectedValueProperty);
                            this.listPickerFlyout.SelectedItem = data;
                            this.listPickerFlyout.SelectedValue = data;
                        }
                        else
                        {
                            // The stored account is no longer listed; the first one replaces it in
                            // AppDatas, so later feature requests use an account that is shown.
                            this.ursnameTB.Text = datas[0].Urs_Short;
                            this.listPickerFlyout.SelectedItem = datas[0];
                            AppDatas.SelectedBindingAccountData = datas[0];
                        }
                    }
                    else
                    {
                        this.ursnameTB.Text = datas[0].Urs_Short;
                        this.listPickerFlyout.SelectedItem = datas[0];
                        AppDatas.SelectedBindingAccountData = datas[0];
                    }
                }
                else
                {
                    // With no accounts, the label is emptied and the shared selection is set to
                    // null, so GetCsaGameFeatures then sends an empty account.
                    this.noUrsTipsTB.Visibility = Visibility.Visible;
                    this.ursNoneBt.Visibility = Visibility.Visible;
                    this.ursnameTB.Text = "";
                    AppDatas.SelectedBindingAccountData = null;
                }
                return;
            });
        }
        /// <summary>
        /// Shows the account progress bar while GetMyInfo runs on the UI thread; the boolean result
        /// is not used here.
        /// </summary>
        private void ReloadMyInfo(object o)
        {
            DispatcherHelper.CheckBeginInvokeOnUI(async () =>
            {
                loadAccountPB.Visibility = Visibility.Visible;
                bool result = await ViewModelLocator.Binding.GetMyInfo(this);
                loadAccountPB.Visibility = Visibility.Collapsed;
                return;
            });
        }
        /// <summary>
        /// Runs its body only once: it enlarges the feature buttons and game panels on
        /// high-resolution phones, shows a first code, and fills the account list and picker.
        /// </summary>
        private async void PivotPage_Loaded(object sender, RoutedEventArgs e)
        {
            if (!isFirstLoad)
                return;
            isFirstLoad = false;
            // On high-resolution screens the four feature buttons become 190 by 190 and the game
            // panels widen to match.
            var buttonSize = 190d;
            if (PhoneSettings.IsHightResolution)
            {
                this.gameSpriteBt.Height = buttonSize;
                this.gameSpriteBt.Width = buttonSize;
                this.toolBt.Height = buttonSize;
                this.toolBt.Width = buttonSize;
                this.boxBt.Height = buttonSize;
                this.boxBt.Width = buttonSize;
                this.roleBt.Height = buttonSize;
                this.roleBt.Width = buttonSize;
                this.gameTopGrid.Width = 395;
                this.gameBgGrid.Width = 390;
                this.gameSP.Width = 395;

                this.ursNoneGrid.Width = this.ursPickerGrid.Width = 280;
            }
            // Asks once, so the first frame already shows a code; any other length (no seed
            // stored) leaves the field as it is.
            var b = Common.Util.GetEKeyNumber(0);
            if (b.Length == 6)
            {
                // Spaces the six characters for display, so "123456" becomes "1 2 3 4 5 6".
                var value = b[0] + " " + b[1] + " " + b[2] + " " + b[3] + " " + b[4] + " " + b[5];
                this.otpTB.Text = value;
            }
            // Only fills the item sources; choosing the selected account is left to
            // RefreshBindingAccountList.
            var datas = await ViewModelLocator.Main.GetBindingAccountData();
            this.accountLV.ItemsSource = datas;
            this.listPickerFlyout.ItemsSource = datas;
        }
        /// <summary>
        /// Called once per rendered frame, so the bar and the code follow the clock continuously
        /// while the page is alive.
        /// </summary>
        private void CompositionTarget_Rendering(object sender, object e)
        {
            lock (o)
            {
                // Uses the service time from EncryptionHelper rather than DateTime.Now, so the bar
                // follows the same clock the code is computed from.
                var now = RendaRa.Encryption.EncryptionHelper.GetServiceDateTime();
                float second = now.Second;
                float millisecond = now.Millisecond;
                // Folds the minute into two 30-second windows, so second 45 counts as 15 and
                // second 30 as 0.
                if (second >= Util.OtpPeriodSeconds)
                {
                    second -= Util.OtpPeriodSeconds;
                }
                var barWidth = 207f;
                // Fraction of the window that has passed; with a 30-second period, second 15 and
                // 500 ms give 15500 / 30000 ≈ 0.52, so the bar is about 107 of its 207 pixels
                // wide.
                double progress = (second * 1000 + millisecond) / (Util.OtpPeriodSeconds * 1000);
                this.redRect.Width = progress * barWidth;
                // A new code is read on every frame during the first 4 seconds of each window, and
                // otherwise once a full period has passed since the last read. For example, at
                // 12:00:33.2 the folded time is 3200 ms, which is under 4000, so it refetches.
                if ((second * 1000 + millisecond) < 4000 || ((now - preGetOtpTime).TotalSeconds >= Util.OtpPeriodSeconds && gettingOtp == false))
                {
                    preGetOtpTime = now;
                    gettingOtp = true;
                    string c = MKey.Common.Util.GetEKeyNumber(0);
                    if (c.Length == 6)
                    {
                        var value = c[0] + " " + c[1] + " " + c[2] + " " + c[3] + " " + c[4] + " " + c[5];
                        this.otpTB.Text = value;
                    }
                    gettingOtp = false;
                }
                // Hands the same progress and displayed code to any listener registered on the
                // main view model, on every frame.
                if (ViewModelLocator.Main.OtpChanggingAction != null)
                {
                    ViewModelLocator.Main.OtpChanggingAction(progress, this.otpTB.Text);
                }
            }
        }
        #region timeAppBarButton
        /// <summary>
        /// Re-syncs the service time and reports the result (see GetServiceTime).
        /// </summary>
        private void TimeAppBarButton_Click(object sender, RoutedEventArgs e)
        {
            GetServiceTime();

        }
        #endregion
        #region pivot
        /// <summary>
        /// 切换pivot 时
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void pivot_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Highlights the chosen pivot header by opacity and shows the app bar buttons that fit
            // it: the time button on the code pivot, the add button on the account pivot, and
            // neither on the game pivot.
            switch (this.pivot.SelectedIndex)
            {
                case 0:
                    this.PivotItem0.Opacity = 1.0;
                    this.PivotItem1.Opacity = 0.5;
                    this.PivotItem2.Opacity = 0.5;
                    this.bar.Visibility = Visibility.Visible;
                    this.timeAppBarButton.Visibility = Visibility.Visible;
                    this.addAppBarButton.Visibility = Visibility.Collapsed;
                    break;
                case 1:
                    this.PivotItem0.Opacity = 0.5;
                    this.PivotItem1.Opacity = 1;
                    this.PivotItem2.Opacity = 0.5;
                    this.bar.Visibility = Visibility.Visible;
                    this.timeAppBarButton.Visibility = Visibility.Collapsed;
                    this.addAppBarButton.Visibility = Visibility.Visible;
                    // The flag is raised before the await, so switching back here while the
                    // request runs starts no second load; the result then decides whether the next
                    // visit retries.
                    if (!isGetAccountList)
                    {
                        isGetAccountList = true;
                        this.loadAccountPB.Visibility = Visibility.Visible;
                        var result = await ViewModelLocator.Binding.GetMyInfo(this);
                        this.isGetAccountList = result;
                        this.loadAccountPB.Visibility = Visibility.Collapsed;
                    }
                    break;
                case 2:
                    this.PivotItem0.Opacity = 0.5;
                    this.PivotItem1.Opacity = 0.5;
                    this.PivotItem2.Opacity = 1;
                    this.bar.Visibility = Visibility.Collapsed;
                    this.timeAppBarButton.Visibility = Visibility.Collapsed;
                    this.addAppBarButton.Visibility = Visibility.Collapsed;
                    if (!isGetAccountList)
                    {
                        isGetAccountList = true;
                        this.loadAccountPB.Visibility = Visibility.Visible;
                        var result = await ViewModelLocator.Binding.GetMyInfo(this);
                        this.isGetAccountList = result;
                        this.loadAccountPB.Visibility = Visibility.Collapsed;
                        // Game info is loaded only after the account info has loaded, since the
                        // feature request uses the selected account.
                        if (result)
                            this.GetGameInfo();
                    }
                    else
                        this.GetGameInfo();
                    break;
            }
        }
        #endregion
        #region GetGameInfo
        /// <summary>
        /// 获取游戏数据
        /// </summary>
        public async void GetGameInfo()
        {
            // Returns early only when a list is already loaded into the picker; a call before any
            // success goes on to fetch.
            if (this.isGetGameList && this.gamelistPickerFlyout.ItemsSource != null)
            {
                return;
            }
            this.isGetGameList = true;
            List<GameInfoModel> modelList;
            // Shows the cached list at once, then replaces it with the server list when that
            // arrives.
            modelList = AppDatas.CacheGameInfoModelList;
            if (modelList != null)
                this.SetGameInfo(modelList);
            var resModel = await ViewModelLocator.Main.GetCsaProducts(this);
            // A successful but empty reply still shows the helper grid, but leaves the picker
            // button as it was and keeps any cached list.
            if (resModel.IsSuccess)
            {
                if (resModel.Result != null && resModel.Result.Count > 0)
                {
                    this.SetGameInfo(resModel.Result);
                    this.gamePickerBt.IsEnabled = true;
                }
                this.ShowGameInfo(true);
                await GetCsaGameFeatures();
            }
            else
            {
                this.ShowGameInfo(false);
            }
        }
        /// <summary>
        /// Shows the helper grid on success and the retry button on failure; both cases hide the
        /// helper progress bar.
        /// </summary>
        public void ShowGameInfo(bool isOk)
        {
            if (isOk)
            {
                this.gameHelperGrid.Visibility = Visibility.Visible;
                this.gameHelperPB.Visibility = Visibility.Collapsed;
                this.getGameInfoBT.Visibility = Visibility.Collapsed;
            }
            else
            {
                this.gameHelperGrid.Visibility = Visibility.Collapsed;
                this.gameHelperPB.Visibility = Visibility.Collapsed;
                this.getGameInfoBT.Visibility = Visibility.Visible;
            }
        }
        #region 更新游戏下拉框
        /// <summary>
        /// Uses the same selection rule as the account list, matched by Pid, and falls back to the
        /// first game. It needs at least one item, since it reads index 0.
        /// </summary>
        private void SetGameInfo(List<GameInfoModel> gameInfoModelList)
        {
            gamelistPickerFlyout.ItemsSource = gameInfoModelList;
            var selectedGameInfoModel = AppDatas.SelectedGameInfoModel;
            if (selectedGameInfoModel != null)
            {
                var data = gameInfoModelList.Where(item => item.Pid == selectedGameInfoModel.Pid).FirstOrDefault();
                if (data != null)
                {
                    gameSP.DataContext = data;
                    this.gamelistPickerFlyout.SelectedItem = data;
                }
                else
                {
                    gameSP.DataContext = gameInfoModelList[0];
                    this.gamelistPickerFlyout.SelectedItem = gameInfoModelList[0];
                    AppDatas.SelectedGameInfoModel = gameInfoModelList[0];
                }
            }
            else
            {
                gameSP.DataContext = gameInfoModelList[0];
                this.gamelistPickerFlyout.SelectedItem = gameInfoModelList[0];
                AppDatas.SelectedGameInfoModel = gameInfoModelList[0];
            }
        }
        #endregion

        #endregion

        /// <summary>
        /// Shows the code progress bar and disables the app bar while the service time check runs.
        /// If the time was updated, it shows the new code at once instead of waiting for the next
        /// refetch window.
        /// </summary>
        private async void GetServiceTime()
        {
            otpPB.Visibility = Visibility.Visible;
            this.BottomAppBar.IsEnabled = false;
            var result = await new GeneralTask().CheckUpdateServiceTime();
            if (result == UpdateServiceTimeResultEmun.NeedUpdate)
            {
                var b = Common.Util.GetEKeyNumber(0);
                if (b.Length == 6)
                {
                    var value = b[0] + " " + b[1] + " " + b[2] + " " + b[3] + " " + b[4] + " " + b[5];
                    this.otpTB.Text = value;
                }
            }
            this.BottomAppBar.IsEnabled = true;
            otpPB.Visibility = Visibility.Collapsed;
            // Every result other than Erro, NoNeedUpdate included, shows the success toast.
            if (result == UpdateServiceTimeResultEmun.Erro)
            {
                // Shows a network error dialog.
                await new MessageDialog("网络错误").ShowAsync();
            }
            else
            {
                Util.ShowToast("时间已经校准成功");
            }
        }
        /// <summary>
        /// A long press opens the flyout attached to the held element, the account's edit, code and
        /// unbind menu.
        /// </summary>
        private void Grid_Holding(object sender, HoldingRoutedEventArgs e)
        {
            var targetFrameworkElement = sender as FrameworkElement;
            if (targetFrameworkElement != null)
            {
                FlyoutBase.ShowAttachedFlyout(targetFrameworkElement);
            }
        }
        /// <summary>
        /// The menu item's CommandParameter carries the account whose description is edited in the
        /// dialog.
        /// </summary>
        private async void editDescMFI_Click(object sender, RoutedEventArgs e)
        {
            var info = (e.OriginalSource as MenuFlyoutItem).CommandParameter as BindingAccountData;
            var dialog = new ContentDialog_EditDesc();
            dialog.data = info;
            dialog.FullSizeDesired = false;
            await dialog.ShowAsync();

        }
        /// <summary>
        /// Opens the page that turns the code off if the account already uses it, and the page that
        /// turns it on otherwise. The bundle passes this page and the account.
        /// </summary>
        private void changeOtpMFI_Click(object sender, RoutedEventArgs e)
        {
            var info = (e.OriginalSource as MenuFlyoutItem).CommandParameter as BindingAccountData;
            Dictionary<String, Object> bundle = new Dictionary<String, Object>();
            bundle.Add("From_Page", this);
            bundle.Add("BindingAccount", info);
            if (info.IsUseEkey == true)
            {
                this.Navigate(typeof(Close_Otp_Page), bundle);
            }
            else
            {
                this.Navigate(typeof(Open_Otp_Page), bundle);
            }
        }
        /// <summary>
        /// Asks for confirmation first. An account that uses the code goes to the unbinding page.
        /// Any other account is unbound here behind a progress overlay, with a toast only on
        /// success; a failure shows nothing from this method.
        /// </summary>
        private async void unbindingMFI_Click(object sender, RoutedEventArgs e)
        {
            var info = (e.OriginalSource as MenuFlyoutItem).CommandParameter as BindingAccountData;
            Dictionary<String, Object> bundle = new Dictionary<String, Object>();
            bundle.Add("From_Page", this);
            bundle.Add("BindingAccount", info);

            var msgbox = new MessageDialog("解除绑定后帐号将在列表消失，确定吗？");
            // The Id values are not read; the choice is tested by comparing the returned command
            // with okCmd.
            UICommand cancelCmd = new UICommand() { Id = "0", Label = "取消" };
            UICommand okCmd = new UICommand() { Id = "1", Label = "确定" };
            msgbox.Commands.Add(okCmd);
            msgbox.Commands.Add(cancelCmd);
            var res = await msgbox.ShowAsync();
            // Any answer other than the confirm command, including dismissing the dialog, does
            // nothing.
            if (res == okCmd)
            {
                if (info.IsUseEkey == true)
                {
                    this.Navigate(typeof(UnBinding_Page), bundle);
                }
                else
                {
                    var ps = Util.ShowProgress("正在解除绑定", this);

                    var b = await ViewModelLocator.Binding.UnBindingUrs(this, null, info.Urs, info, "");
                    Util.HideProgress(ps);
                    if (b)
                    {
                        Util.ShowToast("解绑成功");
                    }


                }

            }
        }

        /// <summary>
        /// Opens the binding page and passes this page in the bundle.
        /// </summary>
        private void addAppBarButton_Click(object sender, RoutedEventArgs e)
        {
            Dictionary<String, Object> bundle = new Dictionary<String, Object>();
            bundle.Add("From_Page", this);
            this.Navigate(typeof(Activation_Binding_Page), bundle);

        }

        private void appsnAppBarButton_Click(object sender, RoutedEventArgs e)
        {
            this.Navigate(typeof(AppSn_Page));
        }

        private void aboutAppBarButton_Click(object sender, RoutedEventArgs e)
        {
            this.Navigate(typeof(About_Page));
        }


        /// <summary>
        /// Stores the picked account and raises UrsPropertyChanged on both the new item and the one
        /// selected when the picker opened, so both re-read their bound values. It then reloads the
        /// game features for the new account.
        /// </summary>
        private async void listPickerFlyout_ItemsPicked(ListPickerFlyout sender, ItemsPickedEventArgs args)
        {
            if (sender.SelectedItem != null)
            {
                var selectedBindingAccountData = sender.SelectedItem as BindingAccountData;
                this.ursnameTB.Text = selectedBindingAccountData.Urs_Short;
                AppDatas.SelectedBindingAccountData = selectedBindingAccountData;
                if (selectedBindingAccountData != null)
                {
                    selectedBindingAccountData.UrsPropertyChanged();
                }
                if (this.PreSelectedBindingAccountData != null)
                {
                    this.PreSelectedBindingAccountData.UrsPropertyChanged();
                }
                await GetCsaGameFeatures();
            }


        }
        /// <summary>
        /// The account picker button switches to the account pivot.
        /// </summary>
        private void ursPickerBt_Click(object sender, RoutedEventArgs e)
        {
            this.pivot.SelectedIndex = 1;
        }
        /// <summary>
        /// The picker's selection when it opened; it is read after a pick to refresh the old item.
        /// </summary>
        BindingAccountData PreSelectedBindingAccountData;
        private void listPickerFlyout_Opened(object sender, object e)
        {
            // Switches to the phone theme while the picker is open; Closed switches back to the
            // app theme.
            Common.Util.ChangeToPhoneTheme();
            PreSelectedBindingAccountData = this.listPickerFlyout.SelectedItem as BindingAccountData;
        }

        private void listPickerFlyout_Closed(object sender, object e)
        {
            Common.Util.ChangeToAppTheme();
        }
        /// <summary>
        /// The game picker's selection when it opened, used like PreSelectedBindingAccountData.
        /// </summary>
        GameInfoModel PreSelectedGameInfoModel;
        /// <summary>
        /// Like the account picker: it stores the picked game, refreshes the old and new items'
        /// names, and reloads the features.
        /// </summary>
        private async void gamelistPickerFlyout_ItemsPicked(ListPickerFlyout sender, ItemsPickedEventArgs args)
        {
            if (sender.SelectedItem != null)
            {
                var selectedGameInfoModel = sender.SelectedItem as GameInfoModel;
                this.gameSP.DataContext = selectedGameInfoModel;
                AppDatas.SelectedGameInfoModel = selectedGameInfoModel;
                if (selectedGameInfoModel != null)
                {
                    selectedGameInfoModel.NamePropertyChanged();
                }
                if (this.PreSelectedGameInfoModel != null)
                {
                    this.PreSelectedGameInfoModel.NamePropertyChanged();
                }
                await GetCsaGameFeatures();
            }

        }
        private void gamelistPickerFlyout_Opened(object sender, object e)
        {
            Common.Util.ChangeToPhoneTheme();
            PreSelectedGameInfoModel = this.gamelistPickerFlyout.SelectedItem as GameInfoModel;
        }
        private void gamelistPickerFlyout_Closed(object sender, object e)
        {
            Common.Util.ChangeToAppTheme();
        }

        #region  游戏特性
        /// <summary>
        /// On a non-empty reply, it collapses all four feature buttons, shows only those whose name
        /// the reply lists, tags each with its feature, and lays them out in reply order. A
        /// successful empty reply leaves the buttons as they were. A failure shows the retry
        /// button.
        /// </summary>
        private async Task GetCsaGameFeatures()
        {
            var bindingAccount = AppDatas.SelectedBindingAccountData;
            var selectGameInfoModel = AppDatas.SelectedGameInfoModel;
            var Urs = "";
            if (bindingAccount != null)
                Urs = bindingAccount.Urs;
            // Features are requested for the selected game and account. The account is an empty
            // string when none is bound. Before the game list has loaded there is no game to ask
            // for.
            if (selectGameInfoModel == null)
                return;
            var resModel = await ViewModelLocator.Main.GetCsaGameFeatures(this, selectGameInfoModel.Pid, Urs);
            if (resModel.IsSuccess)
            {
                if (resModel.Result != null && resModel.Result.Count > 0)
                {
                    this.gameSpriteBt.Visibility = Visibility.Collapsed;
                    this.toolBt.Visibility = Visibility.Collapsed;
                    this.boxBt.Visibility = Visibility.Collapsed;
                    this.roleBt.Visibility = Visibility.Collapsed;
                    List<Button> list = new List<Button>();
                    // If the reply lists the toolbox and the role lookup in that order, toolBt
                    // goes to row 0, column 0 and roleBt to row 0, column 1, while the other two
                    // stay collapsed.
                    foreach (var item in resModel.Result)
                    {
                        switch (item.Name)
                        {
                            case "游戏精灵":
                                list.Add(this.gameSpriteBt);
                                this.gameSpriteBt.Tag = item;
                                this.gameSpriteBt.Visibility = Visibility.Visible;
                                break;
                            case "工具箱":
                                list.Add(this.toolBt);
                                this.toolBt.Tag = item;
                                this.toolBt.Visibility = Visibility.Visible;
                                break;
                            case "百宝箱":
                                list.Add(this.boxBt);
                                this.boxBt.Tag = item;
                                this.boxBt.Visibility = Visibility.Visible;
                                break;
                            case "角色查询":
                                list.Add(this.roleBt);
                                this.roleBt.Tag = item;
                                this.roleBt.Visibility = Visibility.Visible;
                                break;
                            // Names other than the four known ones are ignored.
                            default:
                                break;
                        }
                    }
                    this.WrapButton(list);
                }
                this.ShowGameInfo(true);
            }
            else
            {
                this.ShowGameInfo(false);
            }
        }
        /// <summary>
        /// Places buttons by their list index: 0 and 1 fill row 0, 2 and 3 fill row 1. Any button
        /// past the fourth keeps its old cell.
        /// </summary>
        private void WrapButton(List<Button> list)
        {
            for (int i = 0; i < list.Count; i++)
            {
                if (i == 0)
                {
                    Grid.SetRow(list[i], 0);
                    Grid.SetColumn(list[i], 0);
                }
                if (i == 1)
                {
                    Grid.SetRow(list[i], 0);
                    Grid.SetColumn(list[i], 1);
                }
                if (i == 2)
                {
                    Grid.SetRow(list[i], 1);
                    Grid.SetColumn(list[i], 0);
                }
                if (i == 3)
                {
                    Grid.SetRow(list[i], 1);
                    Grid.SetColumn(list[i], 1);
                }
            }
        }
        /// <summary>
        /// Tag holds the feature set by GetCsaGameFeatures; it is null if the button was never
        /// tagged, and then no feature is passed on.
        /// </summary>
        private void gameSpriteBt_Click(object sender, RoutedEventArgs e)
        {
            var feature = (sender as Button).Tag as Feature;
            GoToWebViewPage("游戏精灵", feature);
        }
        private void toolBt_Click(object sender, RoutedEventArgs e)
        {
            var feature = (sender as Button).Tag as Feature;
            GoToWebViewPage("工具箱", feature);

        }
        private void boxBt_Click(object sender, RoutedEventArgs e)
        {
            var feature = (sender as Button).Tag as Feature;
            GoToWebViewPage("百宝箱", feature);
        }
        private void roleBt_Click(object sender, RoutedEventArgs e)
        {
            var feature = (sender as Button).Tag as Feature;
            GoToWebViewPage("角色查询", feature);
        }
        /// <summary>
        /// The bundle always carries the title and adds the feature only when one is given.
        /// </summary>
        private void GoToWebViewPage(string tilename, Feature feature)
        {
            Dictionary<String, Object> bundle = new Dictionary<String, Object>();
            bundle.Add("TileName", tilename);
            if (feature != null)
                bundle.Add("Feature", feature);
            this.Navigate(typeof(WebViewPage), bundle);
        }
        /// <summary>
        /// Opens the QR login page.
        /// </summary>
        private void grbt_Click(object sender, RoutedEventArgs e)
        {
            this.Navigate(typeof(Qr_Login_Page));
        }
        #endregion
        #region review App
        /// <summary>
        /// Opens the store review page for this app, built from the app id of CurrentApp.
        /// </summary>
        private async void reviewAppBarButton_Click(object sender, RoutedEventArgs e)
        {
            var id = CurrentApp.AppId;
            var strid = id.ToString();
            await Windows.System.Launcher.LaunchUriAsync(new Uri(@"zune:reviewapp?appid=" + strid));
        }
        #endregion

        private void SetGameInfo()
        {

        }

        /// <summary>
        /// The retry button repeats the game list load when the picker is still empty, without
        /// GetGameInfo's early return, and otherwise only reloads the features. It stays disabled,
        /// with the progress bar shown, until that finishes.
        /// </summary>
        private async void getGameInfoBT_Click(object sender, RoutedEventArgs e)
        {
            this.getGameInfoBT.IsEnabled = false;
            this.gameHelperPB.Visibility = Visibility.Visible;
            if (this.gamelistPickerFlyout.ItemsSource == null)
            {
                List<GameInfoModel> modelList;
                modelList = AppDatas.CacheGameInfoModelList;
                if (modelList != null)
                    this.SetGameInfo(modelList);
                var resModel = await ViewModelLocator.Main.GetCsaProducts(this);
                if (resModel.IsSuccess)
                {
                    if (resModel.Result != null && resModel.Result.Count > 0)
                    {
                        this.SetGameInfo(resModel.Result);
                        this.gamePickerBt.IsEnabled = true;
                    }
                    this.ShowGameInfo(true);
                    await GetCsaGameFeatures();
                }
                else
                {
                    this.ShowGameInfo(false);
                }

            }
            else
            {

                await GetCsaGameFeatures();

            }



            // Restores the button and hides the progress bar whatever the outcome, so the user can
            // try again.
            this.gameHelperPB.Visibility = Visibility.Collapsed;
            this.getGameInfoBT.IsEnabled = true;
        }

    }
}
