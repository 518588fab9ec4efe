using Windows.Data.Json;

namespace RendaRa.Model
{
    public class JSmsAuthCodeActivate : JBaseModel
    {
        public enum Code
        {
            /// <summary>
            /// 没有eKey
            /// </summary>
            NoEkey = 0,

            /// <summary>
            /// 有eKey未绑定
            /// </summary>
            EkeyNotBound = 1,

            /// <summary>
            /// eKey已绑定
            /// </summary>
            EkeyBound = 2,

            /// <summary>
            /// 短信验证码为错误
            /// </summary>
            WrongCode = 4,

            /// <summary>
            /// 其它错误
            /// </summary>
            ERROR = 5

        }


        /// <summary>
        /// Adds no fields; code 0 here means no key, not success.
        /// </summary>
        public JSmsAuthCodeActivate(string jsonString) : base(jsonString)
        {
        }
    }
}
