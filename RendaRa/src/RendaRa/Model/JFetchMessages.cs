/*
 * Parses a message-fetch response. When Code_Json is 0, each object in one array becomes a Message
 * and each entry of the tag_info object becomes a Tag keyed by its JSON name; Next_msg_pos is read
 * whenever a JSON object exists. All reads share one try, so an exception skips the later steps
 * and goes to ParseException.
 */
using System;
using System.Collections.Generic;

using Windows.Data.Json;
using Activation;

namespace RendaRa.Model
{
    public class JFetchMessages : JBaseModel
    {
    		public enum Code
		{
			Success = 0, //获取成功
		}

        protected const string msg = "msg";
        protected const string tag_info = "tag_info";
        protected const string next_msg_pos = "next_msg_pos";

        public  List<Message> Messages {
            get ;
            set;
        }

        public Dictionary<string, Tag> Tag_info {
            get;
            set;
        }

        public string Next_msg_pos {
            get;
            set;
        }

        public JFetchMessages(string jsonString)
            : base(jsonString)
        {
            // Both collections exist before parsing, so callers get empty ones rather than null on
            // an error or a nonzero code.
            Messages = new List<Message>();
            Tag_info = new Dictionary<string, Tag>();
            try
            {
                if (JsonObjectModel != null)
                {
                    if (Code_Json==0)
                    {
                    	JsonArray JsonArray = JsonObjectModel.GetNamedArray(ActivationHelper.LookupString(7692));
                    	if(JsonArray != null) {
							foreach (IJsonValue jsonValue in JsonArray)
			                {
				                JsonObject jsonObjectModel = jsonValue.GetObject();
				                if (jsonObjectModel != null)
				                    Messages.Add(new Message(jsonObjectModel));
			                }
		             	}
		             	
		             	
		             	JsonObject obj_tag_info = JsonObjectModel.GetNamedObject(tag_info);
		                if (obj_tag_info != null)
		                {
		                    foreach (var kv in obj_tag_info)
		                    {
		                        string key = kv.Key;  //The key
		                        // GetObject throws on a non-object value, which leaves Tag_info
		                        // only partly filled.
		                        JsonObject val = kv.Value.GetObject(); // value of each individual key
		                        Tag_info.Add(key,new Tag(val));
		                        
		                    }
		                }
                    }
                    
                    // This read sits outside the Code_Json check, so a response with a nonzero
                    // code can still supply it; an absent key gives an empty string.
                    Next_msg_pos = JsonObjectModel.GetNamedString(ActivationHelper.LookupString(7702), "");
                }
            }
            catch (Exception ex)
            {
            	ParseException(ex);
            }
        }
    }
}
