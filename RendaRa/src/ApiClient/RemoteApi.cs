using System;
using System.Threading.Tasks;
using HttpApi;
using RendaRa;
using RendaRa.Network;
using RendaRa.Model;

namespace ApiClient
{
    /// <summary>
    /// 游戏产品接口
    /// </summary>
    internal class RemoteApi
    {
        #region 单例模式
        /// <summary>
        /// Created on first use with no locking. The class holds no state, so a second instance
        /// would behave the same.
        /// </summary>
        private static RemoteApi instance = null;

        public static RemoteApi Instance()
        {
            if (instance == null)
            {
                instance = new RemoteApi();
            }
            return instance;
        }

        private RemoteApi() { }
        #endregion

        #region 产品列表
        public async Task<ResultModel<JCsaProducts>> GetProductsAsync()
        {
            // No parameters are set, yet the request is still a POST like every other one here.
            return await SendAsync(new HttpApiClient(), Setting.GetProducts, data => new JCsaProducts(data));
        }
        #endregion

        #region 游戏功能
        public async Task<ResultModel<JCsaGameFeatures>> GetGameFeaturesAsync(string pid, int get_native_features, string app_sn, string urs)
        {
            HttpApiClient http = new HttpApiClient();
            http.SetParameter("pid", pid);
            http.SetParameter("get_native_features", get_native_features.ToString());
            http.SetParameter("app_sn", app_sn);
            http.SetParameter("urs", urs);
            return await SendAsync(http, Setting.GetGameFeatures, data => new JCsaGameFeatures(data));
        }
        #endregion

        #region 网页应用地址
        /// <summary>
        /// All seven parameters are set on every call, including empty ones.
        /// </summary>
        public async Task<ResultModel<JCsaWebappUrl>> GetWebappUrlAsync(string pid, string app_sn, string urs, string feature_id, string uid, string tgc, string with_ext_apis)
        {
            HttpApiClient http = new HttpApiClient();
            http.SetParameter("pid", pid);
            http.SetParameter("app_sn", app_sn);
            http.SetParameter("urs", urs);
            http.SetParameter("feature_id", feature_id);
            http.SetParameter("uid", uid);
            http.SetParameter("tgc", tgc);
            http.SetParameter("with_ext_apis", with_ext_apis);
            return await SendAsync(http, Setting.GetWebappUrl, data => new JCsaWebappUrl(data));
        }
        #endregion

        /// <summary>
        /// As in ClaimClient, JsonModel stays null unless the result code is OK.
        /// </summary>
        private async Task<ResultModel<T>> SendAsync<T>(HttpApiClient http, string url, Func<string, T> parse)
        {
            HttpResult HttpModel = await http.SendRequestAsync(url, HttpMethod.HttpMethod.Post);

            ResultModel<T> Result = new ResultModel<T>();
            Result.HttpResult = HttpModel;
            if (HttpModel.ResultCode == ResultCode.OK)
            {
                // parse runs only on an OK result. An exception thrown while parsing reaches the
                // caller.
                Result.JsonModel = parse(HttpModel.Data);
            }
            return Result;
        }
    }
}
