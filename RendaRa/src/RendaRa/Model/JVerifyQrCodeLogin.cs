/*
 * Reads the result of verifying a QR code login: the product, IP, IP region and time of the login.
 * The four values are read only when JsonObjectModel exists and Code_Json is Success. For error
 * codes 1 to 3 the strings stay null and Time stays 0.
 */
using System;
using Windows.Data.Json;

namespace RendaRa.Model
{
    public class JVerifyQrCodeLogin : JBaseModel
    {
        protected const string product = "product";
        protected const string ip = "ip";
        protected const string ip_locale = "ip_locale";
        protected const string time = "time";

        public enum Code
        {
            Success = 0,
            /// <summary>
            ///  错误1 – 传入的参数tkn无法解析
            /// </summary>
            TokenErro = 1,
            /// <summary>
            /// 错误2 – 传入的参数qrc中包含的appid已经失效 
            /// </summary>
            QrErro = 2,
            /// <summary>
            /// 错误3 – 发送otp时失败
            /// </summary>
            EKeyOtpErro = 3

        }


        /// <summary>
        /// eCode显示设备产品号
        /// </summary>
        public string Product { get; set; }

        /// <summary>
        /// IP地址 
        /// </summary>
        public string Ip { get; set; }

        /// <summary>
        /// IP的国家数据地区名称 
        /// </summary>
        public string Ip_locale { get; set; }

        /// <summary>
        /// 时间戳 
        /// </summary>
        public int Time { get; set; }


        public JVerifyQrCodeLogin(string jsonString) : base(jsonString)
        {
            try
            {
                // Fields are read one by one, so an exception in a later read keeps the values set
                // before it. Missing keys give empty strings or 0 rather than null.
                if (this.JsonObjectModel != null && this.Code_Json == (int)Code.Success)
                {
                    this.Product = JsonObjectModel.GetNamedString(product, "");
                    this.Ip = JsonObjectModel.GetNamedString(ip, "");
                    this.Ip_locale = JsonObjectModel.GetNamedString(ip_locale, "");
                    // The number is a double. Casting to int drops any fraction, so 12.7 becomes
                    // 12.
                    this.Time = (int) JsonObjectModel.GetNamedNumber(time, 0);
                }
            }
            catch (Exception e)
            {
                ParseException(e);
            }

        }
    }
}
