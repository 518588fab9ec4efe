/*
 * Holds one product's four string fields, read from a JSON object with empty-string defaults for
 * absent keys. A null object leaves all four null.
 */
using Windows.Data.Json;
using Activation;

namespace RendaRa.Model
{
    public class Product
    {
        public const string pid = "pid";
        public const string icon = "icon";
        public const string name = "name";
        public const string features = "features";

        public string Pid {
            get;
            set;
        }

        public string Icon {
            get;
            set;
        }

        public string Name {
            get;
            set;
        }

        public string Features {
            get;
            set;
        }

        public Product(JsonObject jsonObjectModel)
        {
            if(jsonObjectModel != null) {
                Pid = jsonObjectModel.GetNamedString(ActivationHelper.LookupString(7412), "");
                Icon = jsonObjectModel.GetNamedString(ActivationHelper.LookupString(7270), "");
                // Uses the same lookup number as Tag.Name, so both read the same key.
                Name = jsonObjectModel.GetNamedString(ActivationHelper.LookupString(7282), "");
                Features = jsonObjectModel.GetNamedString(ActivationHelper.LookupString(7392), "");
             }
        }
    }
}
