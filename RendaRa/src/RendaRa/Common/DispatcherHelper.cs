/*
 * Runs actions on the UI thread through a dispatcher that is captured when the class is first
 * used, so that first use must happen on a thread with a current window.
 */
using System;
using Windows.UI.Core;
using Windows.UI.Xaml;

namespace RendaRa.Common
{
    public static class DispatcherHelper
    {
        public static CoreDispatcher UIDispatcher { get; private set; }


        static DispatcherHelper()  
        {
            if (UIDispatcher == null)
                UIDispatcher = Window.Current.Dispatcher;
        }

        public static async void CheckBeginInvokeOnUI(Action action)
        {
            // On the UI thread the action runs synchronously. Otherwise it is queued at normal
            // priority, and because the method is async void, the caller returns without waiting
            // for it.
            if (UIDispatcher.HasThreadAccess)
            {
                action();
            }
            else
            {
                await UIDispatcher.RunAsync(Windows.UI.Core.CoreDispatcherPriority.Normal,
                                            () => action());
            }
        }
    }
}
