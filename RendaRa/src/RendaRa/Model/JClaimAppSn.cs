/*
 * Reads the reply to an app serial-number claim: the serial plus the number and text of an SMS,
 * with the text URL-decoded the same way as Info.
 */
using System;
using Windows.Data.Json;

namespace RendaRa.Model
{
    public class JClaimAppSn : JBaseModel
    {
        public enum Code
        {
            Success = 0,
        }

        public string App_sn { get; set; }
        public string Sms_num { get; set; }
        public string Sms_content { get; set; }

        public JClaimAppSn(string jsonString)
            : base(jsonString)
        {
            try
            {
                if (JsonObjectModel != null)
                {
                    // Each missing key yields an empty string rather than null.
                    App_sn = JsonObjectModel.GetNamedString("App_sn", "");
                    Sms_num = JsonObjectModel.GetNamedString("sms_num", "");
                    Sms_content = System.Net.WebUtility.UrlDecode(JsonObjectModel.GetNamedString("sms_content", ""));
                }
            }
            catch (Exception e)
            {
                ParseException(e);
            }
        }
    }
}
