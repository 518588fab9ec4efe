/*
 * Wraps the claim and activation endpoints of a remote service. Each request method makes its own
 * HttpApiClient, sets form parameters, and POSTs to AppConfig.DomainName plus an endpoint name.
 * The response body is parsed into a typed model only when the result code is OK. Every call
 * returns a ResultModel that pairs the raw HttpResult with that model. The two binding-check
 * methods send the device description from BuildDeviceHeaders, and one of them also adds the phone
 * number.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using HttpApi;
using RendaRa.Network;
using RendaRa.Model;

namespace ClaimApi
{
    /// <summary>
    /// 认领检测
    /// </summary>
    internal class ClaimClient
    {

        #region 单例模式
        /// <summary>
        /// Holds the one shared instance. It stays null until GetInstance is first called.
        /// </summary>
        private static ClaimClient instance = null;
        /// <summary>
        /// 获取单例实例
        /// </summary>
        /// <returns></returns>
        public static ClaimClient GetInstance()
        {
            // The instance is created on the first call, and later calls return the same object.
            if (instance == null)
            {
                instance = new ClaimClient();
            }
            return instance;
        }

        /// <summary>
        /// The constructor is private, so code outside the class must get the instance through
        /// GetInstance.
        /// </summary>
        private ClaimClient() { }
        #endregion


        #region 绑定检测
        /// <summary>
        /// 绑定检测
        /// </summary>
        public async Task<ResultModel<JClaimAppSn>> RequestClaimAppSn()
        {
            // A new client per call means the parameters set here are sent only with this request.
            HttpApiClient http = new HttpApiClient();
            http.AddParameters(BuildDeviceHeaders());
            // The URL is a plain string concatenation, so AppConfig.DomainName must already end
            // with any separator the endpoint path needs.
            HttpResult HttpModel = await http.SendRequestAsync(AppConfig.DomainName + "PhoneClaimAppSn", HttpMethod.HttpMethod.Post);


            JClaimAppSn JsonModel = null;
            // On any code other than OK the body is not parsed and JsonModel stays null. Callers
            // should check Result.HttpResult.ResultCode before reading JsonModel.
            if (HttpModel.ResultCode == ResultCode.OK)
            {
                JsonModel = new JClaimAppSn(HttpModel.Data);
            }

            // The result is returned on both success and failure, so errors reach the caller
            // through the stored HttpResult rather than through a separate failure path.
            ResultModel<JClaimAppSn> Result = new ResultModel<JClaimAppSn>();
            Result.HttpResult = HttpModel;
            Result.JsonModel = JsonModel;

            return Result;
        }

        /// <summary>
        /// 绑定检测
        /// </summary>
        public async Task<ResultModel<JClaimAppSn>> RequestClaimAppSnByPhone(string phone)
        {
            HttpApiClient http = new HttpApiClient();
            // Posts to the same endpoint as RequestClaimAppSn. The only difference is that the
            // parameter set also carries mobile_num, taken from phone.
            http.AddParameters(BuildDeviceHeaders(phone));
            HttpResult HttpModel = await http.SendRequestAsync(AppConfig.DomainName + "PhoneClaimAppSn", HttpMethod.HttpMethod.Post);


            JClaimAppSn JsonModel = null;
            if (HttpModel.ResultCode == ResultCode.OK)
            {
                JsonModel = new JClaimAppSn(HttpModel.Data);
            }

            ResultModel<JClaimAppSn> Result = new ResultModel<JClaimAppSn>();
            Result.HttpResult = HttpModel;
            Result.JsonModel = JsonModel;

            return Result;
        }
        #endregion

        #region 获取签名认领码
        /// <summary>
        /// 获取签名认领码
        /// </summary>
        public async Task<ResultModel<JClaimEKeySn>> ClaimEKeySn(string app_sn)
        {
            HttpApiClient http = new HttpApiClient();
            // Only app_sn is sent here; the device parameters from BuildDeviceHeaders are not
            // added.
            http.SetParameter("app_sn", app_sn);
            HttpResult HttpModel = await http.SendRequestAsync(AppConfig.DomainName + "ClaimEKeySn", HttpMethod.HttpMethod.Post);

            JClaimEKeySn JsonModel = null;
            if (HttpModel.ResultCode == ResultCode.OK)
            {
                JsonModel = new JClaimEKeySn(HttpModel.Data);
            }

            ResultModel<JClaimEKeySn> Result = new ResultModel<JClaimEKeySn>();
            Result.HttpResult = HttpModel;
            Result.JsonModel = JsonModel;

            return Result;
        }
        #endregion

        #region 查看终端状态
        /// <summary>
        /// 查看终端状态
        /// </summary>
        public async Task<ResultModel<JQueryAppState>> QueryAppState(string app_sn)
        {
            HttpApiClient http = new HttpApiClient();
            // Posts app_sn alone to the QueryAppState endpoint, and on OK the body is parsed into
            // JQueryAppState.
            http.SetParameter("app_sn", app_sn);
            HttpResult HttpModel = await http.SendRequestAsync(AppConfig.DomainName + "QueryAppState", HttpMethod.HttpMethod.Post);

            JQueryAppState JsonModel = null;
            if (HttpModel.ResultCode == ResultCode.OK)
            {
                JsonModel = new JQueryAppState(HttpModel.Data);
            }

            ResultModel<JQueryAppState> Result = new ResultModel<JQueryAppState>();
            Result.HttpResult = HttpModel;
            Result.JsonModel = JsonModel;

            return Result;
        }
        #endregion

        #region 隐私恢复匹配
        /// <summary>
        /// 隐私恢复匹配
        /// </summary>
        public async Task<ResultModel<JRecover>> RecoverApp(string app_sn, string urs)
        {
            HttpApiClient http = new HttpApiClient();
            http.SetParameter("app_sn", app_sn);
            // Both values are passed through unchanged as form parameters to the Recover endpoint.
            http.SetParameter("urs", urs);
            HttpResult HttpModel = await http.SendRequestAsync(AppConfig.DomainName + "Recover", HttpMethod.HttpMethod.Post);

            JRecover JsonModel = null;
            if (HttpModel.ResultCode == ResultCode.OK)
            {
                JsonModel = new JRecover(HttpModel.Data);
            }

            ResultModel<JRecover> Result = new ResultModel<JRecover>();
            Result.HttpResult = HttpModel;
            Result.JsonModel = JsonModel;

            return Result;
        }
        #endregion


        #region 短信验证码认领激活
        /// <summary>
        /// 短信验证码认领激活
        /// </summary>
        public async Task<ResultModel<JSmsAuthCodeActivate>> ActivateWithSmsAuthCode(string app_sn, string mobile_num, string auth_code)
        {
            HttpApiClient http = new HttpApiClient();
            http.SetParameter("app_sn", app_sn);
            http.SetParameter("mobile_num", mobile_num);
            // The app serial, the mobile number and the SMS code go out together in one POST. The
            // parsed JSmsAuthCodeActivate is available only when the result code is OK.
            http.SetParameter("auth_code", auth_code);
            HttpResult HttpModel = await http.SendRequestAsync(AppConfig.DomainName + "SmsAuthCodeActivate", HttpMethod.HttpMethod.Post);

            JSmsAuthCodeActivate JsonModel = null;
            if (HttpModel.ResultCode == ResultCode.OK)
            {
                JsonModel = new JSmsAuthCodeActivate(HttpModel.Data);
            }

            ResultModel<JSmsAuthCodeActivate> Result = new ResultModel<JSmsAuthCodeActivate>();
            Result.HttpResult = HttpModel;
            Result.JsonModel = JsonModel;

            return Result;
        }
        #endregion


        /// <summary>
        /// Builds a new dictionary on every call, so a caller can add keys to it, as the phone
        /// overload does, without affecting other requests. Every value is read from
        /// RendaRa.Common.BU.PhoneSettings at the moment of the call.
        /// </summary>
        public Dictionary<string, string> BuildDeviceHeaders()
        {
            Dictionary<string, string> DataList = new Dictionary<string, string>();
            DataList.Add("os_type", RendaRa.Common.BU.PhoneSettings.OperatingSystem);
            DataList.Add("os_version", RendaRa.Common.BU.PhoneSettings.SystemVersion);
            DataList.Add("imei", RendaRa.Common.BU.PhoneSettings.UniqueID);

            DataList.Add("terminal_rsolution", RendaRa.Common.BU.PhoneSettings.ResolutionScale);
            // LogicalDpi is converted with ToString because the dictionary holds only string
            // values.
            DataList.Add("terminal_dpi", RendaRa.Common.BU.PhoneSettings.LogicalDpi.ToString());
            DataList.Add("terminal_size", RendaRa.Common.BU.PhoneSettings.SystemVersion_inc);

            DataList.Add("terminal_screensize", RendaRa.Common.BU.PhoneSettings.SystemVersion_inc);
            DataList.Add("terminal_port_num", RendaRa.Common.BU.PhoneSettings.SystemProductName);
            DataList.Add("terminal_mode", RendaRa.Common.BU.PhoneSettings.BaseBandVersion);
            DataList.Add("terminal_vendor", RendaRa.Common.BU.PhoneSettings.SystemManufacturer);
            DataList.Add("iemi", RendaRa.Common.BU.PhoneSettings.UniqueID);
            return DataList;
        }

        /// <summary>
        /// Extends the base device parameters with one extra key. Dictionary.Add throws on a key
        /// that already exists, but the base set has no mobile_num key, so this cannot clash. For
        /// example, phone "123" yields every device key plus mobile_num = "123".
        /// </summary>
        private Dictionary<string, string> BuildDeviceHeaders(string phone)
        {
            Dictionary<string, string> DataList = this.BuildDeviceHeaders();
            DataList.Add("mobile_num", phone);
            return DataList;
        }
    }
}
