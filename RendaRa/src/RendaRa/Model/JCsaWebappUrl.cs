/*
 * Reads a web app URL string and an integer timeout from a JSON response when the base model holds
 * a JSON object and Code_Json is 0. Parse errors are passed to ParseException.
 */
using System;

using Windows.Data.Json;
using Activation;

namespace RendaRa.Model
{
    public class JCsaWebappUrl : JBaseModel
    {
    		public enum Code
		{
			Success = 0, //获取成功
			SystemErro = 1,//系统错误
			NeedBindingUrs = 2,
			TokenErro = 65540
		}
    

        protected const string webapp_url = "webapp_url";
        protected const string timeout = "timeout";  

        public string Webapp_url {
            get;
            set;
        }
        
        public int Timeout {
            get;
            set;
        }

        

        public JCsaWebappUrl(string jsonString)
            : base(jsonString)
        {
        	try
            {
                if (JsonObjectModel != null && this.Code_Json == 0)
                {
                	// Absent keys leave an empty URL and a timeout of 0; a nonzero code leaves the
                	// URL null and Timeout 0.
                	Webapp_url = JsonObjectModel.GetNamedString(ActivationHelper.LookupString(7442), "");
                	Timeout = (int)JsonObjectModel.GetNamedNumber(ActivationHelper.LookupString(7374),0);
             	}
            }
            catch (Exception ex)
            {
            	ParseException(ex);
            }
        }
    }
}
