namespace ClaimApi
{
    /// <summary>
    /// 服务地址: the service base address, ending in "/". Bootstrapper sets it from the settings.
    /// </summary>
    internal static class AppConfig
    {
        public static string DomainName = "";
    }
}
