/*
 * Gives the app's pages a common base for navigation. On each arrival it keeps a
 * Dictionary<string, object> parameter if one was passed, then calls the SetupUIUsingApi hook that
 * subclasses override. GetParameter reads typed values back from that dictionary, and Navigate
 * passes such dictionaries on to the next page. The other members trim the frame's back stack, go
 * back, and show or hide a progress control that is created lazily and tied to this page. The
 * hardware back-button handler is attached only between OnNavigatedTo and OnNavigatedFrom.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Windows.Phone.UI.Input;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Navigation;

namespace MKey.Controls
{
    public class BasePage : Page
    {
        /// <summary>
        /// navigation params
        /// </summary>
        private Dictionary<string, object> navigationParams;

        /// <summary>
        /// Stays null until the first ShowProgressBar call, which HideProgressBar checks before
        /// hiding.
        /// </summary>
        private PageAttachableProgressControl Progress_;

        /// <summary>
        /// 构造函数
        /// </summary>
        public BasePage()
        {
        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            // The page takes the global event only while it is shown; OnNavigatedFrom lets it go,
            // so a page left behind is not kept alive by it.
            HardwareButtons.BackPressed += HardwareButtons_BackPressed;
            // A parameter of any other type, or null, does not replace the dictionary kept from an
            // earlier arrival on this same instance.
            if (e.Parameter is Dictionary<string, object>)
            {
                navigationParams = (Dictionary<string, object>)e.Parameter;
            }
            // SetupUIUsingApi runs after the parameters are stored, so overrides can already read
            // them through GetParameter.
            SetupUIUsingApi();
            base.OnNavigatedTo(e);
        }

        protected override void OnNavigatedFrom(NavigationEventArgs e)
        {
            HardwareButtons.BackPressed -= HardwareButtons_BackPressed;
            base.OnNavigatedFrom(e);
        }

        /// <summary>
        /// UI初始化
        /// </summary>
        protected virtual void SetupUIUsingApi() { }

        /// <summary>
        /// 获取参数
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="key"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        internal T GetParameter<T>(string key, T defaultValue)
        {
            if (navigationParams == null)
            {
                return defaultValue;
            }

            // The type check makes a value of another type fall back to the default instead of
            // throwing on the cast; e.g. GetParameter<int>("id", 0) on a stored string returns 0.
            // A stored null also gives the default, since null is never "is T".
            if (navigationParams.Keys.Contains(key) && (navigationParams[key] is T))
            {
                return (T)navigationParams[key];
            }
            return defaultValue;
        }

        /// <summary>
        /// 换页
        /// </summary>
        /// <param name="sourcePageType"></param>
        /// <param name="parameter"></param>
        /// <returns></returns>
        internal bool Navigate(Type sourcePageType, Dictionary<string, object> parameter = null)
        {
            // The dictionary, or null, arrives as e.Parameter in the next page's OnNavigatedTo.
            return Frame.Navigate(sourcePageType, parameter);
        }

        /// <summary>
        /// 返回键
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void HardwareButtons_BackPressed(object sender, BackPressedEventArgs e)
        {
        }

        /// <summary>
        /// 显示等待条
        /// </summary>
        protected void ShowProgressBar(string message)
        {
            // The control is made and tied to this page only once; later calls only change its
            // title before showing it.
            if (Progress_ == null)
            {
                Progress_ = new PageAttachableProgressControl();
                Progress_.TargetPage = this;
            }
            Progress_.Title = message;
            Progress_.Show();
        }
        /// <summary>
        /// 隐藏等待条
        /// </summary>
        protected void HideProgressBar()
        {
            if (Progress_ != null)
            {
                Progress_.Hide();
            }
        }

        /// <summary>
        /// 返回上一个页面
        /// </summary>
        protected void EndPage()
        {
            // Does nothing when there is no frame or the back stack is empty.
            if ((Frame != null) && (Frame.CanGoBack))
            {
                this.Frame.GoBack();
            }
        }

        /// <summary>
        /// 本来Back一次就回到上个界面的，
        /// 但是由于DispatchConsoleMessage的错误，如果第4个界面请求域名出错，点击后退按钮，会导致进入第1个界面
        /// 导致又是一个死循坏
        /// 所以当到第4个界面时，只能手动移除第2,第3个界面，直接回到首界面
        /// </summary>
        protected void RemoveAllBackEntryPage()
        {
            if (Frame != null)
            {
                // Pops entries from the newest end until none remain, so CanGoBack becomes false
                // and the current page acts as the root.
                while (Frame.BackStack.Count > 0)
                {
                    if (Frame.CanGoBack && Frame.BackStack.Count > 0)
                    {
                        Frame.BackStack.RemoveAt(Frame.BackStack.Count - 1);
                    }
                }
            }
        }

        /// <summary>
        /// 返回上一个页面
        /// </summary>
        /// <summary>
        /// 本来Back一次就回到上个界面的，
        /// 但是由于DispatchConsoleMessage的错误，如果第4个界面请求域名出错，点击后退按钮，会导致进入第1个界面
        /// 导致又是一个死循坏
        /// 所以当到第4个界面时，只能手动移除第2,第3个界面，保留第1个界面，再手动返回第1个界面
        /// </summary>
        public void RemoveEntryPageAndGoBack()
        {
            if (Frame != null)
            {
                // Keeps only the oldest entry at index 0 and then goes back to it; e.g. with three
                // entries the last two are removed and GoBack lands on the first page.
                while (Frame.BackStack.Count > 1)
                {
                    if (Frame.CanGoBack && Frame.BackStack.Count > 1)
                    {
                        Frame.BackStack.RemoveAt(Frame.BackStack.Count - 1);
                    }
                }

                if (Frame.CanGoBack)
                {
                    this.Frame.GoBack();
                }
            }
        }

        //移除指定数目的Entry
        public void RemoveEntryPage(int count)
        {
            if (Frame != null)
            {
                for (int i = 0; i < count; i++)
                {
                    // Removes at most count entries from the newest end and never the last
                    // remaining one; a count of zero or less removes nothing.
                    if (Frame.CanGoBack && Frame.BackStack.Count > 1)
                    {
                        Frame.BackStack.RemoveAt(Frame.BackStack.Count - 1);
                    }
                }
            }
        }
    }
}
