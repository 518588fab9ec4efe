namespace PCLKit.API
{
    /// <summary>
    /// 产品版本信息
    /// </summary>
    public static class PPGAPIService
    {
        /// <summary>
        /// Both are compile-time constants, so callers get the values copied in when they are
        /// built.
        /// </summary>
        public const string PRODUCT_VERSION = "1.0";
        public const string PRODUCT_BUILD_NO = "1";
    }
}
