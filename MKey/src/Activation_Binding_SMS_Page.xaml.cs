/*
 * Collects the checks needed to bind an account: an SMS code, or a serial number with a dynamic
 * password, or both. SetupUIUsingApi reads the navigation parameters and shows each input panel
 * according to its flags. The send button asks the Binding view model for an SMS code and then
 * runs a 30-second countdown through timer_Tick before it can be pressed again. The next button
 * checks that every visible field is filled, then hands all collected values to the Binding view
 * model while a progress indicator is shown.
 */
using RendaRa;
using MKey.Common;
using MKey.Controls;
using System;
using Windows.Foundation;
using Windows.Foundation.Collections;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Controls.Primitives;
using Windows.UI.Xaml.Data;
using Windows.UI.Xaml.Documents;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Media.Animation;
using Windows.UI.Xaml.Navigation;
using RendaRa.Model;
using MKey.ViewModel;
using Windows.UI.Popups;
using Comm = MKey.Common.Util;

namespace MKey
{
    public sealed partial class Activation_Binding_SMS_Page : BasePage
    {
        /// <summary>
        /// Urs and Password come only from navigation parameters and go unchanged to both the SMS
        /// request and the binding call.
        /// </summary>
        private string Urs = "";
        private string Password = "";
        private bool IsUserEkey;
        private bool IsNeed_bound_ekey_otp;
        private bool IsNeed_bound_ekey_sn;
        private bool IsNeed_sms_auth_code;
        private string Desc = "";
        private string Blurred_urs_mobile_num = "";
        private MKey.Controls.BasePage From_Page;
        /// <summary>
        /// One timer serves every send: the tick handler is attached after each successful send and
        /// removed when the countdown ends, and the button stays disabled in between, so the
        /// handler is never attached twice.
        /// </summary>
        private DispatcherTimer timer = new DispatcherTimer();
        private int time;
        public Activation_Binding_SMS_Page()
        {
            this.InitializeComponent();
        }

        protected override void SetupUIUsingApi()
        {
            // Missing parameters fall back to null, empty or false, so a page opened without flags
            // shows neither panel.
            From_Page = this.GetParameter("From_Page", (BasePage)null);
            Urs = this.GetParameter("Urs", "");
            Password = this.GetParameter("Password", "");
            IsUserEkey = this.GetParameter("IsUserEkey", false);
            IsNeed_bound_ekey_otp = this.GetParameter("IsNeed_bound_ekey_otp", false);
            IsNeed_bound_ekey_sn = this.GetParameter("IsNeed_bound_ekey_sn", false);
            IsNeed_sms_auth_code = this.GetParameter("IsNeed_sms_auth_code", false);
            Desc = this.GetParameter("Desc", "");
            Blurred_urs_mobile_num = this.GetParameter("Blurred_urs_mobile_num", "");
            // In the markup, otpSP sits beside smsSP, so each panel follows its own flags.
            if (IsNeed_sms_auth_code)
            {
                smsSP.Visibility = Windows.UI.Xaml.Visibility.Visible;
                phoneRun.Text = Blurred_urs_mobile_num;
            }
            else
            {
                smsSP.Visibility = Windows.UI.Xaml.Visibility.Collapsed;
            }

            // Either flag shows this panel, and nextBt_Click then requires both the serial and the
            // dynamic password fields.
            if (IsNeed_bound_ekey_otp||IsNeed_bound_ekey_sn)
            {
                otpSP.Visibility = Windows.UI.Xaml.Visibility.Visible;
            }
            else
            {
                otpSP.Visibility = Windows.UI.Xaml.Visibility.Collapsed;
            }
        }

        private async void sendSMSBt_Click(object sender, RoutedEventArgs e)
        {
            // The button is disabled before the await so the SMS request cannot be sent twice at
            // once; it is enabled again here on failure, or by timer_Tick once the countdown ends.
            sendSMSBt.IsEnabled = false;
            var task_result = await ViewModelLocator.Binding.SendSmsAuthCodeForBind(Urs, Password);
            if (task_result.IsSuccess)
            {
                time = 30;
                timer.Interval = TimeSpan.FromSeconds(1);
                timer.Tick +=timer_Tick;
                timer.Start();
                Util.ShowToast("短信已经发送成功，请注意查收");
            }
            else
            {
                await task_result.ShowErro(this);
                sendSMSBt.IsEnabled = true;
            }
        }

        private void HyperlinkButton_Click(object sender, RoutedEventArgs e)
        {
            this.Navigate(typeof(View.Binding_Help_Page));
        }
        private void timer_Tick(object sender,object e)
        {
            // With time starting at 30, the first tick shows 29 and the 29th shows 1; the 30th
            // reaches 0, which stops the timer and restores the button.
            time--;
            if (time>0)
            {
                sendSMSBt.Content = "重新发送 " + time;
            }
            else
            {
                timer.Tick-=timer_Tick;
                timer.Stop();
                sendSMSBt.IsEnabled = true;
                sendSMSBt.Content = "免费发送短信验证码";
            }
           
        }

        private async void nextBt_Click(object sender, RoutedEventArgs e)
        {
            // The checks follow panel visibility rather than the flags, so only visible fields are
            // required; they run in the order SMS code, serial number, dynamic password, and stop
            // at the first empty one.
            if (smsSP.Visibility == Windows.UI.Xaml.Visibility.Visible && smsTB.Text == "")
            {
                await new Windows.UI.Popups.MessageDialog("请输入短信验证码").ShowAsync();
                return;
            }
            if (otpSP.Visibility == Windows.UI.Xaml.Visibility.Visible && snTB.Text == "")
            {
                await new Windows.UI.Popups.MessageDialog("请输入该帐号已经绑定的将军令序列号").ShowAsync();
                return;
            }
            if (otpSP.Visibility == Windows.UI.Xaml.Visibility.Visible && otpTB.Text == "")
            {
                await new Windows.UI.Popups.MessageDialog("请输入该帐号已经绑定的将军令动态密码").ShowAsync();
                return;
            }
            var progress = Comm.ShowProgress("正在绑定", this);
            // Text from hidden panels is still passed, normally empty.
            await ViewModelLocator.Binding.Binding(this, From_Page, Urs, Password, IsUserEkey, Desc, null, snTB.Text, otpTB.Text, smsTB.Text);
            Comm.HideProgress(progress);
        }
    }
}
