/*
 * Fetches cloud-game data (products, a user's game features, and a web-app URL) from RemoteApi and
 * wraps each response in a SimpleTaskResult. Each method awaits the matching RemoteApi.Instance()
 * call, turns the ResultModel into a status with the inherited GetSimpleTaskResult, and attaches
 * result.JsonModel as the payload. The feature and URL requests first need a stored app SN.
 * Without it they return a failed result without calling the remote API.
 */
using ApiClient;
using RendaRa.Data;
using RendaRa.Model;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace RendaRa.Tasks
{
    public class GameTask : BaseTask
    {
        #region  用户系统
    
     
        public async Task<SimpleTaskResult<JCsaProducts>> GetCsaProducts()
        {
            ResultModel<JCsaProducts> result = await RemoteApi.Instance().GetProductsAsync();
            SimpleTaskResult task = GetSimpleTaskResult(result);
            // The payload comes straight from result.JsonModel, alongside whatever status
            // GetSimpleTaskResult derived.
            return new SimpleTaskResult<JCsaProducts>(task, result.JsonModel);
        }


        /// <summary>
        /// 获取我的云游戏
        /// </summary>
        /// <param name="pid">如 h123ceqwe</param>
        /// <param name="urs">如 ptapp</param>
        public async Task<SimpleTaskResult<JCsaGameFeatures>> GetCsaGameFeatures(string pid, string urs = "", int get_native_features = 0)
        {
            object appsn = StorageSettingHelper.Load(StorageSettingHelper.AppSn_Key);
            // A missing app SN returns a failed result with no payload, so the remote API is never
            // called.
            if (appsn == null)
            {
                SimpleTaskResult<JCsaGameFeatures> simpleTask = new SimpleTaskResult<JCsaGameFeatures>();
                simpleTask.IsSuccess = false;
                simpleTask.ErroString = "app sn is null";
                return simpleTask;
            }
            ResultModel<JCsaGameFeatures> result = await RemoteApi.Instance().GetGameFeaturesAsync(pid, get_native_features,appsn.ToString(), urs);
            SimpleTaskResult task = GetSimpleTaskResult(result);
            return new SimpleTaskResult<JCsaGameFeatures>(task, result.JsonModel);

        }


        public async Task<SimpleTaskResult<JCsaWebappUrl>> GetCsaWebappUrl(string pid, string urs = "", string feature_id = "", int type = 1, string with_ext_apis = "")
        {

            // These stay empty unless type is 2, so every other type sends empty uid and tgc.
            string uid = "", tgc = "";
            if (type == 2)
            {
                // Type 2 needs the urs account to be logged in, and that is checked before the app
                // SN.
                bool isLogin = await this.IsUrsLogin(urs);
                if (!isLogin) {

                    SimpleTaskResult<JCsaWebappUrl> simpleTask = new SimpleTaskResult<JCsaWebappUrl>();
                    simpleTask.IsSuccess = false;
                    simpleTask.ErroString = "未登录.";

                    return simpleTask;
                }

                uid = StorageSettingHelper.Load(StorageSettingHelper.UrsDeviceId_Key).ToString();
                Dictionary<string, string> urstoken = await AppDatas.GetLoginUrsToken();
                // The token dictionary is indexed directly by urs, so a missing entry throws
                // KeyNotFoundException.
                tgc = urstoken[urs];
            }

            object appsn = StorageSettingHelper.Load(StorageSettingHelper.AppSn_Key);
            if (appsn == null)
            {
                SimpleTaskResult<JCsaWebappUrl> simpleTask = new SimpleTaskResult<JCsaWebappUrl>();
                simpleTask.IsSuccess = false;
                simpleTask.ErroString = "app sn is null";
                return simpleTask;
            }
            // uid and tgc come from the type 2 branch above.
            ResultModel<JCsaWebappUrl> result = await RemoteApi.Instance().GetWebappUrlAsync(pid, appsn.ToString(), urs, feature_id, uid, tgc, with_ext_apis);
            SimpleTaskResult task = GetSimpleTaskResult(result);
            return new SimpleTaskResult<JCsaWebappUrl>(task, result.JsonModel);
        }



        #endregion
    }
}
