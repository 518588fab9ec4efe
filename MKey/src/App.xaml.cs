using System;
using GalaSoft.MvvmLight.Threading;
using RendaRa.Data;
using RendaRa.Model;
using Windows.ApplicationModel.Activation;
using Windows.Phone.UI.Input;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;

namespace MKey
{
    /// <summary>
    /// The start: opens the dynamic code when a token is stored, else the SMS activation.
    /// </summary>
    public sealed partial class App : Application
    {
        /// <summary>
        /// Set by the page that takes the back key, the suspend or the resume for itself.
        /// </summary>
        public static Action BackPressedAction;
        public static Action SuspendingAction;
        public static Action ResumingAction;

        public App()
        {
            this.InitializeComponent();
            this.Suspending += (sender, e) => { if (SuspendingAction != null) SuspendingAction(); };
            this.Resuming += (sender, e) => { if (ResumingAction != null) ResumingAction(); };
            HardwareButtons.BackPressed += HardwareButtons_BackPressed;
        }

        private void HardwareButtons_BackPressed(object sender, BackPressedEventArgs e)
        {
            if (BackPressedAction != null)
            {
                e.Handled = true;
                BackPressedAction();
                return;
            }
            var rootFrame = Window.Current.Content as Frame;
            if (rootFrame != null && rootFrame.CanGoBack)
            {
                e.Handled = true;
                rootFrame.GoBack();
            }
        }

        protected override void OnLaunched(LaunchActivatedEventArgs e)
        {
            var rootFrame = Window.Current.Content as Frame;
            if (rootFrame == null)
            {
                rootFrame = new Frame();
                Window.Current.Content = rootFrame;
                DispatcherHelper.Initialize();
                // The service no longer knows this app serial: its data is cleared, so activate again.
                BaseTaskResult.ClearDataErroResponse = page => rootFrame.Navigate(typeof(Activation_Down_Sms_Page));
            }
            if (rootFrame.Content == null)
            {
                rootFrame.Navigate(AppDatas.IsEKeyExist() ? typeof(PivotPage) : typeof(Activation_Down_Sms_Page), e.Arguments);
            }
            Window.Current.Activate();
        }
    }
}
