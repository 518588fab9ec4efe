/*
 * Reads a game's feature list: the reply holds an array of objects, each turned into a Feature,
 * plus a timeout number. The array and the timeout are read only when the base code is 0. Features
 * is created before parsing, so after construction it is never null. It is left empty when the
 * code is non-zero, the reply is not JSON, or the first element fails.
 */
using System;
using System.Collections.Generic;
using Windows.Data.Json;

namespace RendaRa.Model
{
    public class Feature
    {
        public const string feature_id = "feature_id";
        public const string icon = "icon";
        public const string name = "name";
        public const string show_toolbar = "show_toolbar";
        public const string view_title = "view_title";
        public const string feature_type = "feature_type";

        public string Feature_id { get; set; }
        public string Icon { get; set; }
        public string Name { get; set; }
        public bool Show_toolbar { get; set; }
        public string View_title { get; set; }
        public int Feature_type { get; set; }

        /// <summary>
        /// A null object leaves every property at its default. Missing keys give empty strings,
        /// false for Show_toolbar and 0 for Feature_type, which is truncated to int.
        /// </summary>
        public Feature(JsonObject jsonObjectModel)
        {
            if (jsonObjectModel != null)
            {
                {
                    Feature_id = jsonObjectModel.GetNamedString("feature_id", "");
                    Icon = jsonObjectModel.GetNamedString("icon", "");
                    Name = jsonObjectModel.GetNamedString("name", "");
                    Show_toolbar = jsonObjectModel.GetNamedBoolean("show_toolbar", false);
                    View_title = jsonObjectModel.GetNamedString("view_title", "");
                    Icon = jsonObjectModel.GetNamedString("icon", "");
                    Feature_type = (int)(jsonObjectModel.GetNamedNumber("feature_type", 0));
                }
            }
        }
    }

    public class JCsaGameFeatures : JBaseModel
    {
        protected const string features = "features";

        public enum Code
        {
            Success = 0,
        }

        /// <summary>
        /// Holds the key name of the timeout field; the constructor assigns it before Timeout is
        /// read.
        /// </summary>
        public string timeout;

        public List<Feature> Features { get; set; }
        public int Timeout { get; set; }

        public JCsaGameFeatures(string jsonString)
            : base(jsonString)
        {
            timeout = "timeout";

            Features = new List<Feature>();

            try
            {
                if (JsonObjectModel != null)
                {
                    if (Code_Json == (int)Code.Success)
                    {
                        var piece = JsonObjectModel.GetNamedArray(features);

                        if (piece != null)
                        {
                            JsonObject pie;
                            // An element that is not an object throws and aborts the loop.
                            // Features keeps the entries added before it, Timeout stays 0, and
                            // ParseException replaces the code and info.
                            foreach (var pieObj in piece)
                            {
                                pie = pieObj.GetObject();
                                if (pie != null)
                                {
                                    Features.Add(new Feature(pie));
                                }
                            }
                        }

                        // Truncated to int; 0 when the field is absent.
                        Timeout = (int)(JsonObjectModel.GetNamedNumber(timeout, 0));
                    }
                }
            }
            catch (Exception e)
            {
                ParseException(e);
            }
        }
    }
}
