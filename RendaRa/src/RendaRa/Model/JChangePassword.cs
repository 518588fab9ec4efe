/*
 * Change-password reply that adds nothing to the base parse; callers compare Code_Json against the
 * Code values below.
 */
using Windows.Data.Json;

namespace RendaRa.Model
{
    public class JChangePassword : JBaseModel
    {
        public enum Code
        {
            Success = 0,
            LimitExceeded = 1,
            BadPassword = 2,
            NotChanged = 3,
            AuthError = 5
        }

        public JChangePassword(string jsonString)
            : base(jsonString)
        {

        }
    }
}
