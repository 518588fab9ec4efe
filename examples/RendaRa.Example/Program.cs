// The host's part, on this machine: each command is one step of a job and calls the one core
// method that the screen calls for it, then prints what comes back. Several commands may follow
// one another in one run (the server-time offset lives only as long as the process).
// Settings: RENDARA_SERVICE_URL, RENDARA_SERVICE_KEY (the service), RENDARA_APPDATA (the phone's data).
using MKey.Common;
using RendaRa.Encryption;
using RendaRa.Tasks;

var arity = new Dictionary<string, int>
{
    ["claim"] = 0, ["sms"] = 2, ["state"] = 0, ["ekey"] = 0, ["smscode"] = 1, ["activate"] = 2, ["recover"] = 1,
    ["time"] = 0, ["otp"] = 0, ["login"] = 2, ["qr-verify"] = 2, ["qr-confirm"] = 2, ["feedback"] = 1,
    ["products"] = 0, ["features"] = 1, ["webapp"] = 2, ["bind"] = 2, ["unbind"] = 2, ["myinfo"] = 0,
};
if (args.Length == 0 || !arity.ContainsKey(args[0]))
{
    Console.WriteLine("commands: " + string.Join(", ", arity.Keys.Select(k => k + (arity[k] > 0 ? "/" + arity[k] : ""))));
    return 1;
}
for (int i = 0; i < args.Length; i += 1 + arity[args[i]])
{
    var a = args.Skip(i + 1).Take(arity[args[i]]).ToArray();
    Console.WriteLine("> " + string.Join(" ", args.Skip(i).Take(1 + a.Length)));
    try
    {
        Print(await Run(args[i], a));
    }
    catch (Exception e)
    {
        Console.WriteLine("failed: " + e.GetType().Name + ": " + e.Message);
    }
}
return 0;

async Task<object> Run(string command, string[] a)
{
    switch (command)
    {
        case "claim": return await new ActivationTask().GetSmsAndAppSn();
        case "sms":
            // The phone's own SMS, sent to sms_num with sms_content (host's part only).
            var address = Environment.GetEnvironmentVariable("RENDARA_SERVICE_URL").TrimEnd('/');
            return await new HttpClient().GetStringAsync(address + "/sms/deliver?from=" + Uri.EscapeDataString(a[0]) + "&content=" + Uri.EscapeDataString(a[1]));
        case "state": return await new ActivationTask().QueryAppState();
        case "ekey": return await new ActivationTask().GetClaimEKeySn();
        case "smscode": return await new ActivationTask().SendSmsCode(a[0]);
        case "activate": return await new ActivationTask().SmsAuthCodeActivate(a[0], a[1]);
        case "recover": return await new ActivationTask().Recover(a[0]);
        case "time": return await new GeneralTask().CheckUpdateServiceTime();
        case "otp": return Util.GetEKeyNumber(0);
        case "login": return await new AccountSafetyTask().UrsLogin(a[0], Crypto.MD5Str32(a[1]));
        case "qr-verify": return await new QrCodeTask().VerifyQrCodeLogin(a[0], a[1], Util.GetEKeyNumber());
        case "qr-confirm": return await new QrCodeTask().ConfirmQrCodeLogin(a[0], a[1]);
        case "feedback": return await new GeneralTask().Feedback(a[0]);
        case "products": return await new GameTask().GetCsaProducts();
        case "features": return await new GameTask().GetCsaGameFeatures(a[0]);
        case "webapp": return await new GameTask().GetCsaWebappUrl(a[0], "", a[1]);
        case "bind": return await new AccountSafetyTask().Bind(a[0], 1, Util.GetEKeyNumber(), Crypto.MD5Str32(a[1]));
        case "unbind": return await new AccountSafetyTask().UnBind(a[0], Crypto.MD5Str32(a[1]), Util.GetEKeyNumber());
        default: return await new AccountSafetyTask().GetMyInfo();
    }
}

// Prints the result's flags and text, then the simple fields of what it carries.
void Print(object result)
{
    if (result is string || result.GetType().IsValueType)
    {
        Console.WriteLine("  " + result);
        return;
    }
    foreach (var p in result.GetType().GetProperties().Where(p => p.GetIndexParameters().Length == 0))
    {
        var value = p.GetValue(result);
        if (p.Name == "Result" && value != null && !(value is string)) Print(value);
        else if (value is System.Collections.ICollection list) Console.WriteLine("  " + p.Name + " = " + list.Count + " items");
        else if (value == null || value is string || value.GetType().IsValueType) Console.WriteLine("  " + p.Name + " = " + value);
    }
}
