using MKey.Controls;
using RendaRa.Data;

namespace MKey
{
    /// <summary>
    /// 序列号: shows the app serial and the token serial stored at activation.
    /// </summary>
    public sealed partial class AppSn_Page : BasePage
    {
        protected override void SetupUIUsingApi()
        {
            appSnTB.Text = (StorageSettingHelper.Load(StorageSettingHelper.AppSn_Key) ?? "").ToString();
            ekeySnTB.Text = (StorageSettingHelper.Load(StorageSettingHelper.EkeySn_Key) ?? "").ToString();
        }

        public AppSn_Page()
        {
            this.InitializeComponent();
        }
    }
}
