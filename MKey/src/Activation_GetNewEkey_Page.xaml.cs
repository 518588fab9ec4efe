/*
 * Issues a new key only after the user confirms a two-button dialog warning that the old key stops
 * working and its account binding is removed. On confirm, it shows a progress overlay and awaits
 * ActivationTask.GetClaimEKeySn. It hides the overlay, then navigates to PivotPage on success or
 * shows the result's error otherwise.
 */
using System;
using Windows.Foundation;
using Windows.Foundation.Collections;
using Windows.UI.Popups;
using RendaRa.Model;
using RendaRa.Tasks;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Controls.Primitives;
using Windows.UI.Xaml.Data;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Navigation;

namespace MKey
{
    public sealed partial class Activation_GetNewEkey_Page : MKey.Controls.BasePage
    {
        ActivationTask activationTask;

        public Activation_GetNewEkey_Page()
        {
            this.InitializeComponent();
            activationTask = new ActivationTask();
        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
        }


        async private void getNew_Click(object sender, RoutedEventArgs e)
        {
            var messageDialog = new MessageDialog("原将军令立即失效且无法取回，自动解除原来绑定的帐号，确定继续？");
            var cancelCommand = new UICommand();
            cancelCommand.Id = "0";
            cancelCommand.Label = "取消";
            var okCommand = new UICommand();
            okCommand.Id = "1";
            okCommand.Label = "继续";
            messageDialog.Commands.Add(okCommand);
            messageDialog.Commands.Add(cancelCommand);
            // ShowAsync returns the chosen UICommand, and the reference comparison below means
            // cancel, or any other result, ends the handler without sending a request.
            var uiCommand = await messageDialog.ShowAsync();
            var res = uiCommand;
            if (res == okCommand)
            {
                var progress = Common.Util.ShowProgress("正在获取新将军令", this);
                var claimEsnTaskResult = await activationTask.GetClaimEKeySn();

                Common.Util.HideProgress(progress);
                // On failure the page stays in place so the user can retry after reading the
                // error.
                if (claimEsnTaskResult.IsSuccess)
                {
                    Frame.Navigate(typeof(PivotPage));
                    return;
                }
                await claimEsnTaskResult.ShowErro(this);
            }
        }

    }
}
