/*
 * Reply model for sending a password-change SMS code. It adds no fields to the base parse and only
 * names codes 0 to 2.
 */
using Windows.Data.Json;

namespace RendaRa.Model
{
    public class JSendSmsAuthCodeForChangePassword : JBaseModel
    {
        public enum Code
        {
            Success = 0,
            /// <summary>
            /// URS接口给出错误返回码
            /// </summary>
            UrsPwdError = 1,
            /// <summary>
            /// URS接口返回频率过高
            /// </summary>
            Forbidden = 2
        }


        public JSendSmsAuthCodeForChangePassword(string jsonString) : base(jsonString)
        {

        }
    }
}
