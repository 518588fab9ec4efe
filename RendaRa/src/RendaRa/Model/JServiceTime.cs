/*
 * Holds the server time and a debug flag from a reply and can write them back as JSON. Values are
 * read whenever JsonObjectModel exists, with 0 and false for missing keys. ToJson writes code,
 * server_time and need_debug, the same keys the parser reads.
 */
using System;
using Windows.Data.Json;

namespace RendaRa.Model
{
    public class JServiceTime : JBaseModel
    {
        public enum Code
        {
            Success = 0,
        }

        public long Server_time { get; set; }

        public bool Need_debug { get; set; }


        /// <summary>
        /// Leaves Server_time at 0 and Need_debug at false until they are set directly.
        /// </summary>
        public JServiceTime()
        {
        }

        public JServiceTime(string jsonString) : base(jsonString)
        {
            try
            {
                if (JsonObjectModel != null)
                {
                    // GetNamedNumber returns a double. The cast drops any fraction, so 1.9 becomes
                    // 1.
                    Server_time = (long)JsonObjectModel.GetNamedNumber("server_time", 0);
                    Need_debug = JsonObjectModel.GetNamedBoolean("need_debug", false);
                }
            }
            catch (Exception e)
            {
                ParseException(e);
            }
        }

        public string ToJson()
        {
            JsonObject jo = new JsonObject();
            jo["code"] = JsonValue.CreateNumberValue(Code_Json);
            jo["server_time"] = JsonValue.CreateNumberValue(Server_time);
            jo["need_debug"] = JsonValue.CreateBooleanValue(Need_debug);
            return jo.Stringify();
        }
    }
}
