using MKey.Controls;

namespace MKey.View
{
    /// <summary>
    /// 更换手机: how to move the token to a new phone.
    /// </summary>
    public sealed partial class ChangeMoblie_Page : BasePage
    {
        public ChangeMoblie_Page()
        {
            this.InitializeComponent();
        }
    }
}
