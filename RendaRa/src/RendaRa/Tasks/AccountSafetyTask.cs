/*
 * Runs the account steps against the remote account service: logging in with a phone number,
 * binding or switching the account for the stored serial, unbinding, sending an SMS code for
 * binding, and reading the user's profile. UrsLogin and Bind first make sure a device id and key
 * are stored, registering the device through AuthClient when either is missing, and pass both to
 * LoginAsync. Bind then calls AccountService with the login token, so the bind is only attempted
 * after a successful login. The other calls skip that step and only need the serial stored under
 * AppSn_Key. A successful login or bind stores the token through AppDatas.
 */
using RendaRa.Data;
using RendaRa.Model;
using System;
using System.Threading.Tasks;
using Windows.Security.Cryptography.Core;
using Windows.Storage.Streams;
using AccountApi;

namespace RendaRa.Tasks
{
    /// <summary>
    /// Failures are returned as results carrying an error string, while exceptions pass straight to
    /// the caller.
    /// </summary>
    public class AccountSafetyTask : BaseTask
    {
        #region 接口登录
        /// <summary>
        /// 手机号码登录URS平台
        /// </summary>
        /// <returns></returns>
        public async Task<SimpleTaskResult> UrsLogin(string urs, string urs_password)
        {
            try
            {
                // The device id and key are kept as a pair: if either one is missing, both are
                // fetched again and overwritten together, so a key is never left paired with an id
                // from a different registration.
                if (!StorageSettingHelper.Exist(StorageSettingHelper.UrsDeviceId_Key) || !StorageSettingHelper.Exist(StorageSettingHelper.UrsEAS_Key))
                {
                    // Registration is only requested when a key is missing, so on later calls the
                    // stored pair is reused without a network round trip.
                    UrsDeviceResult resultModel = await AuthClient.GetInstance().InitDeviceAsync();
                    if (resultModel.GetIsSuccess())
                    {
                        StorageSettingHelper.Save(StorageSettingHelper.UrsDeviceId_Key, resultModel.GetUrsDeviceId());
                        StorageSettingHelper.Save(StorageSettingHelper.UrsEAS_Key, resultModel.GetUrsKey());
                    }
                    else
                    {
                        // If the device is not registered, the call fails with its error text and
                        // no login is attempted.
                        return new SimpleTaskResult() { IsSuccess = false, ErroString = resultModel.GetErroString() };
                    }
                }

                //判断
                UrsLoginResult responenModel = await AuthClient.GetInstance().LoginAsync(
                    StorageSettingHelper.Load(StorageSettingHelper.UrsDeviceId_Key).ToString(),
                    urs, urs_password,
                    StorageSettingHelper.Load(StorageSettingHelper.UrsEAS_Key).ToString());

                // When the login is refused because the device is invalid, the stored device id and
                // key are refetched and overwritten, then the login is tried exactly once more. A
                // second refusal falls through to the failure result below.
                if (!responenModel.GetIsSuccess() && responenModel.GetIsDeviceInvalid())
                {
                    UrsDeviceResult resultModel = await AuthClient.GetInstance().InitDeviceAsync();
                    if (resultModel.GetIsSuccess())
                    {
                        StorageSettingHelper.Save(StorageSettingHelper.UrsDeviceId_Key, resultModel.GetUrsDeviceId());
                        StorageSettingHelper.Save(StorageSettingHelper.UrsEAS_Key, resultModel.GetUrsKey());
                       // The retry uses the id and key taken directly from the new registration
                       // result rather than reading them back from storage.
                       responenModel = await AuthClient.GetInstance().LoginAsync(resultModel.GetUrsDeviceId(), urs, urs_password, resultModel.GetUrsKey());
                    }
                    else
                    {
                        return new SimpleTaskResult() { IsSuccess = false, ErroString = resultModel.GetErroString() };
                    }
                }

                // Only a successful login touches the stored token. A failed one leaves any
                // earlier token in place.
                if (responenModel.GetIsSuccess())    //ok
                {
                    // The token is saved under the given urs and awaited before success is
                    // reported, so a caller that sees IsSuccess can read it at once.
                    await AppDatas.SaveLoginUrsToken(urs, responenModel.GetToken());
                    return new SimpleTaskResult() { IsSuccess = true };
                }
                // Covers both a refused first login and a refused retry. GetErroString carries the
                // message shown to the caller.
                return new SimpleTaskResult() { IsSuccess = false, ErroString = responenModel.GetErroString() };
            }
            catch (Exception ex)
            {
                // A bare throw keeps the original exception and its stack trace for the caller.
                throw;
            }
        }
        /// <summary>
        /// 绑定或切换账号
        /// </summary>
        /// <returns></returns>
        public async Task<SimpleTaskResult<JBind>> Bind(
            string urs,
            int bind_type,
            string ekey_otp = "",
            string urs_password = "",
            string bound_ekey_sn = "",
            string bound_ekey_otp = "",
            string sms_auth_code = ""
            )
        {
            try
            {
                // The serial is required by every AccountService call. A null value ends the call
                // with Constant.router_read_error before any device registration or network
                // request.
                Object sn = StorageSettingHelper.Load(StorageSettingHelper.AppSn_Key);
                if (sn == null)
                {
                    return new SimpleTaskResult<JBind>() { IsSuccess = false, ErroString = Constant.router_read_error };
                }
                // This is the same device registration step as in UrsLogin: both keys are
                // refetched when either one is missing, and a failed registration is returned as
                // the result.
                if (!StorageSettingHelper.Exist(StorageSettingHelper.UrsDeviceId_Key) || !StorageSettingHelper.Exist(StorageSettingHelper.UrsEAS_Key))
                {
                    UrsDeviceResult resultModel = await AuthClient.GetInstance().InitDeviceAsync();
                    if (resultModel.GetIsSuccess())
                    {
                        StorageSettingHelper.Save(StorageSettingHelper.UrsDeviceId_Key, resultModel.GetUrsDeviceId());
                        StorageSettingHelper.Save(StorageSettingHelper.UrsEAS_Key, resultModel.GetUrsKey());
                    }
                    else
                    {
                        return new SimpleTaskResult<JBind>() { IsSuccess = false, ErroString = resultModel.GetErroString() };
                    }
                }
                //判断
                UrsLoginResult responenModel = await AuthClient.GetInstance().LoginAsync(
                    StorageSettingHelper.Load(StorageSettingHelper.UrsDeviceId_Key).ToString(),
                    urs, urs_password,
                    StorageSettingHelper.Load(StorageSettingHelper.UrsEAS_Key).ToString());

                // As in UrsLogin, a refusal for an invalid device triggers one re-registration and
                // one more login attempt. A second refusal falls through to the failure result at
                // the end.
                if (!responenModel.GetIsSuccess() && responenModel.GetIsDeviceInvalid())
                {
                    UrsDeviceResult resultModel = await AuthClient.GetInstance().InitDeviceAsync();
                    if (resultModel.GetIsSuccess())
                    {
                        StorageSettingHelper.Save(StorageSettingHelper.UrsDeviceId_Key, resultModel.GetUrsDeviceId());
                        StorageSettingHelper.Save(StorageSettingHelper.UrsEAS_Key, resultModel.GetUrsKey());
                        responenModel = await AuthClient.GetInstance().LoginAsync(resultModel.GetUrsDeviceId(), urs, urs_password, resultModel.GetUrsKey());
                    }
                    else
                    {
                        return new SimpleTaskResult<JBind>() { IsSuccess = false, ErroString = resultModel.GetErroString() };
                    }
                }
                // A bind is only sent once the platform has accepted the login and issued a token.
                if (responenModel.GetIsSuccess())    //ok
                {
                    // The device id is read from storage again here, so after a retry it is the
                    // refreshed id saved just above. The optional bind fields are passed on as
                    // given, with empty strings when the caller omits them.
                    ResultModel<JBind> resultModel = await AccountService.GetInstance().BindAsync(
                        sn.ToString(),
                        urs,
                        StorageSettingHelper.Load(StorageSettingHelper.UrsDeviceId_Key).ToString(),
                        responenModel.GetToken(),
                        bind_type,
                        ekey_otp,
                        urs_password,
                        bound_ekey_sn,
                        bound_ekey_otp,
                        sms_auth_code
                        );
                    // A successful login alone does not store the token: it is saved only when the
                    // bind itself succeeds, so a refused bind leaves the stored token unchanged.
                    SimpleTaskResult commonResult = GetSimpleTaskResult(resultModel);
                    if (commonResult.IsSuccess)
                    {
                        await AppDatas.SaveLoginUrsToken(urs, responenModel.GetToken());
                    }
                    // The service's JsonModel is returned together with the converted status,
                    // including when the bind failed.
                    return new SimpleTaskResult<JBind>(commonResult, resultModel.JsonModel);
                }
                // This is reached when the login, or its single retry, was refused, and it carries
                // the login error text.
                return new SimpleTaskResult<JBind>() { IsSuccess = false, ErroString = responenModel.GetErroString() };
            }
            catch (Exception ex)
            {
                throw;
            }
        }
        /// <summary>
        /// 解除绑定账号
        /// </summary>
        /// <returns></returns>
        public async Task<SimpleTaskResult> UnBind(string urs, string urs_password = "", string ekey_otp = "")
        {
            try
            {
                // Unbinding needs only the stored serial. No device registration or login is done,
                // and the password and OTP are forwarded exactly as passed.
                Object sn = StorageSettingHelper.Load(StorageSettingHelper.AppSn_Key);
                if (sn == null)
                {
                    return new SimpleTaskResult() { IsSuccess = false, ErroString = Constant.router_read_error };
                }
                // The service result is reduced to a plain success flag and error string by
                // GetSimpleTaskResult.
                ResultModel<JUnbind> resultModel = await AccountService.GetInstance().UnbindAsync(sn.ToString(), urs, urs_password, ekey_otp);
                return GetSimpleTaskResult(resultModel);
            }
            catch (Exception ex)
            {
                throw;
            }
        }
        /// <summary>
        /// 凡绑定账号发送短信验证码
        /// </summary>
        /// <returns></returns>
        public async Task<SimpleTaskResult> SendSmsAuthCodeForBind(string urs, string urs_password)
        {
            try
            {
                // Without a stored serial no SMS is requested and the read error is returned
                // instead.
                Object sn = StorageSettingHelper.Load(StorageSettingHelper.AppSn_Key);
                if (sn == null)
                {
                    return new SimpleTaskResult() { IsSuccess = false, ErroString = Constant.router_read_error };
                }
                // The code is requested for the given urs and password, and the result is reduced
                // to a plain success flag and error string.
                ResultModel<JSendSmsAuthCodeForBind> resultModel = await AccountService.GetInstance().SendSmsAuthCodeForBindAsync(sn.ToString(), urs, urs_password);
                return GetSimpleTaskResult(resultModel);
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        /// <summary>
        /// 获取用户的基本信息
        /// </summary>
        /// <returns></returns>
        public async Task<SimpleTaskResult<JMyInfo>> GetMyInfo()
        {
            try
            {
                // This follows the same serial check as the other account calls: a missing serial
                // returns the read error with no request.
                Object sn = StorageSettingHelper.Load(StorageSettingHelper.AppSn_Key);
                if (sn == null)
                {
                    return new SimpleTaskResult<JMyInfo>() { IsSuccess = false, ErroString = Constant.router_read_error };
                }
                ResultModel<JMyInfo> resultModel = await AccountService.GetInstance().GetMyInfoAsync(sn.ToString(), "GetMyInfo");

                // The status is converted first so that the cached value below is only written on
                // success.
                SimpleTaskResult commonResult = GetSimpleTaskResult(resultModel);
                if (commonResult.IsSuccess)
                {
                    // On success the blurred mobile number from the profile is written to
                    // Blurred_mobile_num_Key, replacing any earlier value. A failed call leaves
                    // the cached number as it was.
                    StorageSettingHelper.Save(StorageSettingHelper.Blurred_mobile_num_Key, resultModel.JsonModel.Blurred_mobile_num);
                }
                // The profile model is returned alongside the status whether or not the call
                // succeeded.
                return new SimpleTaskResult<JMyInfo>(commonResult, resultModel.JsonModel);

            }
            catch (Exception ex)
            {
                // The exception is rethrown unchanged, as in the other methods of this class.
                throw;
            }
        }
        #endregion
    }
}
