/*
 * Collects free-text feedback, checks its length, and submits it through GeneralTask.Feedback. On
 * success it thanks the user and navigates back. On failure it leaves the page open with the text
 * kept, and lets the result report its own error.
 */
using MKey.Common;
using RendaRa.Model;
using RendaRa.Tasks;
using System;
using Windows.UI.Popups;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Controls.Primitives;
using Windows.UI.Xaml.Data;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Navigation;

namespace MKey.View
{
    public sealed partial class Feedback_Page : MKey.Controls.BasePage
    {
        public Feedback_Page()
        {
            this.InitializeComponent();
        }

        private async void okAppBarButton_Click(object sender, RoutedEventArgs e)
        {
            if (infoTB.Text == "")
            {
                await new MessageDialog("反馈内容过短，请重新输入").ShowAsync();
            }
            else if (infoTB.Text.Length > 200)
            {
                await new MessageDialog("反馈内容过长（超过了200字），请重新输入").ShowAsync();
            }
            else
            {
                SimpleTaskResult result = await new GeneralTask().Feedback(infoTB.Text);
                if (result.IsSuccess)
                {
                    await new MessageDialog("提交成功！您的支持是我们改进的动力，非常感谢！").ShowAsync();
                    Frame.GoBack();
                }
                else
                {
                    // The page stays open on failure, so the typed feedback can be submitted again
                    // unchanged.
                    await result.ShowErro(this);
                }
            }
        }
    }
}
