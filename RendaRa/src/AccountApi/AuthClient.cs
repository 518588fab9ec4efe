using System.Net;
using System.Threading.Tasks;
using App.Configuration;
using HttpApi;
using Navigation;
using Preferences;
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
        /// IsEnabled: the device was registered; FirstKey: URS device id; SecondKey: its key (hex);
        /// ThirdKey: the error text.
        /// </summary>
        public async Task<PreferenceStore> FetchSettingsAsync()
        {
            HttpResult result = await new HttpApiClient().SendRequestAsync(Setting.UrsInitDevice, HttpMethod.HttpMethod.Post);

            PreferenceStore store = new PreferenceStore();
            if (result.ResultCode != ResultCode.OK)
            {
                store.SetThirdKey(NetworkErroString);
                return store;
            }
            JBaseModel json = new JBaseModel(result.Data);
            store.SetIsEnabled(json.Code_Json == 0);
            store.SetFirstKey(json.JsonObjectModel.GetNamedString("urs_device_id", ""));
            store.SetSecondKey(json.JsonObjectModel.GetNamedString("urs_key", ""));
            store.SetThirdKey(json.Info);
            return store;
        }
        #endregion

        #region 账号登录
        /// <summary>
        /// The account and password MD5 travel encrypted with the device key (AES, PKCS#7).
        /// IsActive: logged in, Target.Token the login token; IsVisible: the device id or key was
        /// refused; Title: the error text.
        /// </summary>
        public async Task<NavigationState> LoginAsync(string deviceId, string urs, string passwordMd5, string eas)
        {
            HttpApiClient http = new HttpApiClient();
            http.SetParameter("urs_device_id", deviceId);
            byte[] loginParams = Crypto.Encrypt_AES_ForUrs("username=" + WebUtility.UrlEncode(urs) + "&password=" + passwordMd5, Hexify.Unhexlify(eas));
            http.SetParameter("params", CryptographicBuffer.EncodeToHexString(CryptographicBuffer.CreateFromByteArray(loginParams)));
            HttpResult result = await http.SendRequestAsync(Setting.UrsLogin, HttpMethod.HttpMethod.Post);

            NavigationState state = new NavigationState();
            if (result.ResultCode != ResultCode.OK)
            {
                state.SetTitle(NetworkErroString);
                return state;
            }
            JBaseModel json = new JBaseModel(result.Data);
            state.SetIsActive(json.Code_Json == 0);
            state.SetIsVisible(json.Code_Json == DeviceInvalid);
            state.SetTitle(json.Info);
            state.SetTarget(new AppSettings() { Token = json.JsonObjectModel.GetNamedString("token", "") });
            return state;
        }
        #endregion
    }
}
