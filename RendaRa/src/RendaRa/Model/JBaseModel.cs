/*
 * Parses a JSON reply text and lifts the code and info fields shared by every reply; derived
 * constructors run after this one and read further fields from JsonObjectModel.
 */
using System;
using Windows.Data.Json;

namespace RendaRa.Model
{
    public class JBaseModel
    {
        protected const string code = "code";
        protected const string info = "info";

        public JsonObject JsonObjectModel;

        public int Code_Json { get; set; }
        public string Info { get; set; }

        public JBaseModel()
        {

        }

        public JBaseModel(string jsonString)
        {
            try
            {
                JsonObjectModel = JsonObject.Parse(jsonString);
            }
            catch (Exception e)
            {
                // A reply that is not JSON leaves JsonObjectModel null and reads as a parse failure.
                ParseException(e);
            }
            if (JsonObjectModel != null)
            {
                // Defaults to 0, which each shown Code enum names Success, so a reply without a
                // code reads as success.
                Code_Json = (int)(JsonObjectModel.GetNamedNumber(code, 0));
                Info = System.Net.WebUtility.UrlDecode(JsonObjectModel.GetNamedString(info, ""));
            }
        }

        /// <summary>
        /// Derived parsers also call this from their own catch blocks, overwriting the code and
        /// info already read.
        /// </summary>
        public void ParseException(Exception e)
        {
            Code_Json = 123456;
            Info = e.Message;
        }
    }
}
