/*
 * Reads the reply that says whether the URS account has a linked mobile, and keeps its masked
 * number. The number is read whenever JsonObjectModel exists, so for NoRelatedMobile it is also
 * set, usually empty. A parse exception leaves it null and goes to ParseException.
 */
using System;
using Windows.Data.Json;

namespace RendaRa.Model
{
    public class JUrsRelatedMobile : JBaseModel
    {
        protected const string blurred_urs_mobile_num = "blurred_urs_mobile_num";

        public enum Code
        {
            Success = 0,
            /// <summary>
            /// URS未关联手机，无短信指令验证功能
            /// </summary>
            NoRelatedMobile = 1,
        }


        /// <summary>
        /// “123***”
        /// 脱敏过URS注册手机号
        /// </summary>
        public string Blurred_urs_mobile_num { get; set; }

        public JUrsRelatedMobile(string jsonString) : base(jsonString)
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
