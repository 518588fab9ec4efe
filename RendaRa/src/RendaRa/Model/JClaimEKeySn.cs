/*
 * Reads the reply to an e-key serial claim: the key serial, its seed and the server time, on top
 * of the base code and info. Any read failure goes through ParseException.
 */
using System;
using Windows.Data.Json;

namespace RendaRa.Model
{
    public class JClaimEKeySn : JBaseModel
    {
        protected const string ekey_sn = "ekey_sn";
        protected const string ekey_seed = "ekey_seed";
        protected const string server_time = "server_time";

        public enum Code
        {
            SMSNotReceived = -2,
            Success = 0,
            RenewTooOften = 1,
            AppSnTimeOut = 2,
        }

        public string Ekey_sn { get; set; }
        public string Ekey_seed { get; set; }
        public int Server_time { get; set; }

        public JClaimEKeySn(string jsonString)
            : base(jsonString)
        {
            try
            {
                if (JsonObjectModel != null)
                {
                    Ekey_sn = JsonObjectModel.GetNamedString(ekey_sn, "");
                    Ekey_seed = JsonObjectModel.GetNamedString(ekey_seed, "");
                    // The number is truncated to int, so 1234.9 becomes 1234; an absent field
                    // gives 0.
                    Server_time = (int)(JsonObjectModel.GetNamedNumber(server_time, 0));
                }
            }
            catch (Exception e)
            {
                ParseException(e);
            }
        }
    }
}
