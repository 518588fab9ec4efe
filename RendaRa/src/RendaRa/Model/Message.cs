/*
 * Holds one message read from a JSON object, filling thirteen properties from keys returned by
 * ActivationHelper.LookupString. Each read supplies a default, so an absent key leaves 0, an empty
 * string or false instead of throwing. A null object leaves every property at its type default, so
 * the strings stay null.
 */
using Windows.Data.Json;
using Activation;

namespace RendaRa.Model
{
    public class Message
    {
        public const string id = "id";
        public const string msg_type = "msg_type";
        public const string to = "to";
        public const string title = "title";
        public const string abstract_m = "abstract";
        public const string content_type = "content_type";
        public const string content = "content";
        public const string time = "time";
        public const string shareable = "shareable";
        public const string icon_url = "icon_url";
        public const string msg_tag = "msg_tag";
        public const string msg_url = "msg_url";
        public const string user_key = "user_key";

        /// <summary>
        /// Held as a long, wider than the int fields, though it comes from the same getter that
        /// returns a double.
        /// </summary>
        public long Id {
            get;
            set;
        }

        public int Msg_type {
            get;
            set;
        }

        public string To {
            get;
            set;
        }

        public string Title {
            get;
            set;
        }

        public string Abstract {
            get;
            set;
        }

        public int Content_type {
            get;
            set;
        }

        public string Content {
            get;
            set;
        }

        public int Time {
            get;
            set;
        }

        public bool Shareable {
            get;
            set;
        }

        public string Icon_url {
            get;
            set;
        }

        public string Msg_tag {
            get;
            set;
        }

        public string Msg_url {
            get;
            set;
        }

        public string User_key {
            get;
            set;
        }

        public Message(JsonObject jsonObjectModel)
        {
            // Without this check, a null argument would throw on the first GetNamed call; with it,
            // the message is simply left empty.
            if (jsonObjectModel != null) {
                // JSON numbers arrive as doubles, and the cast truncates, so 12.9 yields 12.
                Id = (long)jsonObjectModel.GetNamedNumber(ActivationHelper.LookupString(7486), 0);
                Msg_type = (int)jsonObjectModel.GetNamedNumber(ActivationHelper.LookupString(7494), 0);
                To = jsonObjectModel.GetNamedString(ActivationHelper.LookupString(7514), "");
                Title = jsonObjectModel.GetNamedString(ActivationHelper.LookupString(7522), "");
                Abstract = jsonObjectModel.GetNamedString(ActivationHelper.LookupString(7536), "");
                Content_type = (int)jsonObjectModel.GetNamedNumber(ActivationHelper.LookupString(7556), 0);
                Content = jsonObjectModel.GetNamedString(ActivationHelper.LookupString(7584), "");
                // Stored as an int, so a fractional time is truncated like the other numeric
                // fields.
                Time = (int)jsonObjectModel.GetNamedNumber(ActivationHelper.LookupString(7602), 0);
                Shareable = jsonObjectModel.GetNamedBoolean(ActivationHelper.LookupString(7614), false);
                // Uses the same lookup number as Tag.Icon_url, so both classes read the same key.
                Icon_url = jsonObjectModel.GetNamedString(ActivationHelper.LookupString(7466), "");
                Msg_tag = jsonObjectModel.GetNamedString(ActivationHelper.LookupString(7636), "");
                Msg_url = jsonObjectModel.GetNamedString(ActivationHelper.LookupString(7654), "");
                User_key = jsonObjectModel.GetNamedString(ActivationHelper.LookupString(7672), "");
            }
        }
    }
}
