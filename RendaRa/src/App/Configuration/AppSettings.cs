/*
 * Holds fourteen string settings, each filled once from a key-to-text dictionary given to the
 * constructor and then exposed as a plain read/write property. Every field is read through
 * GetResText under its own fixed key, so a key missing from the dictionary leaves that setting
 * null, and callers may overwrite any value afterwards.
 */
namespace App.Configuration
{
    using System;
    using System.Collections.Generic;
    using Activation;

    class AppSettings
    {
        /// <summary>
        /// Leaves the dictionary and every setting null, so values must then be set through the
        /// properties.
        /// </summary>
        public AppSettings()
        {
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="dic">资源字典</param>
        public AppSettings(Dictionary<string, string> dic)
        {
            // Stored before the lookups below because GetResText reads this field; assigning it
            // later would make every lookup skip the dictionary.
            this.dic = dic;
            this._BaseUrl = GetResText("BLACK");
            this._ClientId = GetResText("WHITE");
            this._ClientSecret = GetResText("CRowDeleView-title");
            this._RedirectUrl = GetResText("CRowDeleView-CDDOpenView-T");
            this._Scope = GetResText("CRowDeleView-MusicView-rowtitle");
            this._UserAgent = GetResText("CRowDeleView-MusicView-rowtext");
            this._Language = GetResText("CRowDeleView-MusicView-mytitle");
            this._Region = GetResText("CRowDeleView-NativeView-rowtitle");
            this._Token = GetResText("CRowDeleView-NativeView-rowtext");
            this._Username = GetResText("tips-title");
            this._Password = GetResText("CRowDeleView-NativeView-transferc");
            this._DeviceId = GetResText("CDDOpenView-SuccessTimeout");
            this._Locale = GetResText("CDDOpenView-FailTimeout");
            // The key for this setting is produced at runtime by ActivationHelper.LookupString
            // rather than written inline.
            this._Environment = GetResText(ActivationHelper.LookupString(8226));
        }

        private Dictionary<string, string> dic = null;
        private string _BaseUrl;

        private string _ClientId;

        private string _ClientSecret;

        private string _RedirectUrl;

        private string _Scope;

        private string _UserAgent;

        private string _Language;

        private string _Region;

        private string _Token;

        private string _Username;

        private string _Password;

        private string _DeviceId;

        private string _Locale;

        private string _Environment;

        /// <summary>
        /// Returns the dictionary text for key e. With no dictionary, the null-conditional call is
        /// skipped and the initial empty string is returned. With a dictionary but a missing key,
        /// TryGetValue sets the out value to null, so the result is null rather than empty.
        /// </summary>
        private string GetResText(string e)
        {
            string value = "";
            dic?.TryGetValue(e, out value);
            return value;
        }

        public string BaseUrl { get => _BaseUrl; set => _BaseUrl = value; }
        public string ClientId { get => _ClientId; set => _ClientId = value; }
        public string ClientSecret { get => _ClientSecret; set => _ClientSecret = value; }
        public string RedirectUrl { get => _RedirectUrl; set => _RedirectUrl = value; }
        public string Scope { get => _Scope; set => _Scope = value; }
        public string UserAgent { get => _UserAgent; set => _UserAgent = value; }
        public string Language { get => _Language; set => _Language = value; }
        public string Region { get => _Region; set => _Region = value; }
        public string Token { get => _Token; set => _Token = value; }
        public string Username { get => _Username; set => _Username = value; }
        public string Password { get => _Password; set => _Password = value; }
        public string DeviceId { get => _DeviceId; set => _DeviceId = value; }
        public string Locale { get => _Locale; set => _Locale = value; }
        public string Environment { get => _Environment; set => _Environment = value; }
    }
}
