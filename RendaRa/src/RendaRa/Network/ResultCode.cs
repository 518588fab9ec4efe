namespace RendaRa.Network
{
    /// <summary>
    /// 网络层的请求结果
    /// </summary>
    public enum ResultCode
    {
        /// <summary>
        /// None is the zero value, so an unset ResultCode reads as None, not OK.
        /// </summary>
        None,
        OK,
        NoNetwork,
        TimeOut,
        WebException,
        Exception
    }
}
