using System.Security.Cryptography;
using System.Text;
using RendaRa.Common;
using RendaRa.Encryption;
using RendaRa.Model;
using RsaKeyCrypto;
using Xunit;

namespace RendaRa.Tests
{
    /// <summary>The rules the service calls rest on: body, sign, service key, reply flags.</summary>
    public class RequestRulesTests
    {
        [Theory]
        [InlineData("app_sn=a&x=1")]          // 12 bytes + 4: no padding
        [InlineData("a=1")]                   // padded with spaces
        [InlineData("content=%E5%A5%BD&k=好")] // UTF-8 counts bytes, not characters
        public void HttpBodyIsReadableByTheServiceAndItsReplyDecrypts(string text)
        {
            using var rsa = RSA.Create(2048);
            // A fresh key, so the test can unwrap the session key with its private half.
            RsaKeyUtility.PublicKeyOverride = Convert.ToBase64String(rsa.ExportSubjectPublicKeyInfo());

            var body = EncryptionHelper.EncryptHttpBody(text);

            // Layout as read here: one byte 2, 256 bytes of AES key wrapped with the 2048-bit RSA
            // key, then the AES-ECB frame.
            Assert.Equal(2, body[0]);
            var key = rsa.Decrypt(body.AsSpan(1, 256).ToArray(), RSAEncryptionPadding.Pkcs1);
            Assert.Contains(key, b => b < '0' || b > '8'); // random bytes, not digits
            using var aes = Aes.Create();
            aes.Key = key;
            var plain = aes.DecryptEcb(body.AsSpan(257).ToArray(), PaddingMode.None);
            // Frame: a big-endian 4-byte UTF-8 length, the text, then spaces up to a multiple of
            // 16; "a=1" is 3 bytes, 4 + 3 = 7, padded with 9 spaces to 16.
            int length = (plain[0] << 24) | (plain[1] << 16) | (plain[2] << 8) | plain[3];
            Assert.Equal(Encoding.UTF8.GetBytes(text).Length, length);
            Assert.Equal(text, Encoding.UTF8.GetString(plain, 4, length));
            Assert.Equal(0, plain.Length % 16);
            Assert.Equal(new string(' ', plain.Length - 4 - length), Encoding.UTF8.GetString(plain, 4 + length, plain.Length - 4 - length));

            // A reply made the same way, with the session key.
            var reply = Encoding.UTF8.GetBytes("{\"code\":0,\"info\":\"好\"}");
            // Rounds up to whole 16-byte blocks: this reply is 23 bytes, 27 with the length, so
            // 32.
            var frame = new byte[(reply.Length + 4 + 15) / 16 * 16];
            Array.Fill(frame, (byte)' ');
            frame[0] = frame[1] = frame[2] = 0;
            // Only the low length byte is set, which holds while the reply stays under 256 bytes.
            frame[3] = (byte)reply.Length;
            reply.CopyTo(frame, 4);
            // DecryptHttpBody is given no key, so it uses the session key kept by the
            // EncryptHttpBody call above and must follow it.
            Assert.Equal("{\"code\":0,\"info\":\"好\"}", EncryptionHelper.DecryptHttpBody(aes.EncryptEcb(frame, PaddingMode.None)));
        }

        [Fact]
        public void SignIsMd5OfKeysInOrderThenTime()
        {
            var parameters = new Dictionary<string, string> { { "urs", "u" }, { "app_id", "RendaRa" }, { "device_id", "d" } };

            var sign = EncryptionHelper.GetToken(parameters, "1700000000");

            // Keys in sorted order, each as key=value with no separator, then the time; MD5 in
            // lowercase hex.
            var expected = Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes("app_id=RendaRadevice_id=durs=u1700000000"))).ToLowerInvariant();
            Assert.Equal(expected, sign);
        }

        [Fact]
        public void ServiceKeyIsFoundByItsRsaOid()
        {
            using var rsa = RSA.Create(2048);

            Assert.NotNull(RsaKeyUtility.ParsePublicKey(Convert.ToBase64String(rsa.ExportSubjectPublicKeyInfo())));
            // A bare PKCS#1 key carries no algorithm identifier.
            Assert.Null(RsaKeyUtility.ParsePublicKey(Convert.ToBase64String(rsa.ExportRSAPublicKey())));
            // A 1024-bit key's outer length takes one length byte, not two.
            using var small = RSA.Create(1024);
            Assert.NotNull(RsaKeyUtility.ParsePublicKey(Convert.ToBase64String(small.ExportSubjectPublicKeyInfo())));
        }

        [Fact]
        public void BindReplyListsTheStepsStillNeeded()
        {
            var bind = new JBind("{\"code\":404,\"verify_params\":[\"URS_PASSWORD\",\"sms_auth_code\",\"face\"],\"blurred_urs_mobile_num\":\"138****0001\"}");

            Assert.Equal((int)JBind.Code.NeedMoreParas, bind.Code_Json);
            Assert.True(bind.IsNeed_urs_password);
            Assert.True(bind.IsNeed_sms_auth_code);
            Assert.False(bind.IsNeed_bound_ekey_sn);
            Assert.True(bind.IsNeedUpdateApp);
            Assert.Equal("138****0001", bind.Blurred_urs_mobile_num);

            // Without the list the reply no longer reads as 404.
            Assert.Equal(123456, new JBind("{\"code\":404}").Code_Json);
        }

        [Fact]
        public void ReplyThatIsNotJsonReadsAsAParseFailure()
        {
            var reply = new JClaimAppSn("<html>502 Bad Gateway</html>");

            Assert.Equal(123456, reply.Code_Json);
            Assert.Null(reply.JsonObjectModel);
        }

        [Fact]
        public void QrTextQueryKeepsTheLastValueBeforeATrailingAmpersand()
        {
            var query = "qr?uuid=QR1&product=web&".GetQueryString();

            Assert.Equal("QR1", query["uuid"]);
            Assert.Equal("web", query["product"]);
            // A key with no value gives an empty string, not a missing key.
            Assert.Equal("", "a&".GetQueryString()["a"]);
        }
    }
}
