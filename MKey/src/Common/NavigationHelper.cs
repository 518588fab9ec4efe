using System;
using System.Collections.Generic;
using Windows.UI.Xaml.Controls;

namespace MKey.Common
{
    /// <summary>
    /// Raises LoadState when its page is loaded and SaveState when it is unloaded.
    /// </summary>
    public class NavigationHelper
    {
        public event EventHandler<LoadStateEventArgs> LoadState;
        public event EventHandler<SaveStateEventArgs> SaveState;

        /// <summary>
        /// The handlers stay attached for the page's lifetime, so LoadState and SaveState fire on
        /// every Loaded and Unloaded, not only the first.
        /// </summary>
        public NavigationHelper(Page page)
        {
            page.Loaded += (sender, e) =>
            {
                if (LoadState != null)
                {
                    // Both the navigation parameter and the page state are always null here.
                    LoadState(this, new LoadStateEventArgs(null, null));
                }
            };
            page.Unloaded += (sender, e) =>
            {
                if (SaveState != null)
                {
                    // A new empty dictionary each time; anything the handlers put in it is not
                    // read back by this class.
                    SaveState(this, new SaveStateEventArgs(new Dictionary<string, object>()));
                }
            };
        }
    }

    public class LoadStateEventArgs : EventArgs
    {
        public LoadStateEventArgs(object navigationParameter, Dictionary<string, object> pageState)
        {
            NavigationParameter = navigationParameter;
            PageState = pageState;
        }

        public object NavigationParameter { get; private set; }
        public Dictionary<string, object> PageState { get; private set; }
    }

    public class SaveStateEventArgs : EventArgs
    {
        public SaveStateEventArgs(Dictionary<string, object> pageState)
        {
            PageState = pageState;
        }

        public Dictionary<string, object> PageState { get; private set; }
    }

    /// <summary>
    /// The page's view model values, by name.
    /// </summary>
    public class ObservableDictionary : Dictionary<string, object>
    {
    }
}
