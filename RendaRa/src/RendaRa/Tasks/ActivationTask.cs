/*
 * Wraps claim-service calls for an app activation flow and keeps identifiers between calls through
 * StorageSettingHelper. GetSmsAndAppSn or SendSmsCode saves an app serial, and the other methods
 * load it. If that serial is missing, they return an IO_LOAD failure without contacting the
 * service. GetClaimEKeySn and Recover store the returned ekey serial and seed. Base-class helpers
 * turn each reply into a simple or multiple result, and multi-code results are recast to a typed
 * enum.
 */
using RendaRa.Data;
using RendaRa.Model;
using ClaimApi;
using System;
using System.Threading.Tasks;

namespace RendaRa.Tasks
{
    public class ActivationTask : BaseTask
    {

        /// <summary>
        /// Needs a stored app serial. On success it overwrites the stored ekey serial and seed, and
        /// on failure it leaves them untouched.
        /// </summary>
        public async Task<SimpleTaskResult> GetClaimEKeySn()
        {
            var appsn = StorageSettingHelper.Load(StorageSettingHelper.AppSn_Key);
            if (appsn == null)
            {
                SimpleTaskResult rst0 = new SimpleTaskResult();
                rst0.IsSuccess = false;
                rst0.ErroString = EXCEPTION.IO_LOAD;
                return rst0;
            }

            var rst1 = await ClaimClient.GetInstance().ClaimEKeySn(appsn.ToString());
            var rst2 = GetSimpleTaskResult(rst1);
            if (rst2.IsSuccess)
            {
                StorageSettingHelper.Save(StorageSettingHelper.EkeySn_Key, rst1.JsonModel.Ekey_sn);
                StorageSettingHelper.Save(StorageSettingHelper.EkeySeed_Key, rst1.JsonModel.Ekey_seed);
            }

            return rst2;
        }

        /// <summary>
        /// The reply model is returned even when the call fails. Only a successful call replaces
        /// the stored app serial.
        /// </summary>
        public async Task<SimpleTaskResult<JClaimAppSn>> GetSmsAndAppSn()
        {
            var rst1 = await ClaimClient.GetInstance().RequestClaimAppSn();
            var rst2 = GetSimpleTaskResult(rst1);
            if (rst2.IsSuccess)
            {
                StorageSettingHelper.Save(StorageSettingHelper.AppSn_Key, rst1.JsonModel.App_sn);
            }

            return new SimpleTaskResult<JClaimAppSn>(rst2, rst1.JsonModel);
        }

        public async Task<MultipleTaskResult<JQueryAppState.Code>> QueryAppState()
        {
            var appsn = StorageSettingHelper.Load(StorageSettingHelper.AppSn_Key);
            if (appsn == null)
            {
                MultipleTaskResult<JQueryAppState.Code> rst0 = new MultipleTaskResult<JQueryAppState.Code>();
                rst0.IsResultCode = false;
                rst0.ErroString = EXCEPTION.IO_LOAD;
                return rst0;
            }

            var rst1 = await ClaimClient.GetInstance().QueryAppState(appsn.ToString());
            var rst2 = GetMultipleTaskResult(rst1);

            // IsResultCode is set only when the numeric code is a defined enum member. The cast
            // below still runs, because C# enum casts accept any underlying value. For example, an
            // undefined code 7 yields Code (Code)7 with IsResultCode false, so callers should
            // check the flag before switching on Code.
            bool isDef = Enum.IsDefined(typeof(JQueryAppState.Code), rst2.Code);
            MultipleTaskResult<JQueryAppState.Code> rst3 = new MultipleTaskResult<JQueryAppState.Code>(rst2);
            rst3.IsResultCode = isDef;
            rst3.ErroString = rst2.ErroString;
            rst3.Code = (JQueryAppState.Code)rst2.Code;
            return rst3;
        }

        /// <summary>
        /// Stores the app serial the same way as GetSmsAndAppSn, but requests it with a phone
        /// number and returns only the success result, not the reply model.
        /// </summary>
        public async Task<SimpleTaskResult> SendSmsCode(string phone)
        {
            var rst1 = await ClaimClient.GetInstance().RequestClaimAppSnByPhone(phone);
            var rst2 = GetSimpleTaskResult(rst1);
            if (rst2.IsSuccess)
            {
                StorageSettingHelper.Save(StorageSettingHelper.AppSn_Key, rst1.JsonModel.App_sn);
            }

            return rst2;
        }

        /// <summary>
        /// Sends the stored app serial together with the phone and auth code. The reply code is
        /// then mapped to JSmsAuthCodeActivate.Code, with the same defined-member check as
        /// QueryAppState.
        /// </summary>
        public async Task<MultipleTaskResult<JSmsAuthCodeActivate.Code>> SmsAuthCodeActivate(string phone, string auth_code)
        {
            var appsn = StorageSettingHelper.Load(StorageSettingHelper.AppSn_Key);
            if (appsn == null)
            {
                MultipleTaskResult<JSmsAuthCodeActivate.Code> rst0 = new MultipleTaskResult<JSmsAuthCodeActivate.Code>();
                rst0.IsResultCode = false;
                rst0.ErroString = EXCEPTION.IO_LOAD;
                return rst0;
            }

            var rst1 = await ClaimClient.GetInstance().ActivateWithSmsAuthCode(appsn.ToString(), phone, auth_code);
            var rst2 = GetMultipleTaskResult(rst1);
            bool isDef = Enum.IsDefined(typeof(JSmsAuthCodeActivate.Code), rst2.Code);
            MultipleTaskResult<JSmsAuthCodeActivate.Code> rst3 = new MultipleTaskResult<JSmsAuthCodeActivate.Code>(rst2);
            rst3.IsResultCode = isDef;
            rst3.ErroString = rst2.ErroString;
            rst3.Code = (JSmsAuthCodeActivate.Code)rst2.Code;
            return rst3;
        }

        public async Task<MultipleTaskResult<JRecover.Code>> Recover(string urs)
        {
            var appsn = StorageSettingHelper.Load(StorageSettingHelper.AppSn_Key);
            if (appsn == null)
            {
                MultipleTaskResult<JRecover.Code> rst0 = new MultipleTaskResult<JRecover.Code>();
                rst0.IsResultCode = false;
                rst0.ErroString = EXCEPTION.IO_LOAD;
                return rst0;
            }

            var rst1 = await ClaimClient.GetInstance().RecoverApp(appsn.ToString(), urs);
            var rst2 = GetMultipleTaskResult(rst1);
            // Saving depends on the raw numeric code being 0, checked before the enum mapping, and
            // not on IsSuccess. The ekey values are therefore stored whenever the service returns
            // 0, whether or not 0 is a defined JRecover.Code member.
            if (rst2.Code == 0)
            {
                StorageSettingHelper.Save(StorageSettingHelper.EkeySn_Key, rst1.JsonModel.Ekey_sn);
                StorageSettingHelper.Save(StorageSettingHelper.EkeySeed_Key, rst1.JsonModel.Ekey_seed);
            }

            bool isDef = Enum.IsDefined(typeof(JRecover.Code), rst2.Code);
            MultipleTaskResult<JRecover.Code> rst3 = new MultipleTaskResult<JRecover.Code>(rst2);
            rst3.IsResultCode = isDef;
            rst3.ErroString = rst2.ErroString;
            rst3.Code = (JRecover.Code)rst2.Code;
            return rst3;
        }


    }
}
