using HttpApi;
using MKey.Common;
using RendaRa.Data;
using RendaRa.Encryption;
using RendaRa.Model;
using RendaRa.Tasks;
using Xunit;

namespace RendaRa.Tests
{
    /// <summary>Each job through its tasks, against the service stand-in.</summary>
    [Collection("StandIn")]
    public class ServiceJobsTests
    {
        private readonly StandInFixture service;
        private readonly ActivationTask activation = new ActivationTask();

        public ServiceJobsTests(StandInFixture service)
        {
            this.service = service;
            // Wait because a constructor can't await; each test starts with no app serial, seed or
            // login.
            AppDatas.ClearUserData().Wait();
            // Other tests move the clock offset far away, and the sign carries the hour.
            HttpApiClient.ServiceTimeOffsetSeconds = 0;
        }

        /// <summary>Claims an app serial and sends its activation SMS from the phone.</summary>
        private async Task ClaimAndSendSms(string phone)
        {
            var claim = await activation.GetSmsAndAppSn();
            Assert.True(claim.IsSuccess);
            Assert.Equal("delivered", await service.Sms("deliver?from=" + phone + "&content=" + claim.Result.Sms_content));
        }

        private static string NewPhone() { return "139" + Random.Shared.Next(10000000, 99999999); }

        [Fact]
        public async Task ActivationBySms()
        {
            var claim = await activation.GetSmsAndAppSn();
            // Claiming stores the serial at once, before any SMS arrives.
            Assert.Equal(claim.Result.App_sn, StorageSettingHelper.Load(StorageSettingHelper.AppSn_Key));
            // Before the SMS is delivered the state must be SMSNotReceived.
            Assert.Equal(JQueryAppState.Code.SMSNotReceived, (await activation.QueryAppState()).Code);

            await service.Sms("deliver?from=" + NewPhone() + "&content=" + claim.Result.Sms_content);
            var state = await activation.QueryAppState();
            Assert.True(state.IsResultCode);
            Assert.Equal(JQueryAppState.Code.NoEkey, state.Code);

            Assert.True((await activation.GetClaimEKeySn()).IsSuccess);
            Assert.True(AppDatas.IsEKeyExist());
            // A 40-character seed, 20 bytes in hex like the RFC seed of DynamicCodeTests.
            Assert.Equal(40, StorageSettingHelper.Load(StorageSettingHelper.EkeySeed_Key).ToString().Length);
        }

        [Fact]
        public async Task ActivationBySmsCode()
        {
            var phone = NewPhone();
            Assert.True((await activation.SendSmsCode(phone)).IsSuccess);
            // The inbox returns the message text; the code is what follows its fixed prefix.
            var code = (await service.Sms("inbox?phone=" + phone)).Substring("您的验证码是".Length);

            var result = await activation.SmsAuthCodeActivate(phone, code);
            Assert.Equal(JSmsAuthCodeActivate.Code.NoEkey, result.Code);
            Assert.True((await activation.GetClaimEKeySn()).IsSuccess);
            Assert.True(AppDatas.IsEKeyExist());
        }

        [Fact]
        public async Task WrongSmsCodeIsRefused()
        {
            var phone = NewPhone();
            await activation.SendSmsCode(phone);

            var result = await activation.SmsAuthCodeActivate(phone, "wrong");
            Assert.True(result.IsResultCode);
            Assert.Equal(JSmsAuthCodeActivate.Code.WrongCode, result.Code);
            Assert.False(AppDatas.IsEKeyExist());
        }

        [Fact]
        public async Task RecoverTheEkeyOfABoundAccount()
        {
            await ClaimAndSendSms("13800000001");
            Assert.Equal(JQueryAppState.Code.EkeyBound, (await activation.QueryAppState()).Code);
            // Recovery works only with the account bound to that phone.
            Assert.Equal(JRecover.Code.NotMatched, (await activation.Recover("gamer@126.com")).Code);

            var result = await activation.Recover("player@163.com");
            Assert.Equal(JRecover.Code.Success, result.Code);
            Assert.True(AppDatas.IsEKeyExist());
        }

        [Fact]
        public async Task GetANewEkey()
        {
            await ClaimAndSendSms("13800000001");
            await activation.Recover("player@163.com");
            var oldSeed = StorageSettingHelper.Load(StorageSettingHelper.EkeySeed_Key);

            Assert.True((await activation.GetClaimEKeySn()).IsSuccess);
            // A new ekey replaces the stored seed and is not bound to any account.
            Assert.NotEqual(oldSeed, StorageSettingHelper.Load(StorageSettingHelper.EkeySeed_Key));
            Assert.Equal(JQueryAppState.Code.EkeyNotBound, (await activation.QueryAppState()).Code);
        }

        [Fact]
        public async Task TimeCalibration()
        {
            HttpApiClient.ServiceTimeOffsetSeconds = 0;
            Assert.Equal(UpdateServiceTimeResultEmun.NeedUpdate, await new GeneralTask().CheckUpdateServiceTime());
            // Plus or minus one allows for the second that may tick between reading the two
            // clocks.
            Assert.InRange(HttpApiClient.ServiceTimeOffsetSeconds, StandInFixture.ClockOffset - 1, StandInFixture.ClockOffset + 1);

            // Offsets are compared to the second, so a second may pass between the two clocks.
            var again = UpdateServiceTimeResultEmun.NeedUpdate;
            for (int i = 0; i < 3 && again != UpdateServiceTimeResultEmun.NoNeedUpdate; i++)
            {
                again = await new GeneralTask().CheckUpdateServiceTime();
            }
            Assert.Equal(UpdateServiceTimeResultEmun.NoNeedUpdate, again);
        }

        [Fact]
        public async Task UrsLoginAndWrongPassword()
        {
            var task = new AccountSafetyTask();
            var wrong = await task.UrsLogin("player@163.com", Crypto.MD5Str32("nope"));
            Assert.False(wrong.IsSuccess);
            Assert.Equal("用户名或密码错误", wrong.ErroString);
            Assert.False(await task.IsUrsLogin("player@163.com"));

            Assert.True((await task.UrsLogin("player@163.com", Crypto.MD5Str32("secret123"))).IsSuccess);
            Assert.True(await task.IsUrsLogin("player@163.com"));
        }

        [Fact]
        public async Task LoginFetchesNewDeviceKeysWhenTheStoredOnesAreRefused()
        {
            StorageSettingHelper.Save(StorageSettingHelper.UrsDeviceId_Key, "unknown");
            StorageSettingHelper.Save(StorageSettingHelper.UrsEAS_Key, "00112233445566778899aabbccddeeff");

            Assert.True((await new AccountSafetyTask().UrsLogin("gamer@126.com", Crypto.MD5Str32("hello456"))).IsSuccess);
            Assert.NotEqual("unknown", StorageSettingHelper.Load(StorageSettingHelper.UrsDeviceId_Key));
        }

        [Fact]
        public async Task QrLoginWithTheDynamicCode()
        {
            await ClaimAndSendSms(NewPhone());
            await activation.GetClaimEKeySn();
            await new GeneralTask().CheckUpdateServiceTime();
            await new AccountSafetyTask().UrsLogin("player@163.com", Crypto.MD5Str32("secret123"));
            var qr = new QrCodeTask();

            // Picks a code sure to differ from the current one.
            var wrongCode = await qr.VerifyQrCodeLogin("qr-1", "player@163.com", "000000" == Util.GetEKeyNumber() ? "111111" : "000000");
            Assert.Equal((int)JVerifyQrCodeLogin.Code.EKeyOtpErro, wrongCode.JBaseModel.Code_Json);
            // A failed verify leaves nothing to confirm.
            Assert.Equal((int)JConfirmQrCodeLogin.Code.QrErro, (await qr.ConfirmQrCodeLogin("qr-1", "player@163.com")).JBaseModel.Code_Json);

            var verify = await qr.VerifyQrCodeLogin("qr-1", "player@163.com", Util.GetEKeyNumber());
            Assert.True(verify.IsSuccess);
            Assert.Equal("网页登录", verify.Result.Product);
            Assert.True((await qr.ConfirmQrCodeLogin("qr-1", "player@163.com")).IsSuccess);
        }

        [Fact]
        public async Task QrLoginNeedsALoggedInAccount()
        {
            // This account never logged in, so the reply is the not-logged-in error whatever the
            // code.
            var result = await new QrCodeTask().VerifyQrCodeLogin("qr-2", "nobody@163.com", "");
            Assert.False(result.IsSuccess);
            Assert.Equal("用户没有登录", result.ErroString);
        }

        [Fact]
        public async Task Feedback()
        {
            await activation.GetSmsAndAppSn();
            Assert.True((await new GeneralTask().Feedback("很好用")).IsSuccess);
        }

        [Fact]
        public async Task GameFeatures()
        {
            await activation.GetSmsAndAppSn();
            var result = await new GameTask().GetCsaGameFeatures("h101");
            Assert.True(result.IsSuccess);
            Assert.Equal(new[] { "h101_role", "h101_tool" }, result.Result.Features.Select(f => f.Feature_id));
        }

        [Fact]
        public async Task JobsNeedAnAppSerial()
        {
            // Each job reports a missing serial in its own way; these are the strings callers see.
            Assert.Equal(EXCEPTION.IO_LOAD, (await activation.GetClaimEKeySn()).ErroString);
            Assert.False((await activation.QueryAppState()).IsResultCode);
            Assert.Equal(Constant.router_read_error, (await new AccountSafetyTask().UnBind("player@163.com")).ErroString);
            Assert.Equal(Constant.router_read_error, (await new AccountSafetyTask().Bind("player@163.com", 1)).ErroString);
            Assert.Equal("请先设置锁！", (await new GeneralTask().Feedback("x")).ErroString);
            Assert.Equal("app sn is null", (await new GameTask().GetCsaGameFeatures("h101")).ErroString);
        }

        [Fact]
        public async Task InvalidAppSerialClearsTheUserData()
        {
            StorageSettingHelper.Save(StorageSettingHelper.AppSn_Key, "unknown-serial");
            StorageSettingHelper.Save(StorageSettingHelper.EkeySeed_Key, "3132");
            Windows.UI.Xaml.Controls.Page notified = null;
            // The hook must receive the page passed to ShowErro.
            BaseTaskResult.ClearDataErroResponse = page => notified = page;
            var page = new Windows.UI.Xaml.Controls.Page();

            var state = await activation.QueryAppState();
            Assert.Equal(JQueryAppState.Code.InvalidAppSn, state.Code);
            // With true, ShowErro clears the serial and seed and calls the hook.
            await state.ShowErro(page, true);

            Assert.Null(StorageSettingHelper.Load(StorageSettingHelper.AppSn_Key));
            Assert.Null(StorageSettingHelper.Load(StorageSettingHelper.EkeySeed_Key));
            Assert.Same(page, notified);
            BaseTaskResult.ClearDataErroResponse = null;
        }
    }
}
