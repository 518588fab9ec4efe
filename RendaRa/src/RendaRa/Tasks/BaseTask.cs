/*
 * Turns network call results into task results for derived tasks. A non-OK HTTP outcome becomes a
 * network error, while an OK response is judged by the JSON model's code, where 0 means success.
 * Constructing any task runs the bootstrapper first, and IsUrsLogin checks stored login state
 * before looking up tokens.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using RendaRa.Data;
using RendaRa.Model;
using RendaRa.Network;
namespace RendaRa.Tasks
{
    public class BaseTask
    {
        public const string ErroString_NoAppSn = "无App序列号";
        public const string ErroString_NoLogin = "帐号未登录";
        /// <summary>
        /// Set as the Code of a MultipleTaskResult when the request failed at the HTTP level, so
        /// callers can tell it apart from server codes.
        /// </summary>
        public const int NetworkErroCode = 123456;

        public BaseTask()
        {
            // Runs on every construction of a task, before any derived-class constructor body.
            Bootstrap.Bootstrapper.Initialize();
        }

        /// <summary>
        /// For any OK response, passes the server code and info through unchanged. The JSON model
        /// must be a JBaseModel, or reading Code_Json throws.
        /// </summary>
        protected MultipleTaskResult GetMultipleTaskResult<T>(ResultModel<T> result)
        {
            string erroString = "";
            if (result.HttpResult.ResultCode == ResultCode.OK)
            {
                JBaseModel jsonModel = result.JsonModel as JBaseModel;
                
                var tr = new MultipleTaskResult();
                tr.Code = jsonModel.Code_Json;
                tr.ErroString = jsonModel.Info;
                tr.JBaseModel = jsonModel;
                return tr;
            }
            erroString = GetNetworkErroString(result.HttpResult.ResultCode);
            var atr = new MultipleTaskResult();
            atr.Code = NetworkErroCode;
            atr.ErroString = erroString;
            return atr;
        }
        /// <summary>
        /// Success requires an OK HTTP result and a Code_Json of 0. On a server error the model
        /// stays attached, but on a network failure JBaseModel is null.
        /// </summary>
        protected SimpleTaskResult GetSimpleTaskResult<T>(ResultModel<T> result)
        {
            string erroString = "";
            JBaseModel jsonModel = null;
            if (result.HttpResult.ResultCode == ResultCode.OK)
            {
                jsonModel = result.JsonModel as JBaseModel;
                if (jsonModel.Code_Json == 0)
                {
                    var trsuccess = new SimpleTaskResult();
                    trsuccess.IsSuccess = true;
                    trsuccess.ErroString = "";
                    trsuccess.JBaseModel = jsonModel;
                    return trsuccess;
                }
                erroString = jsonModel.Info;
            }
            else
            {
                erroString = GetNetworkErroString(result.HttpResult.ResultCode);
            }
            var tr = new SimpleTaskResult();
            tr.IsSuccess = false;
            tr.ErroString = erroString;
            tr.JBaseModel = jsonModel;
            return tr;
        }

        
        /// <summary>
        /// Returns true only for an OK HTTP result whose Code_Json is 0.
        /// </summary>
        protected bool CheckIsResultOK(ResultModel<JBaseModel> result)
        {
            if (result.HttpResult.ResultCode == ResultCode.OK)
            {
                if (result.JsonModel.Code_Json == 0)
                {
                    return true;
                }
                string jsonErroString = result.JsonModel.Info;
            }
            else
            {
                var networkErroString = GetNetworkErroString(result.HttpResult.ResultCode);
            }
            return false;
        }
        public string GetNetworkErroString(ResultCode code)
        {
            // Returns the same looked-up string for every code.
            return Activation.ActivationHelper.LookupString(9386);
        }
        public async Task<bool> IsUrsLogin(string urs)
        {
            // Without a stored device id the account counts as logged out, and no token lookup is
            // made.
            if (StorageSettingHelper.Exist(StorageSettingHelper.UrsDeviceId_Key) == false)
            {
                return false;
            }
            var ret = await AppDatas.GetLoginUrsToken();
            if (ret == null)
            {
                return false;
            }
            // Logged in only when urs is among the keys of the returned tokens.
            if (ret.Keys. Contains(urs))
            {
                return true;
            }
            return false;
        }
    }
}
