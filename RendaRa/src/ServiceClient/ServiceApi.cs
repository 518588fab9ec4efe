/*
 * Provides one lazily created instance with two POST calls that follow the same pattern. Each
 * builds a fresh HttpApiClient, sends to an endpoint from Setting, and returns the HttpResult
 * together with a model parsed from the response data only when the result code is OK. One call
 * fetches the service time with no parameters. The other sends text content with device headers
 * from ClaimClient appended to it.
 */
using HttpApi;
using RendaRa;
using ClaimApi;
using System;
using System.Threading.Tasks;
using Model = RendaRa.Model;
using Network = RendaRa.Network;

namespace ServiceClient
{
    class ServiceApi
    {
        #region Static properties
        private static ServiceApi instance;

        public static ServiceApi Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new ServiceApi();
                }
                return instance;
            }
        }
        #endregion

        #region Static Functions
        #endregion

        #region Memeber properties
        #endregion

        #region Memeber functions

        private ServiceApi()
        {
        }

        public async Task<Model.ResultModel<Model.JServiceTime>> GetServiceTimeAsync()
        {
            HttpApiClient httpRequest = new HttpApiClient();
            Network.HttpResult httpResult = await httpRequest.SendRequestAsync(Setting.GetServiceTimeURL, HttpMethod.HttpMethod.Post);

            Model.JServiceTime jsonModel = null;

            if (httpResult.ResultCode == Network.ResultCode.OK)
            {
                jsonModel = new Model.JServiceTime(httpResult.Data);
            }

            return new Model.ResultModel<Model.JServiceTime>()
            {
                HttpResult = httpResult,
                JsonModel = jsonModel
            };
        }

        public async Task<Model.ResultModel<Model.JBaseModel>> PostContentAsync(string app_sn, string content)
        {
            HttpApiClient httpRequest = new HttpApiClient();
            httpRequest.SetParameter("app_sn", app_sn);

            // Each header is appended as key':'value', in turn. For a single entry A=1 the loop
            // gives A':'1', and the next step adds a brace to make A':'1',}.
            String strHeader = "";

            foreach (var item in ClaimClient.GetInstance().BuildDeviceHeaders())
            {
                strHeader = strHeader + item.Key + "':'" + item.Value + "',";
            }

            strHeader += "}";

            // The content is extended with ", header:{" plus the header text and two more closing
            // braces. With no headers, content "x" becomes x, header:{}}}.
            httpRequest.SetParameter("content", content + ", header:{" + strHeader + "}" + "}");

            Network.HttpResult httpResult = await httpRequest.SendRequestAsync(Setting.Feedback, HttpMethod.HttpMethod.Post);

            Model.JBaseModel jsonModel = null;

            if (httpResult.ResultCode == Network.ResultCode.OK)
            {
                jsonModel = new Model.JBaseModel(httpResult.Data);
            }

            return new Model.ResultModel<Model.JBaseModel>()
            {
                HttpResult = httpResult,
                JsonModel = jsonModel
            };
        }
        #endregion
    }
}
