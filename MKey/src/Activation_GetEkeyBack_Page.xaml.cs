/*
 * Recovers an existing key for a typed account name, and suggests email addresses while that name
 * is typed. The next button checks that the box is not empty and shows a progress overlay. It then
 * awaits ActivationTask.Recover and hides the overlay. On a Success code it navigates to
 * PivotPage; otherwise it hands the result to ShowErro. The text-changed handler rebuilds the
 * suggestion list on each edit, and the chosen flag set on a pick makes it skip exactly one
 * rebuild.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Windows.UI.Popups;
using RendaRa.Tasks;
using Windows.Foundation.Collections;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Navigation;
using Coding4Fun.Toolkit.Controls;
using Windows.UI;
using MKey.Common;
using RendaRa.Common;

namespace MKey
{
    public sealed partial class Activation_GetEkeyBack_Page : MKey.Controls.BasePage
    {
        ActivationTask activationTask;
        bool chosen;
        public Activation_GetEkeyBack_Page()
        {
            this.InitializeComponent();
            activationTask = new ActivationTask();
        }
        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
        }
        async private void nextBt_Click(object sender, RoutedEventArgs e)
        {
            if (userTB.Text =="")
            {
                await new MessageDialog("请输入网易帐号").ShowAsync();
                return;  
            }
            var progress = Util.ShowProgress("正在取回", this);

            RendaRa.Model.MultipleTaskResult<RendaRa.Model.JRecover.Code> taskResult = await activationTask.Recover(userTB.Text);
            Util.HideProgress(progress);
            // Only a result code of Success navigates away; any other code, or a result that
            // carries no code, falls through to the error display below.
            if (taskResult.IsResultCode)
            {
                switch (taskResult.Code)
                {
                    case RendaRa.Model.JRecover.Code.Success:
                        Util.ShowToast("你已成功取回将军令");
                        Frame.Navigate(typeof(PivotPage));
                        return;
                    default:
                        break;
                }
            }

            await taskResult.ShowErro(this);
            
        }

        private void newEkeyHB_Click(object sender, RoutedEventArgs e)
        {
            Frame.Navigate(typeof(Activation_GetNewEkey_Page));
        }

        #region UserName_TextChanged 自动补全
        private void UserName_TextChanged(AutoSuggestBox sender, AutoSuggestBoxTextChangedEventArgs args)
        {
            if (chosen)
            {
                // The flag is cleared before returning, so only the single text change caused by
                // picking a suggestion is ignored and later edits rebuild the list normally.
                chosen = false;
                return;
            }

            if (userTB.Text == "")
            {
                userTB.ItemsSource = null;
                return;
            }
            // Writing Text back can raise this handler again, but the text is then already
            // lowercase, so this branch is skipped and cannot loop.
            if(userTB.Text!=userTB.Text.ToLower()) userTB.Text = userTB.Text.ToLower();
            List<string> suggestions = new List<string>();
            if (userTB.Text != "")
            {
                // Text before the first '@' is the local part; with no '@' the whole text is used.
                // Example: "bob@gm" gives "bob", and each host yields "bob@" plus that host, kept
                // only if it contains "bob@gm".
                int i = userTB.Text.IndexOf('@');
                if (i < 0) i = userTB.Text.Length;
                var preText = userTB.Text.Substring(0, i);
                var commonEmailHosts = RendaRaUtil.CommonEmailHosts;
                foreach (var item in commonEmailHosts)
                {
                    var preString = preText + "@" + item;
                    // The case-insensitive check keeps one entry per address even if the host list
                    // repeats a host.
                    if (!suggestions.Contains<string>(preString, StringComparer.CurrentCultureIgnoreCase))//去重
                    {
                        if (preString.ToLower().Contains(userTB.Text.ToLower()))
                        {
                            suggestions.Add(preString);
                        }
                    }
                }
            }
            userTB.ItemsSource = suggestions;
        }
        private void UserName_SuggestionChosen(AutoSuggestBox sender, AutoSuggestBoxSuggestionChosenEventArgs args)
        {
            chosen = true;
        }
        #endregion
    }
}
