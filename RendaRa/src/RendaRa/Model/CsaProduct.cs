/*
 * Holds one product entry read from a JSON object, copying its pid, icon and name strings into
 * properties.
 */
using Windows.Data.Json;

namespace RendaRa.Model
{
    public class CsaProduct
    {
        public const string pid = "pid";
        public const string icon = "icon";
        public const string name = "name";

        protected const string features = "features";

        public string Pid { get; set; }
        public string Icon { get; set; }
        public string Name { get; set; }

        /// <summary>
        /// A null object leaves all three properties null, while a missing key gives an empty
        /// string, so callers can tell the two cases apart.
        /// </summary>
        public CsaProduct(JsonObject jsonObjectModel)
        {
            if (jsonObjectModel != null)
            {
                {
                    Pid = jsonObjectModel.GetNamedString("pid", "");
                    Icon = jsonObjectModel.GetNamedString("icon", "");
                    Name = jsonObjectModel.GetNamedString("name", "");
                }
            }
        }
    }
}
