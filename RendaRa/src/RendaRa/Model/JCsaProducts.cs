/*
 * Parses a product-list response into CsaProduct objects and an integer Timeout, but only when the
 * base model holds a JSON object and Code_Json is 0. Exceptions go to ParseException, and any
 * products already added stay in the list.
 */
using System;
using System.Collections.Generic;

using Windows.Data.Json;
using Activation;

namespace RendaRa.Model
{
    public class JCsaProducts : JBaseModel
    {
    		public enum Code
		{
			Success = 0, //获取成功
		}

        protected const string products = "products";

        public string timeout;

        public List<CsaProduct> Products {
            get;
            set;
        }

        public int Timeout {
            get;
            set;
        }
        
        public JCsaProducts(string jsonString)
            : base(jsonString)
        {
            // Stored in this field and later used as the key for Timeout.
            timeout = ActivationHelper.LookupString(7374);
                        

            // Created before the try, so Products is empty rather than null when parsing is
            // skipped or fails.
            Products = new List<CsaProduct>();

            try
            {
                if (JsonObjectModel != null && this.Code_Json == 0)
                {
                	// Without a default, this call throws when the key is missing, so Timeout is
                	// then never read.
                	JsonArray JsonArray = JsonObjectModel.GetNamedArray(ActivationHelper.LookupString(7422));
             		if(JsonArray != null) {
						foreach (IJsonValue jsonValue in JsonArray)
		                {
		                	JsonObject jsonObjectModel = jsonValue.GetObject();
			                if (jsonObjectModel != null)
			                    Products.Add(new CsaProduct(jsonObjectModel));
		                }
		             }

                    // An absent key gives 0, and the cast truncates, so 30.7 becomes 30.
                    Timeout = (int)JsonObjectModel.GetNamedNumber(timeout,0);
                        
                }
            }
            catch (Exception ex)
            {
            	ParseException(ex);
            }
        }

    }
}
