/*
 * Reads the reply to a request for a bind SMS code and keeps only the masked mobile number. The
 * number is read whenever JsonObjectModel exists, whatever the reply code. It is empty when the
 * key is absent. An exception leaves it null and goes to ParseException.
 */
using System;
using Windows.Data.Json;

namespace RendaRa.Model
{
    public class JSendSmsAuthCodeForBind : JBaseModel
    {
        protected const string blurred_urs_mobile_num = "blurred_urs_mobile_num";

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


        /// <summary>
        /// “123***”
        /// 脱敏过URS注册手机号
        /// </summary>
        public string Blurred_urs_mobile_num { get; set; }

        public JSendSmsAuthCodeForBind(string jsonString) : base(jsonString)
        {
            try
            {
                if (JsonObjectModel != null)
                {
                    Blurred_urs_mobile_num = JsonObjectModel.GetNamedString(blurred_urs_mobile_num, "");
                }
            } 
            catch (Exception e)
            {
                ParseException(e);
            }
        }
    }
}
