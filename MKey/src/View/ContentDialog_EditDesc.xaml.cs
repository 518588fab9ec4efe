using RendaRa.Data;
using RendaRa.Data.DBModel;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;

namespace MKey.View
{
    /// <summary>
    /// 编辑备注: edits an account's description and saves it.
    /// </summary>
    public sealed partial class ContentDialog_EditDesc : ContentDialog
    {
        /// <summary>
        /// Must be set before the dialog is shown; Loaded reads it, and the save writes back into
        /// this same object.
        /// </summary>
        public BindingAccountData data;

        public ContentDialog_EditDesc()
        {
            this.InitializeComponent();
        }

        private void ContentDialog_EditDesc_Loaded(object sender, RoutedEventArgs e)
        {
            this.Title = "编辑备注 " + this.data.Urs_Short;
            this.descTB.Text = this.data.Desc;
        }

        private async void ContentDialog_PrimaryButtonClick(ContentDialog sender, ContentDialogButtonClickEventArgs args)
        {
            // The deferral keeps the dialog open until the save has finished.
            var deferral = args.GetDeferral();
            this.data.Desc = this.descTB.Text;
            await DBHelper<BindingAccountData>.Current.SaveItem(this.data);
            deferral.Complete();
        }
    }
}
