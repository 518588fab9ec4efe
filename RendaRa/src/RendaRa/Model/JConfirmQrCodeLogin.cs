/*
 * QR-code login confirmation reply with no fields beyond the base code and info, which are read
 * against the Code values below.
 */
using Windows.Data.Json;

namespace RendaRa.Model
{
    public class JConfirmQrCodeLogin : JBaseModel
    {
        public enum Code
        {
            Success = 0,
            TokenErro = 1,
            QrErro = 2,
        }

        public JConfirmQrCodeLogin(string jsonString)
            : base(jsonString)
        {
        }
    }
}
