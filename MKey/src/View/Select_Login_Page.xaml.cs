/*
 * Lists the bound accounts and signs one of them in, and when a Qr value was passed in, verifies
 * that QR login for the chosen account before moving on to Confirm_Login_Page. SetupUIUsingApi
 * loads the list and registers two Messenger handlers that OnNavigatedFrom unregisters. Picking an
 * account in accountLV stores it in bindingAccountData. It then either verifies at once, if that
 * account is already signed in, or opens loginGrid for a password. login_Click reads that stored
 * account, so a selection must come first.
 */
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Threading;
using MKey.Common;
using RendaRa;
using RendaRa.Data.DBModel;
using RendaRa.Encryption;
using System;
using System.Collections.Generic;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Navigation;

namespace MKey.View
{
    public sealed partial class Select_Login_Page : Controls.BasePage
    {
        /// <summary>
        /// Set only by accountLV_SelectionChanged and read by login_Click, so it is null until an
        /// account has been picked.
        /// </summary>
        private BindingAccountData bindingAccountData;
        /// <summary>
        /// An empty string means no QR login is pending; every branch that verifies tests for ""
        /// before calling VerifyQrCodeLogin.
        /// </summary>
        public string Qr = "";
        public Select_Login_Page()
        {
            this.InitializeComponent();
        }

        protected async override void SetupUIUsingApi()
        {
            loginGrid.Visibility= Visibility.Collapsed;
            // The current field value is the fallback, so without a "Qr" parameter the field stays
            // "".
            Qr = GetParameter<string>("Qr", Qr);
            var showprogress = Util.ShowProgress("", this);
            await ViewModel.ViewModelLocator.Binding.GetMyInfo(this);
            var accountdatas = await ViewModel.ViewModelLocator.Main.GetBindingAccountData();
            // A null list and an empty list are treated alike: both show the no-accounts hint.
            if (accountdatas==null|| accountdatas.Count == 0)
            {
                noUrsTipsTB.Visibility = Visibility.Visible;
            }
            else
            {
                noUrsTipsTB.Visibility = Visibility.Collapsed;
            }
            accountLV.ItemsSource = accountdatas;
            Util.HideProgress(showprogress);
            // When this message arrives, the list is fetched again and rebound on the UI thread,
            // with the same empty-list hint rule as the first load.
            Messenger.Default.Register<Object>(this, TokenHelper.BindingAccountData_ListView_Token, (o) =>
            {
                DispatcherHelper.CheckBeginInvokeOnUI(
                async () =>
                {
                    var accountdatas2 = await ViewModel.ViewModelLocator.Main.GetBindingAccountData();
                    if (accountdatas2 == null || accountdatas2.Count == 0)
                    {
                        noUrsTipsTB.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        noUrsTipsTB.Visibility = Visibility.Collapsed;
                    }
                    accountLV.ItemsSource = accountdatas2;
                });
            });
            // This message only reruns GetMyInfo for this page; it does not rebind the list.
            Messenger.Default.Register<Object>(this, TokenHelper.BindingAccountData_Loading_Token, (o) =>
            {
                DispatcherHelper.CheckBeginInvokeOnUI(
                async () =>
                {
                    await ViewModel.ViewModelLocator.Binding.GetMyInfo(this);
                });
            });
        }
        /// <summary>
        /// Both tokens registered in SetupUIUsingApi are removed here so the handlers stop running
        /// after the page is left.
        /// </summary>
        protected override void OnNavigatedFrom(NavigationEventArgs e)
        {
            base.OnNavigatedFrom(e);
            Messenger.Default.Unregister<Object>(this, TokenHelper.BindingAccountData_ListView_Token);
            Messenger.Default.Unregister<Object>(this, TokenHelper.BindingAccountData_Loading_Token);

        }
        /// <summary>
        /// Needs bindingAccountData to be set by a prior selection; the password panel is only
        /// opened from there.
        /// </summary>
        private async void login_Click(object sender, RoutedEventArgs e)
        {
            if(password.Password=="")
            {
                Util.ShowToast("请输入密码");
                return;
            }
            var showprogress = Util.ShowProgress("正在登录", this);
            // The password is hashed with Crypto.MD5Str32, and the hash, not the typed text, is
            // passed to UrsLogin.
            var simpleTaskResult = await ViewModel.ViewModelLocator.Main.UrsLogin(bindingAccountData.Urs, Crypto.MD5Str32( password.Password));
            if (simpleTaskResult.IsSuccess && Qr == "")
            {
                // Without a QR code there is nothing to verify: signing in is all.
                loginGrid.Visibility = Visibility.Collapsed;
            }
            else if (simpleTaskResult.IsSuccess)
            {
                loginGrid.Visibility = Visibility.Collapsed;
                // The same three-key dictionary is built here and in accountLV_SelectionChanged,
                // so both paths hand Confirm_Login_Page the same data.
                var b = await ViewModel.ViewModelLocator.Main.VerifyQrCodeLogin(Qr, bindingAccountData.Urs, bindingAccountData.IsUseEkey);
                if (b.IsSuccess)
                {
                    this.BottomAppBar.IsEnabled = true;
                    var dic = new Dictionary<string, Object>();
                    dic.Add("JVerifyQrCodeLogin", b.Result);
                    dic.Add("BindingAccountData", bindingAccountData);
                    dic.Add("Qr", Qr);
                    Navigate(typeof(Confirm_Login_Page), dic);
                }
                else if (b.Result != null && b.Result.Code_Json == (int)RendaRa.Model.JVerifyQrCodeLogin.Code.TokenErro)
                {
                    // A TokenErro result keeps the password panel open for the account and leaves
                    // the app bar disabled.
                    this.BottomAppBar.IsEnabled = false;
                    loginTitleTB.Text = "登录 " + bindingAccountData.Urs_Short;
                    loginGrid.Visibility = Visibility.Visible;
                }
                else
                {
                  await   b.ShowErro(this);
                }
            }
            else
            {
                await simpleTaskResult.ShowErro(this);
            }
            // The progress indicator is hidden on every path, including after Navigate.
            Util.HideProgress(showprogress);
            // The app bar comes back whenever the password panel is closed.
            if (loginGrid.Visibility == Visibility.Collapsed)
                this.BottomAppBar.IsEnabled = true;
        }

        private void cancel_Click(object sender, RoutedEventArgs e)
        {
            loginGrid.Visibility = Visibility.Collapsed;
            this.BottomAppBar.IsEnabled = true;
        }

        /// <summary>
        /// Example: an account that is already signed in, with Qr "abc", goes straight to
        /// verification. If that account is not signed in, or if Qr is "", the password panel is
        /// shown instead.
        /// </summary>
        private async void accountLV_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (accountLV.SelectedItem!=null)
            {
               
                bindingAccountData = accountLV.SelectedItem as BindingAccountData;
                var b = await ViewModel.ViewModelLocator.Main.IsUrsLogin(bindingAccountData.Urs);
                // Both conditions must hold. A signed-in account with an empty Qr still falls to
                // the else branch and opens the password panel.
                if (b== true&& Qr!="")
                {
                    var showprogress = Util.ShowProgress("正在验证", this);
                    var verifyResult = await ViewModel.ViewModelLocator.Main.VerifyQrCodeLogin(Qr, bindingAccountData.Urs, bindingAccountData.IsUseEkey);
                    if (verifyResult.IsSuccess)
                    {
                        var dic = new Dictionary<string, Object>();
                        dic.Add("JVerifyQrCodeLogin", verifyResult.Result);
                        dic.Add("BindingAccountData", bindingAccountData);
                        dic.Add("Qr", Qr);
                        Navigate(typeof(Confirm_Login_Page), dic);
                        Util.HideProgress(showprogress);
                    }
                    else
                    {
                        Util.HideProgress(showprogress);
                        // Same TokenErro rule as in login_Click: the password panel for this
                        // account is shown instead of an error.
                        if (verifyResult.Result != null && verifyResult.Result.Code_Json == (int)RendaRa.Model.JVerifyQrCodeLogin.Code.TokenErro)
                        {
                            this.BottomAppBar.IsEnabled = false;
                            loginTitleTB.Text = "登录 " + bindingAccountData.Urs_Short;
                            loginGrid.Visibility = Visibility.Visible;

                        }
                        else
                        {
                          await  verifyResult.ShowErro(this);
                        }
                    }
                    

                }
                else
                {
                    
                    // The app bar stays disabled while loginGrid is visible; cancel_Click and a
                    // login that closes the panel enable it again.
                    this.BottomAppBar.IsEnabled = false;
                    loginTitleTB.Text = "登录 "+ bindingAccountData.Urs_Short;
                    loginGrid.Visibility = Visibility.Visible;

                }
                // Clearing the selection lets the same account be picked again. The
                // SelectionChanged event this raises is stopped by the null check above.
                accountLV.SelectedItem = null;

            }
        }

        private void addAppBarButton_Click(object sender, RoutedEventArgs e)
        {
            var dic = new Dictionary<string, Object>();
            // The current page instance goes along under "From_Page" to Activation_Binding_Page.
            dic.Add("From_Page", this);
            Navigate(typeof(Activation_Binding_Page), dic);
        }
    }
}
