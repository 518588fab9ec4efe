using MKey.Controls;
using Windows.Data.Xml.Dom;
using Windows.UI;
using Windows.UI.Notifications;
using Windows.UI.ViewManagement;
using Windows.UI.Xaml.Controls;

namespace MKey.Common
{
    /// <summary>
    /// Screen helpers: the progress overlay, toasts and the status bar colours.
    /// </summary>
    public static partial class Util
    {
        /// <summary>
        /// Lays a progress overlay with the text over the page; HideProgress takes it away.
        /// </summary>
        internal static PageAttachableProgressControl ShowProgress(string text, Page page)
        {
            var progress = new PageAttachableProgressControl();
            progress.TargetPage = page;
            progress.Title = text;
            progress.Show();
            return progress;
        }

        internal static void HideProgress(PageAttachableProgressControl progress)
        {
            if (progress != null)
            {
                progress.Dispose();
            }
        }

        public static void ShowToast(string text)
        {
            XmlDocument toastXml = ToastNotificationManager.GetTemplateContent(ToastTemplateType.ToastText01);
            toastXml.GetElementsByTagName("text")[0].AppendChild(toastXml.CreateTextNode(text));
            ToastNotificationManager.CreateToastNotifier().Show(new ToastNotification(toastXml));
        }

        /// <summary>
        /// Pickers and dialogs are drawn in the phone's theme: the status bar follows it.
        /// </summary>
        public static void ChangeToPhoneTheme()
        {
            StatusBar.GetForCurrentView().ForegroundColor = null;
        }

        /// <summary>
        /// The app's own (light) theme: dark status bar text.
        /// </summary>
        public static void ChangeToAppTheme()
        {
            StatusBar.GetForCurrentView().ForegroundColor = Colors.Black;
        }
    }
}
