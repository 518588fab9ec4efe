using System.Net;
using System.Threading.Tasks;
using HttpApi;
using RendaRa;
using RendaRa.Encryption;
using RendaRa.Model;
using RendaRa.Network;
using Windows.Security.Cryptography;

namespace AccountApi
{
    /// <summary>
    /// URS 账号接口: registers this device with the account platform and logs an account in.
    /// </summary>
    internal class AuthClient
    {
        /// <summary>
        /// Login reply code: the device id or key is not known, fetch new ones.
        /// </summary>
        public const int DeviceInvalid = 2;
        public const string NetworkErroString = "网络异常，请稍后重试";

        #region 单例模式
        private static AuthClient instance = null;

        public static AuthClient GetInstance()
        {
            if (instance == null)
            {
                instance = new AuthClient();
            }
            return instance;
        }

        private AuthClient() { }
        #endregion

        #region 设备注册
        /// <summary>
        /// IsSuccess: the device was registered; UrsDeviceId and UrsKey (hex): what it was given;
        /// ErroString: the error text.
        /// </summary>
        public async Task<UrsDeviceResult> InitDeviceAsync()
        {
            HttpResult result = await new HttpApiClient().SendRequestAsync(Setting.UrsInitDevice, HttpMethod.HttpMethod.Post);

            UrsDeviceResult device = new UrsDeviceResult();
            if (result.ResultCode != ResultCode.OK)
            {
                device.SetErroString(NetworkErroString);
                return device;
            }
            JBaseModel json = new JBaseModel(result.Data);
            device.SetIsSuccess(json.Code_Json == 0);
            device.SetUrsDeviceId(json.JsonObjectModel.GetNamedString("urs_device_id", ""));
            device.SetUrsKey(json.JsonObjectModel.GetNamedString("urs_key", ""));
            device.SetErroString(json.Info);
            return device;
        }
        #endregion

        #region 账号登录
        /// <summary>
        /// The account and password MD5 travel encrypted with the device key (AES, PKCS#7).
        /// IsSuccess: logged in, Token the login token; IsDeviceInvalid: the device id or key was
        /// refused; ErroString: the error text.
        /// </summary>
        public async Task<UrsLoginResult> LoginAsync(string deviceId, string urs, string passwordMd5, string eas)
        {
            HttpApiClient http = new HttpApiClient();
            http.SetParameter("urs_device_id", deviceId);
            byte[] loginParams = Crypto.Encrypt_AES_ForUrs("username=" + WebUtility.UrlEncode(urs) + "&password=" + passwordMd5, Hexify.Unhexlify(eas));
            http.SetParameter("params", CryptographicBuffer.EncodeToHexString(CryptographicBuffer.CreateFromByteArray(loginParams)));
            HttpResult result = await http.SendRequestAsync(Setting.UrsLogin, HttpMethod.HttpMethod.Post);

            UrsLoginResult login = new UrsLoginResult();
            if (result.ResultCode != ResultCode.OK)
            {
                login.SetErroString(NetworkErroString);
                return login;
            }
            JBaseModel json = new JBaseModel(result.Data);
            login.SetIsSuccess(json.Code_Json == 0);
            login.SetIsDeviceInvalid(json.Code_Json == DeviceInvalid);
            login.SetErroString(json.Info);
            login.SetToken(json.JsonObjectModel.GetNamedString("token", ""));
            return login;
        }
        #endregion
    }
}
