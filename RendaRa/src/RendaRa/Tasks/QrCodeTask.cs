/*
 * Runs the two server calls of QR code login for a URS account: one to verify a scanned code, and
 * one to confirm it. Both methods follow the same path. They check the account is logged in and
 * read the device id, EAS value and app serial from stored settings. They take the account's token
 * from the login token map and call the QrCodeLoginApi singleton. The reply is then wrapped as a
 * SimpleTaskResult carrying its JSON model.
 */
using System;
using System.Threading.Tasks;
using RendaRa.Data;
using RendaRa.Model;
using QrCodeLogin;

namespace RendaRa.Tasks
{
    public class QrCodeTask:BaseTask
    {
        /// <summary>
        /// 扫描完二维码首先调用验证登录的接口
        /// </summary>
        public async Task<SimpleTaskResult<JVerifyQrCodeLogin>> VerifyQrCodeLogin(string qr_code, string urs,string ekey_otp)
        {
            // The catch block rethrows with a bare throw, so exceptions reach the caller with
            // their original stack trace.
            try
            {
                 //当前如果没登录或者是无码表用户会返回失败
                if (!await IsUrsLogin(urs))
                {
                    return new SimpleTaskResult<JVerifyQrCodeLogin>()
                    {
                        IsSuccess = false,
                        ErroString = "用户没有登录"
                    };
                }
                // These empty defaults are overwritten below before use, and the method returns
                // early if the app serial is not stored.
                string ursDeviceId= "";
                string ursToken = "";
                string appSn = "";
                string ursEas = "";

                // Device id and EAS are converted with ToString without a null check, so a missing
                // setting throws NullReferenceException here rather than returning a failure
                // result.
                ursDeviceId = StorageSettingHelper.Load(StorageSettingHelper.UrsDeviceId_Key).ToString();
                ursEas = StorageSettingHelper.Load(StorageSettingHelper.UrsEAS_Key).ToString();
                var ursLoginResult =await AppDatas.GetLoginUrsToken();
                // The token is looked up by the same urs string that passed the login check above.
                ursToken = ursLoginResult[urs];
                var appSnObj = StorageSettingHelper.Load(StorageSettingHelper.AppSn_Key);
                // Without an app serial, a failure result is returned before any network call is
                // made.
                if (appSnObj == null)
                {
                    return new SimpleTaskResult<JVerifyQrCodeLogin>()
                    {
                        IsSuccess = false,
                        ErroString = "您还未练过终端有关Api,请重新连接一次"
                    };
                }
                appSn = appSnObj.ToString();
                var result =await QrCodeLoginApi.Instance.VerifyQrCodeLoginAsync(appSn, qr_code, ursDeviceId, ursToken, ursEas, ekey_otp);

                // The success flag and error text come from the API result, and its JSON model is
                // attached next.
                var taskResult = GetSimpleTaskResult(result);

                return new SimpleTaskResult<JVerifyQrCodeLogin>(taskResult, result.JsonModel);
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        /// <summary>
        /// 点击确认登录成功后调用确认登录接口
        /// </summary>
        public async Task<SimpleTaskResult<JConfirmQrCodeLogin>> ConfirmQrCodeLogin(string qr_code,  string urs)
        {
            try
            {
                //当前如果没登录或者是无码表用户会返回失败
                if (!await IsUrsLogin(urs))
                {
                    return new SimpleTaskResult<JConfirmQrCodeLogin>()
                    {
                        IsSuccess = false,
                        ErroString = "用户没有登录"
                    };
                }
                string ursDeviceId = "";
                string ursToken = "";
                string appSn = "";
                string ursEas = "";

                ursDeviceId = StorageSettingHelper.Load(StorageSettingHelper.UrsDeviceId_Key).ToString();
                ursEas = StorageSettingHelper.Load(StorageSettingHelper.UrsEAS_Key).ToString();
                // Token and settings are read again on each call rather than reused from the
                // verify step.
                var ursLoginResult = await AppDatas.GetLoginUrsToken();
                ursToken = ursLoginResult[urs];
                var appSnObj = StorageSettingHelper.Load(StorageSettingHelper.AppSn_Key);
                if (appSnObj == null)
                {
                    return new SimpleTaskResult<JConfirmQrCodeLogin>()
                    {
                        IsSuccess = false,
                        ErroString = "您还未练过终端有关Api,请重新连接一次"
                    };
                }
                appSn = appSnObj.ToString();
                // Same arguments as the verify call except the OTP, which only verification sends.
                var result =await QrCodeLoginApi.Instance.ConfirmQrCodeLoginAsync(appSn, qr_code, ursDeviceId, ursToken, ursEas);

                var taskResult = GetSimpleTaskResult(result);

                return new SimpleTaskResult<JConfirmQrCodeLogin>(taskResult, result.JsonModel);
            }
            catch (Exception ex)
            {
                throw;
            }
        }
    }
}
