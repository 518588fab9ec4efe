using Windows.Web.Http;

namespace RendaRa.Network
{
    /// <summary>
    /// Http请求返回数据
    /// </summary>
    public class HttpResult
    {
        /// <summary>
        /// Nothing is set here, so ResultCode and HttpStatusCode start at their zero values and
        /// Data at null.
        /// </summary>
        public HttpResult()
        {

        }
        ///<summary>
        ///网络层的请求结果状态,若Http请求成功完成，该属性为Http协议返回的状态码
        ///</summary>
        public HttpStatusCode HttpStatusCode { get; set; }
        /// <summary>
        /// 业务层的请求结果状态
        /// </summary>
        public ResultCode ResultCode { get; set; }
        ///<summary>
        /// 请求返回的数据
        ///</summary>
        public string Data { get; set; }
    }
}
