/*
 * Runs device activation by phone through two routes. In the first, the user requests an SMS code
 * and submits it. In the second, the app composes an outgoing SMS and then polls the server until
 * the message is seen. Both routes share one outcome branch: a bound ekey navigates to one page,
 * while a missing or unbound ekey must first claim a serial number and then opens the binding
 * page; other results show an error. One DispatcherTimer drives a 60-second resend countdown, and
 * a shared counter caps the polling loop.
 */
using MKey.Common;
using MKey.Controls;
using RendaRa.Model;
using RendaRa.Tasks;
using System;
using System.Runtime.InteropServices.WindowsRuntime;
using System.Threading.Tasks;
using Windows.ApplicationModel.Chat;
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
    public sealed partial class Activation_Down_Sms_Page : BasePage
    {
        private NavigationHelper navigationHelper;
        private ObservableDictionary defaultViewModel = new ObservableDictionary();
        /// <summary>
        /// Performs every server call on this page; the same instance serves both activation
        /// routes.
        /// </summary>
        private ActivationTask activationTask = null;
        /// <summary>
        /// Reused across sends; its Tick handler is attached on each successful send and detached
        /// when the countdown ends.
        /// </summary>
        private DispatcherTimer timer = new DispatcherTimer();
        /// <summary>
        /// Seconds left in the resend countdown: set to 60, then decremented once per tick.
        /// </summary>
        private int time = 0;
        /// <summary>
        /// Number of QueryAppState calls in the current polling run, checked against the limit of
        /// 8.
        /// </summary>
        private int queryTimes = 0;
        

        public NavigationHelper NavigationHelper
        {
            get { return this.navigationHelper; }
        }

        /// <summary>
        /// 此可观察字典可作为一种便捷方式通过此页面
        /// 以数据绑定方式显示强类型数据。
        /// </summary>
        public ObservableDictionary DefaultViewModel
        {
            get { return this.defaultViewModel; }
        }

        public Activation_Down_Sms_Page()
        {
            // The LoadState and SaveState handlers are attached here, before any navigation, so
            // NavigationHelper can raise them for this page.
            this.InitializeComponent();
            this.activationTask = new ActivationTask();
            this.navigationHelper = new NavigationHelper(this);
            this.navigationHelper.LoadState += NavigationHelper_LoadState;
            this.navigationHelper.SaveState += NavigationHelper_SaveState;
        }

        /// <summary>
        /// 使用在导航过程中传递的内容填充页。在从以前的会话
        /// 重新创建页时，也会提供任何已保存状态。
        /// </summary>
        /// <param name="sender">
        /// 事件的源(通常为 <see cref="NavigationHelper"/>)
        /// </param>
        /// <param name="e">事件数据，其中既提供在最初请求此页时传递给
        /// <see cref="Frame.Navigate(Type, Object)"/> 的导航参数，又提供
        /// 此页在以前会话期间保留的状态的
        /// 字典。首次访问页面时，该状态将为 null。</param>
        private void NavigationHelper_LoadState(object sender, LoadStateEventArgs e)
        {
           
        }

        /// <summary>
        /// 保留与此页关联的状态，以防挂起应用程序或
        /// 从导航缓存中放弃此页。值必须符合
        /// <see cref="SuspensionManager.SessionState"/> 的序列化要求。
        /// </summary>
        /// <param name="sender">事件的源(通常为 <see cref="NavigationHelper"/>)</param>
        /// <param name="e">提供要使用可序列化状态填充的空白字典
        /// 的事件数据。</param>
        private void NavigationHelper_SaveState(object sender, SaveStateEventArgs e)
        {
        }

        #region NavigationHelper 注册

        protected override void SetupUIUsingApi()
        {
            RemoveAllBackEntryPage();
        }


        private async void getSmsBt_Click(object sender, RoutedEventArgs e)
        {
            // Only an exactly empty string is rejected; whitespace-only input still reaches the
            // server.
            if (phoneTb.Text == "")
            {
                var dlg = new MessageDialog("请输入手机号码");
                await dlg.ShowAsync();
                return;
            }

            // Disabled before the request so a second tap cannot send twice. It is re-enabled here
            // on failure, or by timer_Tick once the countdown ends.
            getSmsBt.IsEnabled = false;
            SimpleTaskResult resultData = await activationTask.SendSmsCode(phoneTb.Text);
            if (resultData.IsSuccess)
            {
                // With time at 60, the first tick shows 59 and the 59th shows 1. The 60th tick
                // brings it to 0 and restores the button.
                time = 60;
                timer.Interval = TimeSpan.FromSeconds(1);
                // Subscribing on every success never doubles the handler, because the button stays
                // disabled until timer_Tick unsubscribes.
                timer.Tick += timer_Tick;
                timer.Start();
                Util.ShowToast("短信已经发送成功，请注意查收");
            }
            else
            {
                await resultData.ShowErro(this);
                getSmsBt.IsEnabled = true;
            }
        }






        private void timer_Tick(object sender, object e)
        {
            time--;
            if (time <= 0)
            {
                // Unsubscribing before the next send's += keeps one handler; two handlers would
                // decrement twice per second and halve the countdown.
                timer.Tick -= timer_Tick;
                timer.Stop();
                getSmsBt.IsEnabled = true;
                getSmsBt.Content = "获取验证码";
            }
            else
            {
                getSmsBt.Content = time + "秒后可再次获取";
            }
        }


        //点击了下一步按钮。显示下一步界面
        private async void nextBt_Click(object sender, RoutedEventArgs e)
        {
            if (phoneTb.Text == "")
            {
                var dlg = new MessageDialog("请输入手机号码");
                await dlg.ShowAsync();
                return;
            }
            if (smsCodeTb.Text == "")
            {
                var dlg = new MessageDialog("请输入短信验证码");
                await dlg.ShowAsync();
                return;
            }
            // Every branch below hides this overlay before it navigates or shows an error.
            PageAttachableProgressControl pro = Util.ShowProgress("正在验证", this);
            MultipleTaskResult<JSmsAuthCodeActivate.Code> resultData = await activationTask.SmsAuthCodeActivate(phoneTb.Text,smsCodeTb.Text);

            // Code is read only when IsResultCode is set; otherwise control skips the switch and
            // reaches the generic error below.
            if (resultData.IsResultCode)
            {
                switch (resultData.Code)
                { 
                    case JSmsAuthCodeActivate.Code.EkeyBound:
                        Util.HideProgress(pro);
                        this.Frame.Navigate(typeof(Activation_GetEkeyBack_Page));
                        break;
                    case JSmsAuthCodeActivate.Code.NoEkey:
                    case JSmsAuthCodeActivate.Code.EkeyNotBound:
                        // NoEkey and EkeyNotBound share this path. The page navigates only if
                        // claiming the serial succeeds; on failure it stays here and shows the
                        // error.
                        SimpleTaskResult claimSnResult = await activationTask.GetClaimEKeySn();
                        if (claimSnResult.IsSuccess)
                        {
                            Util.HideProgress(pro);
                            this.Frame.Navigate(typeof(Activation_Binding_Page));
                        }
                        else
                        {
                            Util.HideProgress(pro);
                            await claimSnResult.ShowErro(this);
                        }


                     
                     
                        break;
                    // WrongCode, ERROR and any unlisted code are all handled the same way, by
                    // hiding the overlay and showing the result's error.
                    case JSmsAuthCodeActivate.Code.WrongCode:
                        Util.HideProgress(pro);
                        await resultData.ShowErro(this);
                        break;
                    case JSmsAuthCodeActivate.Code.ERROR:
                        Util.HideProgress(pro);
                        await resultData.ShowErro(this);
                        break;
                    default:
                        Util.HideProgress(pro);
                        await resultData.ShowErro(this);
                        break;
                }
                // Returning here stops the fallback error below from also running after a code was
                // handled.
                return;
            }
            Util.HideProgress(pro);
            // Reached only when no result code came back; the error is shown through the
            // BaseTaskResult view of the result.
            await ((BaseTaskResult)resultData).ShowErro(this);
        }

        private void countryHB_Click(object sender, RoutedEventArgs e)
        {

        }


        
        /// <summary>
        /// 点击了发送SMS按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void sendSMSHB_Click(object sender, RoutedEventArgs e)
        {

            // The overlay stays up through composing and polling; QueryAppState is responsible for
            // hiding it.
            PageAttachableProgressControl pro = Util.ShowProgress("正在验证", this);
            queryTimes = 0;      //把查询次数累加清0
            SimpleTaskResult<JClaimAppSn> resultData =  await activationTask.GetSmsAndAppSn();
            if (resultData.IsSuccess)
            {
                ChatMessage chatMessage = new ChatMessage();
                chatMessage.Body = resultData.Result.Sms_content;
                chatMessage.Recipients.Add(resultData.Result.Sms_num);
                // This only opens the system compose screen. Polling starts after it returns,
                // whether or not the user sent the message.
                await ChatMessageManager.ShowComposeSmsMessageAsync(chatMessage);
                // Called without await, because QueryAppState is async void: this handler returns
                // while polling continues, and the overlay is passed along so the poll can hide
                // it.
                QueryAppState(pro);

            }
            else
            {
                Util.HideProgress(pro);
                await resultData.ShowErro(this);
            }
        }


        /// <summary>
        /// 进行查询
        /// </summary>
        private async void QueryAppState(PageAttachableProgressControl pro)
        {
            // Incremented before each query. Calls 1 to 8 that get SMSNotReceived retry; the 9th
            // gives the timeout, after eight 2-second waits (16 s plus request time).
            queryTimes++;
            MultipleTaskResult<JQueryAppState.Code> resultData = await activationTask.QueryAppState();
            if (resultData.IsResultCode)
            {
                switch (resultData.Code)
                {
                    case JQueryAppState.Code.EkeyBound:
                        Util.HideProgress(pro);
                        this.Frame.Navigate(typeof(Activation_GetEkeyBack_Page));
                        break;
                    case JQueryAppState.Code.NoEkey:
                    case JQueryAppState.Code.EkeyNotBound:
                        // Same claim-then-bind step as in nextBt_Click.
                        SimpleTaskResult simpleResult = await activationTask.GetClaimEKeySn();
                        if (simpleResult.IsSuccess)
                        {
                            Util.HideProgress(pro);
                            this.Frame.Navigate(typeof(Activation_Binding_Page));
                        }
                        else
                        {
                            Util.HideProgress(pro);
                            await simpleResult.ShowErro(this);
                        }
                        break;
                    case JQueryAppState.Code.SMSNotReceived:          //还没成功，等待
                        if (queryTimes > 8)     //如果次数大于8，就显示超时界面
                        {
                            Util.HideProgress(pro);
                            var dlg = new MessageDialog("验证超时，请重试");
                            await dlg.ShowAsync();
                        }
                        else
                        {
                            await Task.Delay(2000);       //延迟2秒
                            // Each retry is a fresh async void call that is not awaited, so only
                            // queryTimes links the calls in a chain.
                            QueryAppState(pro);           //重新查询一次
                        }
                        break;
                    default:
                        Util.HideProgress(pro);       //其他的错误都显示错误窗口
                        await resultData.ShowErro(this);
                        break;
                }
            }
            else
            {
                // A result without a code ends polling at once, with no retry.
                Util.HideProgress(pro);
                await ((BaseTaskResult)resultData).ShowErro(this);
            }
        }



        #endregion
    }
}
