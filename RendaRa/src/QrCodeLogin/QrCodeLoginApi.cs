/*
 * Wraps two QR-code login POST calls behind one lazily created instance. Each method loads its
 * arguments into a fresh HttpApiClient as named parameters, sends them to an endpoint taken from
 * Setting, and pairs the raw HttpResult with a parsed model. The model is built from the response
 * data only when the result code is OK, so callers must check HttpResult before reading JsonModel,
 * which is null otherwise. The two methods share no state, since each call uses its own client.
 */
using HttpApi;
using RendaRa;
using System;
using System.Threading.Tasks;
using Model = RendaRa.Model;
using Network = RendaRa.Network;

namespace QrCodeLogin
{
    class QrCodeLoginApi
    {
        #region Static properties
        private static QrCodeLoginApi instance;

        /// <summary>
        /// Creates the instance on first access and returns that same object on every later access.
        /// </summary>
        public static QrCodeLoginApi Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new QrCodeLoginApi();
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
        private QrCodeLoginApi()
        {
        }

        /// <summary>
        /// Sends the five identifying values as parameters to the confirm endpoint. On a non-OK
        /// result the returned JsonModel is null while HttpResult still carries the failure.
        /// </summary>
        public async Task<Model.ResultModel<Model.JConfirmQrCodeLogin>> ConfirmQrCodeLoginAsync(string app_sn, string qr_code, string urs_device_id, string urs_token, string urs_key)
        {
            HttpApiClient httpRequest = new HttpApiClient();
            httpRequest.SetParameter("app_sn", app_sn);
            httpRequest.SetParameter("qr_code", qr_code);
            httpRequest.SetParameter("urs_device_id", urs_device_id);
            httpRequest.SetParameter("urs_token", urs_token); 
          httpRequest.SetParameter("urs_key", urs_key);

            Network.HttpResult httpResult = await httpRequest.SendRequestAsync(Setting.ConfirmQrCodeLogin, HttpMethod.HttpMethod.Post);

            Model.JConfirmQrCodeLogin jsonModel = null;

            if (httpResult.ResultCode == Network.ResultCode.OK)
            {
                jsonModel = new Model.JConfirmQrCodeLogin(httpResult.Data);
            }

            return new Model.ResultModel<Model.JConfirmQrCodeLogin>()
            {
                HttpResult = httpResult,
                JsonModel = jsonModel
            };
        }

        public async Task<Model.ResultModel<Model.JVerifyQrCodeLogin>> VerifyQrCodeLoginAsync(string app_sn, string qr_code, string urs_device_id, string urs_token, string urs_key, String ekey_otp)
        {
            HttpApiClient httpRequest = new HttpApiClient();
            httpRequest.SetParameter("app_sn", app_sn);
            httpRequest.SetParameter("qr_code", qr_code);
            httpRequest.SetParameter("urs_device_id", urs_device_id);
            httpRequest.SetParameter("urs_token", urs_token);
            httpRequest.SetParameter("urs_key", urs_key);

            // An empty ekey_otp leaves that parameter out, so the request then carries only the
            // five values it shares with the confirm call.
            if (ekey_otp != "")
            {
                httpRequest.SetParameter("ekey_otp", ekey_otp);
            }

            Network.HttpResult httpResult = await httpRequest.SendRequestAsync(Setting.VerifyQrCodeLogin, HttpMethod.HttpMethod.Post);

            Model.JVerifyQrCodeLogin jsonModel = null;

            if (httpResult.ResultCode == Network.ResultCode.OK)
            {
                jsonModel = new Model.JVerifyQrCodeLogin(httpResult.Data);
            }

            return new Model.ResultModel<Model.JVerifyQrCodeLogin>()
            {
                HttpResult = httpResult,
                JsonModel = jsonModel
            };
        }
        #endregion
    }
}
