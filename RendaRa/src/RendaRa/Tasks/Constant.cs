namespace RendaRa.Tasks
{
    /// <summary>
    /// 本地数据读取失败的提示
    /// </summary>
    public static class EXCEPTION
    {
        /// <summary>
        /// Set as ErroString by every ActivationTask step that finds no stored app serial.
        /// </summary>
        public const string IO_LOAD = "读取本地数据失败，请重新激活";
    }

    public static class Constant
    {
        public const string router_read_error = "读取终端序列号失败，请重新激活";
    }
}
