// Plain stand-in of the maker's service (not the real one), for running the core's jobs on this
// machine. It reads requests as HttpApiClient sends them (RSA-encrypted session key with its own
// key pair, AES-ECB body, form fields), checks the sign, answers from its own state in the shape
// the reply models read, encrypted with the session key and marked "enc: deflate".
// The host's side of SMS is plain GET: /sms/deliver?from=&to=&content= delivers the SMS the phone
// would send, /sms/inbox?phone= reads the last text sent to a phone.
// Settings: --port (SERVICE_STANDIN_PORT, 5080), --data (SERVICE_STANDIN_DATA, standin-data: key
// pair, public.key), --clock-offset seconds (SERVICE_STANDIN_CLOCK_OFFSET, 120).
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;

string Setting(string flag, string env, string fallback)
{
    int i = Array.IndexOf(args, flag);
    if (i >= 0 && i + 1 < args.Length) return args[i + 1];
    return Environment.GetEnvironmentVariable(env) ?? fallback;
}

var port = int.Parse(Setting("--port", "SERVICE_STANDIN_PORT", "5080"));
var service = new StandIn(Setting("--data", "SERVICE_STANDIN_DATA", "standin-data"), int.Parse(Setting("--clock-offset", "SERVICE_STANDIN_CLOCK_OFFSET", "120")), port,
    Path.Combine(AppContext.BaseDirectory, "accounts.json"));
var listener = new HttpListener();
listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
listener.Start();
Console.WriteLine("service stand-in on http://127.0.0.1:" + port + "/, public key in " + service.PublicKeyFile);
while (true)
{
    var context = await listener.GetContextAsync();
    _ = Task.Run(() => service.Handle(context));
}

class Ekey
{
    public string Sn, Seed, BoundUrs = "";
}

class App
{
    public string Sn, SmsContent, Mobile, PendingMobile, AuthCode;
    public Ekey Ekey;
}

class StandIn
{
    private readonly RSA rsa = RSA.Create(2048);
    private readonly int clockOffset, port;
    private readonly Dictionary<string, App> apps = new();
    private readonly Dictionary<string, Ekey> phones = new();
    private readonly Dictionary<string, string> inbox = new(), devices = new(), tokens = new(), qrCodes = new(), passwords = new();
    private readonly List<JsonObject> products = new();
    public readonly List<string> Feedback = new();
    public readonly string PublicKeyFile;

    public StandIn(string dataDir, int clockOffset, int port, string accountsFile)
    {
        this.clockOffset = clockOffset;
        this.port = port;
        Directory.CreateDirectory(dataDir);
        var keyFile = Path.Combine(dataDir, "key.pem");
        if (File.Exists(keyFile)) rsa.ImportFromPem(File.ReadAllText(keyFile));
        else File.WriteAllText(keyFile, rsa.ExportPkcs8PrivateKeyPem());
        PublicKeyFile = Path.GetFullPath(Path.Combine(dataDir, "public.key"));
        File.WriteAllText(PublicKeyFile, Convert.ToBase64String(rsa.ExportSubjectPublicKeyInfo()));

        var data = JsonNode.Parse(File.ReadAllText(accountsFile));
        foreach (var a in data["accounts"].AsArray())
        {
            passwords[(string)a["urs"]] = Hex(MD5.HashData(Encoding.UTF8.GetBytes((string)a["password"])));
            // An account with a phone has its token's ekey on that phone, bound to the account.
            if ((string)a["mobile"] != "") phones[(string)a["mobile"]] = new Ekey { Sn = NewDigits(10), Seed = Hex(RandomNumberGenerator.GetBytes(20)), BoundUrs = (string)a["urs"] };
        }
        foreach (var p in data["products"].AsArray()) products.Add(p.AsObject());
    }

    public void Handle(HttpListenerContext context)
    {
        try
        {
            lock (this)
            {
                var path = context.Request.Url.AbsolutePath.Trim('/');
                if (path.StartsWith("sms/")) HandleSms(context, path);
                else HandleCall(context, path);
            }
        }
        catch (Exception e)
        {
            Console.WriteLine(e);
            context.Response.StatusCode = 400;
        }
        context.Response.Close();
    }

    private void HandleSms(HttpListenerContext context, string path)
    {
        var q = context.Request.QueryString;
        string text;
        if (path == "sms/deliver")
        {
            var app = apps.Values.FirstOrDefault(a => a.SmsContent == q["content"]?.Trim() && a.Mobile == null);
            if (app != null) app.Mobile = q["from"];
            text = app != null ? "delivered" : "no app waits for this SMS";
        }
        else text = inbox.TryGetValue(q["phone"] ?? "", out var m) ? m : "";
        var bytes = Encoding.UTF8.GetBytes(text);
        context.Response.OutputStream.Write(bytes);
    }

    private void HandleCall(HttpListenerContext context, string path)
    {
        var ms = new MemoryStream();
        context.Request.InputStream.CopyTo(ms);
        var body = ms.ToArray();
        int rsaLength = rsa.KeySize / 8;
        if (body[0] != 2) throw new InvalidDataException("unknown body version");
        var sessionKey = rsa.Decrypt(body.AsSpan(1, rsaLength).ToArray(), RSAEncryptionPadding.Pkcs1);
        using var aes = Aes.Create();
        aes.Key = sessionKey;
        var plain = aes.DecryptEcb(body.AsSpan(1 + rsaLength).ToArray(), PaddingMode.None);
        int length = (plain[0] << 24) | (plain[1] << 16) | (plain[2] << 8) | plain[3];
        var fields = new Dictionary<string, string>();
        foreach (var pair in Encoding.UTF8.GetString(plain, 4, length).Split('&', StringSplitOptions.RemoveEmptyEntries))
        {
            var kv = pair.Split('=', 2);
            fields[WebUtility.UrlDecode(kv[0])] = kv.Length > 1 ? WebUtility.UrlDecode(kv[1]) : "";
        }

        var reply = SignIsValid(fields) ? Dispatch(path, fields) : Reply(65538, "签名错误");
        if (reply == null)
        {
            context.Response.StatusCode = 404;
            return;
        }
        var json = Encoding.UTF8.GetBytes(reply.ToJsonString());
        var frame = new List<byte> { (byte)(json.Length >> 24), (byte)(json.Length >> 16), (byte)(json.Length >> 8), (byte)json.Length };
        frame.AddRange(json);
        while (frame.Count % 16 != 0) frame.Add((byte)' ');
        context.Response.Headers["enc"] = "deflate";
        context.Response.OutputStream.Write(aes.EncryptEcb(frame.ToArray(), PaddingMode.None));
    }

    /// <summary>MD5 of the fields in key order, then the hour (epoch seconds) on the client's
    /// clock; this hour or the one either side of it is taken.</summary>
    private bool SignIsValid(Dictionary<string, string> fields)
    {
        if (!fields.TryGetValue("sign", out var sign)) return false;
        var text = string.Concat(fields.Where(f => f.Key != "sign").OrderBy(f => f.Key).Select(f => f.Key + "=" + f.Value));
        for (int hour = -1; hour <= 1; hour++)
        {
            var t = DateTime.Now.AddSeconds(clockOffset).AddHours(hour);
            var ticks = (new DateTime(t.Year, t.Month, t.Day, t.Hour, 0, 0).ToUniversalTime() - new DateTime(1970, 1, 1)).TotalSeconds.ToString();
            if (Hex(MD5.HashData(Encoding.UTF8.GetBytes(text + ticks))) == sign) return true;
        }
        return false;
    }

    private long Now() { return DateTimeOffset.UtcNow.ToUnixTimeSeconds() + clockOffset; }

    private JsonObject Dispatch(string path, Dictionary<string, string> f)
    {
        string Field(string name) { return f.TryGetValue(name, out var v) ? v : ""; }
        apps.TryGetValue(Field("app_sn"), out var app);
        var invalidApp = Reply(65537, "App短序列号不合法，请重新激活");
        switch (path)
        {
            case "PhoneClaimAppSn":
                app = new App { Sn = NewHex(8), SmsContent = "JH" + NewDigits(8) };
                apps[app.Sn] = app;
                if (Field("mobile_num") != "")
                {
                    app.PendingMobile = Field("mobile_num");
                    app.AuthCode = NewDigits(6);
                    inbox[app.PendingMobile] = "您的验证码是" + app.AuthCode;
                }
                return Reply(0, "", new JsonObject { ["App_sn"] = app.Sn, ["sms_num"] = "10690000", ["sms_content"] = WebUtility.UrlEncode(app.SmsContent) });
            case "QueryAppState":
                if (app == null) return invalidApp;
                return app.Mobile == null ? Reply(3, "尚未收到激活短信") : Reply(PhoneState(app.Mobile), "");
            case "SmsAuthCodeActivate":
                if (app == null) return invalidApp;
                if (app.AuthCode == null || app.AuthCode != Field("auth_code") || app.PendingMobile != Field("mobile_num")) return Reply(4, "短信验证码错误");
                app.Mobile = app.PendingMobile;
                return Reply(PhoneState(app.Mobile), "");
            case "ClaimEKeySn":
                if (app == null) return invalidApp;
                if (app.Mobile == null) return Reply(-2, "尚未收到激活短信");
                app.Ekey = phones[app.Mobile] = new Ekey { Sn = NewDigits(10), Seed = Hex(RandomNumberGenerator.GetBytes(20)) };
                return EkeyReply(app.Ekey);
            case "Recover":
                if (app == null) return invalidApp;
                if (app.Mobile == null) return Reply(-2, "尚未收到激活短信");
                if (Field("urs") == "") return Reply(4, "帐号不能为空");
                if (!phones.TryGetValue(app.Mobile, out var ekey)) return Reply(2, "该手机没有将军令");
                if (ekey.BoundUrs != Field("urs")) return Reply(1, "帐号与手机不匹配");
                app.Ekey = ekey;
                return EkeyReply(ekey);
            case "GetServiceTime":
                return Reply(0, "", new JsonObject { ["server_time"] = Now(), ["need_debug"] = false });
            case "Feedback":
                if (app == null) return invalidApp;
                Feedback.Add(Field("content"));
                return Reply(0, "感谢您的反馈");
            case "UrsInitDevice":
                var deviceId = NewHex(16);
                devices[deviceId] = NewHex(16);
                return Reply(0, "", new JsonObject { ["urs_device_id"] = deviceId, ["urs_key"] = devices[deviceId] });
            case "UrsLogin":
                if (!devices.TryGetValue(Field("urs_device_id"), out var deviceKey)) return Reply(2, "设备未注册");
                using (var aes = Aes.Create())
                {
                    aes.Key = Convert.FromHexString(deviceKey);
                    var login = Encoding.UTF8.GetString(aes.DecryptEcb(Convert.FromHexString(Field("params")), PaddingMode.PKCS7)).Split('&')
                        .Select(p => p.Split('=', 2)).ToDictionary(p => p[0], p => WebUtility.UrlDecode(p[1]));
                    if (!passwords.TryGetValue(login["username"], out var md5) || md5 != login["password"]) return Reply(1, "用户名或密码错误");
                    var token = NewHex(16);
                    tokens[token] = login["username"];
                    return Reply(0, "", new JsonObject { ["token"] = token });
                }
            case "VerifyQrCodeLogin":
            case "ConfirmQrCodeLogin":
                if (!devices.TryGetValue(Field("urs_device_id"), out var key) || key != Field("urs_key") || !tokens.ContainsKey(Field("urs_token"))) return Reply(1, "登录已失效，请重新登录");
                if (Field("qr_code") == "") return Reply(2, "二维码无效");
                if (path == "ConfirmQrCodeLogin")
                {
                    if (!qrCodes.ContainsKey(Field("qr_code"))) return Reply(2, "二维码已过期");
                    qrCodes.Remove(Field("qr_code"));
                    return Reply(0, "登录成功");
                }
                if (f.ContainsKey("ekey_otp") && (app?.Ekey == null || !OtpIsValid(app.Ekey.Seed, Field("ekey_otp")))) return Reply(3, "动态密码错误");
                qrCodes[Field("qr_code")] = tokens[Field("urs_token")];
                return Reply(0, "", new JsonObject { ["product"] = "网页登录", ["ip"] = "127.0.0.1", ["ip_locale"] = "本机", ["time"] = Now() });
            case "GetProducts":
                return Reply(0, "", new JsonObject { ["products"] = new JsonArray(products.Select(p => (JsonNode)p.DeepClone()).ToArray()), ["timeout"] = 300 });
            case "GetGameFeatures":
                if (app == null) return invalidApp;
                var product = products.FirstOrDefault(p => (string)p["pid"] == Field("pid"));
                if (product == null) return Reply(1, "没有该游戏");
                var features = new JsonArray(
                    new JsonObject { ["feature_id"] = Field("pid") + "_role", ["icon"] = "", ["name"] = "角色查询", ["show_toolbar"] = true, ["view_title"] = (string)product["name"], ["feature_type"] = 1 },
                    new JsonObject { ["feature_id"] = Field("pid") + "_tool", ["icon"] = "", ["name"] = "工具箱", ["show_toolbar"] = false, ["view_title"] = (string)product["name"], ["feature_type"] = 2 });
                return Reply(0, "", new JsonObject { ["features"] = features, ["timeout"] = 300 });
            case "GetWebappUrl":
                if (app == null) return invalidApp;
                if (!products.Any(p => (string)p["pid"] == Field("pid"))) return Reply(1, "系统错误");
                if (Field("tgc") != "" && !tokens.ContainsKey(Field("tgc"))) return Reply(65540, "登录已失效，请重新登录");
                return Reply(0, "", new JsonObject { ["webapp_url"] = "http://127.0.0.1:" + port + "/webapp?pid=" + Field("pid") + "&feature_id=" + Field("feature_id"), ["timeout"] = 300 });
        }
        return null;
    }

    private int PhoneState(string mobile)
    {
        if (!phones.TryGetValue(mobile, out var ekey)) return 0;
        return ekey.BoundUrs == "" ? 1 : 2;
    }

    private JsonObject EkeyReply(Ekey ekey)
    {
        return Reply(0, "", new JsonObject { ["ekey_sn"] = ekey.Sn, ["ekey_seed"] = ekey.Seed, ["server_time"] = Now() });
    }

    /// <summary>The token's time-based code (HMAC-SHA1, 30 s, 6 digits); one step either side is taken.</summary>
    private bool OtpIsValid(string seed, string otp)
    {
        for (long step = Now() / 30 - 1; step <= Now() / 30 + 1; step++)
        {
            var counter = BitConverter.GetBytes(step);
            Array.Reverse(counter);
            var h = HMACSHA1.HashData(Convert.FromHexString(seed), counter);
            int o = h[19] & 0xf;
            int code = ((h[o] & 0x7f) << 24 | h[o + 1] << 16 | h[o + 2] << 8 | h[o + 3]) % 1000000;
            if (code.ToString("D6") == otp) return true;
        }
        return false;
    }

    private static JsonObject Reply(int code, string info, JsonObject fields = null)
    {
        var reply = fields ?? new JsonObject();
        reply["code"] = code;
        reply["info"] = WebUtility.UrlEncode(info);
        return reply;
    }

    private static string Hex(byte[] bytes) { return Convert.ToHexString(bytes).ToLowerInvariant(); }
    private static string NewHex(int bytes) { return Hex(RandomNumberGenerator.GetBytes(bytes)); }
    private static string NewDigits(int count) { return string.Concat(Enumerable.Range(0, count).Select(_ => RandomNumberGenerator.GetInt32(10))); }
}
