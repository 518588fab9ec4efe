/*
 * A page that asks the user to confirm a QR-code login for a bound account. SetupUIUsingApi reads
 * the login request, the QR string and the account from the navigation parameters and shows the
 * request's details. Accepting calls ConfirmQrCodeLogin; on success the page navigates to
 * PivotPage. A token error opens a password overlay instead, and its login button signs in,
 * verifies the QR login again and reruns the confirmation. The handlers share Qr and
 * bindingAccountData, and the app bar stays disabled while the overlay is open.
 */
using RendaRa.Common;
using RendaRa.Encryption;
using RendaRa.Model;
using System;
using System.Collections.Generic;
using Windows.Foundation;
using Windows.Foundation.Collections;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Controls.Primitives;
using Windows.UI.Xaml.Data;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Navigation;
using GalaSoft.MvvmLight.Messaging;
using Windows.UI.Popups;
using MKey.Common;
using RendaRa.Data.DBModel;
using MKey.Controls;
using System.Threading.Tasks;
using MKey.ViewModel;

namespace MKey.View
{
    public sealed partial class Confirm_Login_Page : BasePage
    {
        /// <summary>
        /// Holds the login request passed in by the previous page; its Time, Product and Ip_locale
        /// fill the detail labels.
        /// </summary>
        public JVerifyQrCodeLogin jVerifyQrCodeLogin;
        /// <summary>
        /// The account being confirmed: Urs is sent to the server and Urs_Short is shown in the
        /// labels and the overlay title.
        /// </summary>
        private BindingAccountData bindingAccountData;
        public bool IsShowSuccess = false;
        public Confirm_Login_Page()
        {
            this.InitializeComponent();
        }

        protected override void SetupUIUsingApi()
        {
            jVerifyQrCodeLogin = this.GetParameter("JVerifyQrCodeLogin", jVerifyQrCodeLogin);
            Qr = this.GetParameter("Qr", Qr);
            bindingAccountData = this.GetParameter("BindingAccountData", bindingAccountData);
            // When no login request is passed, the detail labels are left as they are.
            if (jVerifyQrCodeLogin != null)
            {
                ursTB.Text = bindingAccountData.Urs_Short;
                var t = RendaRaUtil.TimpstampToDateTime(jVerifyQrCodeLogin.Time);
                // The date parts are joined without zero padding, so a time of 9:05 is shown as
                // "9:5".
                timeTb.Text = t.Year + "年" + t.Month + "月" + t.Day + "日 " + t.Hour + ":" + t.Minute;
                productTB.Text = jVerifyQrCodeLogin.Product;
                placeTB.Text = jVerifyQrCodeLogin.Ip_locale;
            }
        }

        private async void acceptAppBarButton_Click(object sender, RoutedEventArgs e)
        {
            // Login is async void and is not awaited, so this handler returns before the
            // confirmation finishes.
            Login();
        }


        private async void Login()
        {
            // When Qr is still empty (its default), Login does nothing.
            if (Qr != "")
            {
                var control = Common.Util.ShowProgress("正在确认登录", this);
                var jSimpleTaskResult = await MKey.ViewModel.ViewModelLocator.Main.ConfirmQrCodeLogin(Qr, bindingAccountData.Urs);
                Util.HideProgress(control);
                if (jSimpleTaskResult.IsSuccess)
                {
                    var parameter = new Dictionary<string, object>();
                    parameter.Add("FromPage", this);
                    // This page is passed under "FromPage", and the toast follows 500 ms after
                    // navigation begins.
                    Navigate(typeof(PivotPage), parameter);
                    await Task.Delay(500);
                    Util.ShowToast("已成功发送登录请求，请留意登录结果");
                }
                else
                {
                    // TokenErro asks for the password again. The app bar is disabled so the user
                    // cannot confirm again while the password overlay is open.
                    if (jSimpleTaskResult.Result.Code_Json == (int)JConfirmQrCodeLogin.Code.TokenErro)
                    {
                        BottomAppBar.IsEnabled = false;
                        loginTitleTB.Text = "登录 " + bindingAccountData.Urs_Short;
                        loginGrid.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        await jSimpleTaskResult.ShowErro(this, false);
                    }
                }
            }
        }
        /// <summary>
        /// Leaves the page without sending any confirmation.
        /// </summary>
        private void cancelAppBarButton_Click(object sender, RoutedEventArgs e)
        {
            Frame.GoBack();
        }

        private async void login_Click(object sender, RoutedEventArgs e)
        {
            // An empty password is rejected locally, before any request is made.
            if (password.Password == "")
            {
                Util.ShowToast("请输入密码");
                return;
            }
            var control = Util.ShowProgress("正在登录", this);
            // The password is hashed with Crypto.MD5Str32 before it is sent, never sent as typed.
            var jSimpleTaskResult = await MKey.ViewModel.ViewModelLocator.Main.UrsLogin(bindingAccountData.Urs, Crypto.MD5Str32(password.Password));
            if (jSimpleTaskResult.IsSuccess)
            {
                loginGrid.Visibility = Visibility.Collapsed;
                // After a successful sign-in, the QR login is verified again with the account's
                // IsUseEkey flag before the confirmation is retried, and the progress indicator
                // stays up until this answer arrives.
                var rs = await MKey.ViewModel.ViewModelLocator.Main.VerifyQrCodeLogin(Qr, bindingAccountData.Urs, bindingAccountData.IsUseEkey);
                if (rs.IsSuccess)
                {
                    Util.HideProgress(control);
                    BottomAppBar.IsEnabled = true;

                    // This reruns the confirmation. If it fails again with TokenErro, the overlay
                    // reopens, so each retry needs another password entry.
                    Login();
                }
                else
                {
                    Util.HideProgress(control);
                    // TokenErro here keeps the password overlay up for another attempt, with the
                    // app bar disabled; any other error gives the app bar back.
                    if (rs.Result.Code_Json == (int)JVerifyQrCodeLogin.Code.TokenErro)
                    {
                        loginTitleTB.Text = "登录 " + bindingAccountData.Urs_Short;
                        loginGrid.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        BottomAppBar.IsEnabled = true;
                        await rs.ShowErro(this, false);
                    }
                }
            }
            else
            {
                Util.HideProgress(control);
                await jSimpleTaskResult.ShowErro(this, false);
            }
        }

        /// <summary>
        /// Closes the overlay and re-enables the app bar so the user can accept or cancel again; no
        /// request is sent.
        /// </summary>
        private void cancel_Click(object sender, RoutedEventArgs e)
        {
            loginGrid.Visibility = Visibility.Collapsed;
            BottomAppBar.IsEnabled = true;
        }

        /// <summary>
        /// Filled from the "Qr" navigation parameter in SetupUIUsingApi and sent to both
        /// ConfirmQrCodeLogin and VerifyQrCodeLogin.
        /// </summary>
        public string Qr = "";

    }
}
