using RendaRa.Network;

namespace RendaRa.Model
{
    /// <summary>
    /// Pairs the raw HTTP outcome with the parsed model; JsonModel may be default when the request
    /// failed.
    /// </summary>
    public class ResultModel<T>
    {
        /// <summary>
        /// 请求接口的返回结果
        /// </summary>
        public HttpResult HttpResult { get; set; }

        /// <summary>
        /// 接口返回值转型为JM后的数据
        /// </summary>
        public T JsonModel { get; set; }
    }
}
