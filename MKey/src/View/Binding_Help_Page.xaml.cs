using MKey.Controls;

namespace MKey.View
{
    /// <summary>
    /// 绑定帮助
    /// </summary>
    public sealed partial class Binding_Help_Page : BasePage
    {
        /// <summary>
        /// This page has no code of its own beyond loading its markup.
        /// </summary>
        public Binding_Help_Page()
        {
            this.InitializeComponent();
        }
    }
}
