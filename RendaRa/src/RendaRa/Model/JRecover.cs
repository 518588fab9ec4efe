using Windows.Data.Json;

namespace RendaRa.Model
{
    /// <summary>
    /// Inherits all parsing from JClaimEKeySn and only redefines the reply codes, including a
    /// negative one.
    /// </summary>
    public class JRecover : JClaimEKeySn
    {
        public enum Code
        {
            /// <summary>
            /// 用户取回uid方式に失败。今は短信未受领
            /// </summary>
            SMSNotReceived = -2,
            /// <summary>
            /// 底层操作成功
            /// </summary>
            Success = 0,
            /// <summary>
            /// 底层操作不成功,数据没找回
            /// </summary>
            NotMatched = 1,
            /// <summary>
            /// 底层操作不成功,没有ekey
            /// </summary>
            NoEkey = 2,
            /// <summary>
            /// urs 参数错误，没有uid，无法执行
            /// </summary>
            UrsError = 4,
            /// <summary>
            /// appSn写入超过有效期
            /// </summary>
            AppSnTimeOut = 5
        }

        /// <summary>
        /// No extra fields are read here.
        /// </summary>
        public JRecover(string jsonString) : base(jsonString)
        {
        }
    }
}
