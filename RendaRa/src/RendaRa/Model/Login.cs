/*
 * Holds one login record built from a JSON object: its time, IP, IP region and product. The public
 * key constants name the JSON fields the constructor reads.
 */
using Windows.Data.Json;

namespace RendaRa.Model
{
    public class Login
    {
        public const string time = "time";
        public const string ip = "ip";
        public const string ip_locale = "ip_locale";
        public const string product = "product";

        /// <summary>
        /// 时间戳
        /// </summary>
        public int Time { get; set; }

        /// <summary>
        /// IP地址
        /// </summary>
        public string Ip { get; set; }

        /// <summary>
        /// IP的国家数据地区名称
        /// </summary>
        public string Ip_locale { get; set; }

        /// <summary>
        /// eCode显示设备产品号
        /// </summary>
        public string Product { get; set; }


        /// <summary>
        /// A null object leaves every property at its default: Time 0 and all strings null. An
        /// object with missing keys instead gives 0 and empty strings.
        /// </summary>
        public Login(JsonObject jsonObjectModel)
        {
            if (jsonObjectModel != null)
            {
                // GetNamedNumber returns a double, and the cast truncates it to int, so 1.9
                // becomes 1.
                Time = (int) jsonObjectModel.GetNamedNumber(time, 0);
                Ip = jsonObjectModel.GetNamedString(ip, "");
                Ip_locale = jsonObjectModel.GetNamedString(ip_locale, "");
                Product= jsonObjectModel.GetNamedString(product, "");
            }
        }
    }
}
