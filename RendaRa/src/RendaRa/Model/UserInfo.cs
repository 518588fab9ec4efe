/*
 * Reads a user's Urs, Display_name and integer Type from a JSON object, defaulting absent keys to
 * an empty string or 0.
 */
using System;
using Windows.Data.Json;
using Activation;

namespace RendaRa.Model
{
    public class UserInfo
    {
        public const string urs = "urs";
        public const string display_name = "display_name";
        public const string type = "type";

        public string Urs {
            get;
            set;
        }

        public string Display_name {
            get;
            set;
        }

        public int Type {
            get;
            set;
        }

        public UserInfo(JsonObject jsonObjectModel)
        {
            if (jsonObjectModel != null) {
                Urs = jsonObjectModel.GetNamedString(ActivationHelper.LookupString(7730), "");
                Display_name = jsonObjectModel.GetNamedString(ActivationHelper.LookupString(7740), "");
                // The double from JSON is truncated to an int, so 1.0 gives 1 and 2.5 gives 2.
                Type = (int)jsonObjectModel.GetNamedNumber(ActivationHelper.LookupString(7768), 0);
            }
        }
    }
}
