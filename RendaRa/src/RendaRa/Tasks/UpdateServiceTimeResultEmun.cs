namespace RendaRa.Tasks
{
    /// <summary>
    /// 校准服务器时间的结果
    /// </summary>
    public enum UpdateServiceTimeResultEmun
    {
        /// <summary>
        /// NoNeedUpdate is the enum's default value, 0.
        /// </summary>
        NoNeedUpdate,
        NeedUpdate,
        Erro
    }
}
