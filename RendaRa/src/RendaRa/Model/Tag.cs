/*
 * Holds a tag's name and icon URL from a JSON object; JFetchMessages creates one for each tag_info
 * entry. Absent keys give empty strings, while a null object leaves both properties null.
 */
using Windows.Data.Json;
using Activation;

namespace RendaRa.Model
{
    public class Tag
    {
        public const string name = "name";
        public const string icon_url = "icon_url";

        public string Name {
            get;
            set;
        }

        public string Icon_url {
            get;
            set;
        }

        public Tag(JsonObject jsonObjectModel)
        {
            if(jsonObjectModel != null) {
                Name = jsonObjectModel.GetNamedString(ActivationHelper.LookupString(7282), "");
                Icon_url = jsonObjectModel.GetNamedString(ActivationHelper.LookupString(7466), "");
             }
        }
    }
}
