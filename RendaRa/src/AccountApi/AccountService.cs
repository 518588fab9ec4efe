/*
 * Wraps a set of account HTTP calls (binding, unbinding, password change, SMS code requests, user
 * info, related mobile lookup, kicking roles and locking) behind one lazily created shared
 * instance. Each method builds a fresh HttpApi.HttpApiClient and adds parameters whose names come
 * from Activation.ActivationHelper.LookupString with fixed integer keys. It then POSTs to an
 * endpoint also obtained through LookupString and awaits the result. When the result code is OK,
 * the response Data is passed to the matching J-model constructor; otherwise that model stays
 * null. The raw HTTP result and the parsed model are returned together in a ResultModel, so
 * callers must check HttpResult before relying on JsonModel.
 */
using System.Threading.Tasks;

using RendaRa.Network;
using RendaRa.Model;
using Windows.UI.Popups;

namespace AccountApi
{
    /// <summary>
    /// Keeps no per-request state: every method creates its own client, so the only shared state is
    /// the static instance field.
    /// </summary>
    internal class AccountService
    {
        #region " Singleton Object "
        /// <summary>
        /// Shared instance, null until GetInstance is first called.
        /// </summary>
        private static AccountService instance;
        public static AccountService GetInstance()
        {
            // The first call constructs and stores the instance, and later calls return the stored
            // object. This means Bootstrap.Bootstrapper.Initialize runs when the instance is first
            // created, not on each call.
            if (instance == null)
            {
                instance = new AccountService();
            }

            return instance;
        }

        /// <summary>
        /// Private, so instances come only through GetInstance, and the bootstrap initialization
        /// has run before any API method can be invoked on the returned object.
        /// </summary>
        private AccountService()
        {
            Bootstrap.Bootstrapper.Initialize();
        }
        #endregion

        #region " Project Function "
        /// <summary>
        /// 綁定 MKey 帳號。
        /// </summary>
        /// <param name="appSn">APP 金鑰 (code)</param>
        /// <param name="urs">使用者帳號 (code)</param>
        /// <param name="ursDeviceId">呼叫本 API 的裝置 ID (code)</param>
        /// <param name="ursToken">MKey 帳號主 Token (code)</param>
        /// <param name="bindType">綁定型態 (code)</param>
        /// <param name="ekeyOtp">Ekey 動態驗證碼 (代要用時)</param>
        /// <param name="ursPassword">MKey 帳號的密碼 (代要用時)</param>
        /// <param name="boundEkeySn">待綁定 Ekey 的序號 (代要用時)</param>
        /// <param name="boundEkeyOtp">待綁定 Ekey 的動態驗證碼 (代要用時)</param>
        /// <param name="smsAuthCode">URS 簡訊動態碼 (代要用時)</param>
        /// <returns></returns>
        public async Task<ResultModel<JBind>> BindAsync(string appSn, string urs, string ursDeviceId, string ursToken, int bindType, string ekeyOtp = "", string ursPassword = "", string boundEkeySn = "", string boundEkeyOtp = "", string smsAuthCode = "")
        {
            // A new client per call means the parameters set below belong only to this request.
            var httpJson = new HttpApi.HttpApiClient();
            // The first five parameters are always sent. The same lookup keys are reused across
            // methods for the same value: 7084 for appSn and 7730 for urs in every method, and
            // 9822 and 9852 for device ID and token here and in KickRolesAsync. bindType is sent
            // as text, e.g. 2 becomes "2".
            httpJson.SetParameter(Activation.ActivationHelper.LookupString(7084), appSn);
            httpJson.SetParameter(Activation.ActivationHelper.LookupString(7730), urs);
            httpJson.SetParameter(Activation.ActivationHelper.LookupString(9822), ursDeviceId);
            httpJson.SetParameter(Activation.ActivationHelper.LookupString(9852), ursToken);
            httpJson.SetParameter(Activation.ActivationHelper.LookupString(9874), bindType.ToString());

            // Optional values default to "" and are left out of the request when equal to "". The
            // test compares against "" only, so a null argument is not equal to "" and still
            // reaches SetParameter.
            if (ekeyOtp != "")
            {
                httpJson.SetParameter(Activation.ActivationHelper.LookupString(9896), ekeyOtp);
            }
            if (ursPassword != "")
            {
                httpJson.SetParameter(Activation.ActivationHelper.LookupString(6916), ursPassword);
            }
            if (boundEkeySn != "")
            {
                httpJson.SetParameter(Activation.ActivationHelper.LookupString(6944), boundEkeySn);
            }
            if (boundEkeyOtp != "")
            {
                httpJson.SetParameter(Activation.ActivationHelper.LookupString(6974), boundEkeyOtp);
            }
            if (smsAuthCode != "")
            {
                httpJson.SetParameter(Activation.ActivationHelper.LookupString(7006), smsAuthCode);
            }

            // The endpoint path comes from the same lookup as the parameter names and is sent with
            // POST.
            var httpResult = await httpJson.SendRequestAsync(Activation.ActivationHelper.LookupString(9916), HttpMethod.HttpMethod.Post);

            JBind httpModel = null;
            // Only an OK result is parsed. For any other code JsonModel stays null, while
            // HttpResult still carries the code and data for the caller to inspect.
            if (httpResult.ResultCode == ResultCode.OK)
            {
                httpModel = new JBind(httpResult.Data);
            }

            // Both fields are filled whether the call succeeded or not, so the returned wrapper
            // itself is never null.
            var model = new ResultModel<JBind>();
            model.HttpResult = httpResult;
            model.JsonModel = httpModel;

            return model;
        }

        /// <summary>
        /// 修改使用者密碼。
        /// </summary>
        /// <param name="appSn">APP 金鑰 (code)</param>
        /// <param name="urs">使用者帳號 (code)</param>
        /// <param name="newPassword">新密碼 (code)</param>
        /// <param name="smsAuthCode">URS 簡訊動態碼 (代要用時)</param>
        /// <param name="passwordLevel">密碼等級 (代要用時)</param>
        /// <returns></returns>
        public async Task<ResultModel<JChangePassword>> ChangePasswordAsync(string appSn, string urs, string newPassword, string smsAuthCode = "", int passwordLevel = 0)
        {
            // Unlike BindAsync, where the same key 7006 is skipped when empty, smsAuthCode is sent
            // unconditionally here, including the default "".
            var httpJson = new HttpApi.HttpApiClient();
            httpJson.SetParameter(Activation.ActivationHelper.LookupString(7084), appSn);
            httpJson.SetParameter(Activation.ActivationHelper.LookupString(7730), urs);
            httpJson.SetParameter(Activation.ActivationHelper.LookupString(10002), newPassword);
            httpJson.SetParameter(Activation.ActivationHelper.LookupString(7006), smsAuthCode);

            // 0 means the level is not sent. Any other value goes as text, e.g. 3 becomes "3", and
            // a negative value is also non-zero and is sent.
            if (passwordLevel != 0)
            {
                httpJson.SetParameter(Activation.ActivationHelper.LookupString(10030), passwordLevel.ToString());
            }

            // POSTs to this method's own endpoint key and parses into JChangePassword only on an
            // OK result code.
            var httpResult = await httpJson.SendRequestAsync(Activation.ActivationHelper.LookupString(10062), HttpMethod.HttpMethod.Post);

            JChangePassword httpModel = null;
            if (httpResult.ResultCode == ResultCode.OK)
            {
                httpModel = new JChangePassword(httpResult.Data);
            }

            var model = new ResultModel<JChangePassword>();
            model.HttpResult = httpResult;
            model.JsonModel = httpModel;

            return model;
        }

        /// <summary>
        /// 讀取使用者資訊。
        /// </summary>
        /// <param name="appSn">APP 金鑰 (code)</param>
        /// <param name="supportNativeFeatures">支援的原生功能 (代要用時)</param>
        /// <returns></returns>
        public async Task<ResultModel<JMyInfo>> GetMyInfoAsync(string appSn, string supportNativeFeatures = "clock")
        {
            var httpJson = new HttpApi.HttpApiClient();
            httpJson.SetParameter(Activation.ActivationHelper.LookupString(7084), appSn);
            // supportNativeFeatures defaults to "clock" and is always sent; passing "" sends an
            // empty value rather than leaving the parameter out.
            httpJson.SetParameter(Activation.ActivationHelper.LookupString(10168), supportNativeFeatures);

            // On OK the response Data is parsed into JMyInfo; otherwise JsonModel is left null.
            var httpResult = await httpJson.SendRequestAsync(Activation.ActivationHelper.LookupString(10218), HttpMethod.HttpMethod.Post);

            JMyInfo httpModel = null;
            if (httpResult.ResultCode == ResultCode.OK)
            {
                httpModel = new JMyInfo(httpResult.Data);
            }

            var model = new ResultModel<JMyInfo>();
            model.HttpResult = httpResult;
            model.JsonModel = httpModel;

            return model;
        }

        /// <summary>
        /// 讀取使用者相關聯手機。
        /// </summary>
        /// <param name="appSn">APP 金鑰 (code)</param>
        /// <param name="urs">URS 的帳號 (code)</param>
        /// <returns></returns>
        public async Task<ResultModel<JUrsRelatedMobile>> GetUrsRelatedMobileAsync(string appSn, string urs)
        {
            // Only the app key and account are sent, using the shared keys 7084 and 7730.
            var httpJson = new HttpApi.HttpApiClient();
            httpJson.SetParameter(Activation.ActivationHelper.LookupString(7084), appSn);
            httpJson.SetParameter(Activation.ActivationHelper.LookupString(7730), urs);

            // POSTs to this method's endpoint and parses into JUrsRelatedMobile only when the
            // result code is OK.
            var httpResult = await httpJson.SendRequestAsync(Activation.ActivationHelper.LookupString(10318), HttpMethod.HttpMethod.Post);

            JUrsRelatedMobile httpModel = null;
            if (httpResult.ResultCode == ResultCode.OK)
            {
                httpModel = new JUrsRelatedMobile(httpResult.Data);
            }

            var model = new ResultModel<JUrsRelatedMobile>();
            model.HttpResult = httpResult;
            model.JsonModel = httpModel;

            return model;
        }

        /// <summary>
        /// 踢其它裝置登出。
        /// </summary>
        /// <param name="appSn">APP 金鑰 (code)</param>
        /// <param name="urs">使用者帳號 (code)</param>
        /// <param name="pid">角色代碼 (code)</param>
        /// <param name="ursDeviceId">執行本 API 的裝置 ID (代要用時)</param>
        /// <param name="ursToken">MKey 帳號主 Token (代要用時)</param>
        /// <returns></returns>
        public async Task<ResultModel<JKickRoles>> KickRolesAsync(string appSn, string urs, string pid, string ursDeviceId = "", string ursToken = "")
        {
            var httpJson = new HttpApi.HttpApiClient();
            httpJson.SetParameter(Activation.ActivationHelper.LookupString(7084), appSn);
            httpJson.SetParameter(Activation.ActivationHelper.LookupString(7730), urs);
            // pid is required and is always sent under key 7412.
            httpJson.SetParameter(Activation.ActivationHelper.LookupString(7412), pid);

            // Device ID and token are optional here, each omitted when left at "", unlike
            // BindAsync where both are always sent.
            if (ursDeviceId != "")
            {
                httpJson.SetParameter(Activation.ActivationHelper.LookupString(9822), ursDeviceId);
            }
            if (ursToken != "")
            {
                httpJson.SetParameter(Activation.ActivationHelper.LookupString(9852), ursToken);
            }

            // The result is parsed into JKickRoles only on OK; other codes leave JsonModel null.
            var httpResult = await httpJson.SendRequestAsync(Activation.ActivationHelper.LookupString(10438), HttpMethod.HttpMethod.Post);

            JKickRoles httpModel = null;
            if (httpResult.ResultCode == ResultCode.OK)
            {
                httpModel = new JKickRoles(httpResult.Data);
            }

            var model = new ResultModel<JKickRoles>();
            model.HttpResult = httpResult;
            model.JsonModel = httpModel;

            return model;
        }

        /// <summary>
        /// 當有第三方的裝置，要解除此裝置的鎖定。
        /// </summary>
        /// <param name="appSn">APP 金鑰 (code)</param>
        /// <param name="urs">使用者帳號 (code)</param>
        /// <param name="pingCode">Ping 碼 (code)</param>
        /// <returns></returns>
        public async Task<ResultModel<JLockUrs>> LockUrsAsync(string appSn, string urs, string pingCode)
        {
            var httpJson = new HttpApi.HttpApiClient();
            httpJson.SetParameter(Activation.ActivationHelper.LookupString(7084), appSn);
            httpJson.SetParameter(Activation.ActivationHelper.LookupString(7730), urs);
            // All three parameters are required and always sent; pingCode uses key 10534.
            httpJson.SetParameter(Activation.ActivationHelper.LookupString(10534), pingCode);

            // POSTs to this method's endpoint and wraps the outcome the same way as the other
            // calls.
            var httpResult = await httpJson.SendRequestAsync(Activation.ActivationHelper.LookupString(10556), HttpMethod.HttpMethod.Post);

            JLockUrs httpModel = null;
            if (httpResult.ResultCode == ResultCode.OK)
            {
                httpModel = new JLockUrs(httpResult.Data);
            }

            var model = new ResultModel<JLockUrs>();
            model.HttpResult = httpResult;
            model.JsonModel = httpModel;

            return model;
        }

        /// <summary>
        /// 執行本 API 會觸發 SMS 模組立即發送簡訊動態碼。
        /// </summary>
        /// <param name="appSn">APP 金鑰 (code)</param>
        /// <param name="urs">使用者帳號 (code)</param>
        /// <param name="ursPassword">MKey 帳號的密碼 (code)</param>
        /// <returns></returns>
        public async Task<ResultModel<JSendSmsAuthCodeForBind>> SendSmsAuthCodeForBindAsync(string appSn, string urs, string ursPassword)
        {
            var httpJson = new HttpApi.HttpApiClient();
            httpJson.SetParameter(Activation.ActivationHelper.LookupString(7084), appSn);
            httpJson.SetParameter(Activation.ActivationHelper.LookupString(7730), urs);
            // The password is required here and always sent, under the same key 6916 that
            // BindAsync and UnbindAsync send only when non-empty.
            httpJson.SetParameter(Activation.ActivationHelper.LookupString(6916), ursPassword);

            // On OK the Data is parsed into JSendSmsAuthCodeForBind; otherwise JsonModel stays
            // null.
            var httpResult = await httpJson.SendRequestAsync(Activation.ActivationHelper.LookupString(10648), HttpMethod.HttpMethod.Post);

            JSendSmsAuthCodeForBind httpModel = null;
            if (httpResult.ResultCode == ResultCode.OK)
            {
                httpModel = new JSendSmsAuthCodeForBind(httpResult.Data);
            }

            var model = new ResultModel<JSendSmsAuthCodeForBind>();
            model.HttpResult = httpResult;
            model.JsonModel = httpModel;

            return model;
        }

        /// <summary>
        /// 執行本 API 會觸發 SMS 模組立即發送簡訊動態碼。
        /// </summary>
        /// <param name="appSn">APP 金鑰 (code)</param>
        /// <param name="urs">使用者帳號 (code)</param>
        /// <returns></returns>
        public async Task<ResultModel<JSendSmsAuthCodeForChangePassword>> SendSmsAuthCodeForChangePasswordAsync(string appSn, string urs)
        {
            // Only the app key and account are sent; no password is included, unlike the bind
            // variant.
            var httpJson = new HttpApi.HttpApiClient();
            httpJson.SetParameter(Activation.ActivationHelper.LookupString(7084), appSn);
            httpJson.SetParameter(Activation.ActivationHelper.LookupString(7730), urs);

            // Uses its own endpoint key, distinct from the bind SMS request, and wraps the outcome
            // the same way.
            var httpResult = await httpJson.SendRequestAsync(Activation.ActivationHelper.LookupString(10778), HttpMethod.HttpMethod.Post);

            JSendSmsAuthCodeForChangePassword httpModel = null;
            if (httpResult.ResultCode == ResultCode.OK)
            {
                httpModel = new JSendSmsAuthCodeForChangePassword(httpResult.Data);
            }

            var model = new ResultModel<JSendSmsAuthCodeForChangePassword>();
            model.HttpResult = httpResult;
            model.JsonModel = httpModel;

            return model;
        }

        /// <summary>
        /// 解除與 MKey 帳號的綁定。
        /// </summary>
        /// <param name="appSn">APP 金鑰 (code)</param>
        /// <param name="urs">使用者帳號 (code)</param>
        /// <param name="ursPassword">MKey 帳號的密碼 (代要用時)</param>
        /// <param name="ekeyOtp">Ekey 動態驗證碼 (代要用時)</param>
        /// <returns></returns>
        public async Task<ResultModel<JUnbind>> UnbindAsync(string appSn, string urs, string ursPassword = "", string ekeyOtp = "")
        {
            var httpJson = new HttpApi.HttpApiClient();
            httpJson.SetParameter(Activation.ActivationHelper.LookupString(7084), appSn);
            httpJson.SetParameter(Activation.ActivationHelper.LookupString(7730), urs);

            // Password and OTP are each optional and independent: both, either or neither may be
            // sent, and nothing here requires at least one.
            if (ursPassword != "")
            {
                httpJson.SetParameter(Activation.ActivationHelper.LookupString(6916), ursPassword);
            }
            if (ekeyOtp != "")
            {
                httpJson.SetParameter(Activation.ActivationHelper.LookupString(9896), ekeyOtp);
            }

            // POSTs to the unbind endpoint and parses into JUnbind only when the result code is
            // OK.
            var httpResult = await httpJson.SendRequestAsync(Activation.ActivationHelper.LookupString(10930), HttpMethod.HttpMethod.Post);

            JUnbind httpModel = null;
            if (httpResult.ResultCode == ResultCode.OK)
            {
                httpModel = new JUnbind(httpResult.Data);
            }

            var model = new ResultModel<JUnbind>();
            model.HttpResult = httpResult;
            model.JsonModel = httpModel;

            return model;
        }
        #endregion
    }
}
