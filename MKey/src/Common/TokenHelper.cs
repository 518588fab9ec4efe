/*
 * Holds two static string keys that other code can share to refer to the bound-account list view
 * and its loading state.
 */
namespace MKey.Common
{
    public class TokenHelper
    {
        public TokenHelper()
        {
        }

        public static string BindingAccountData_ListView_Token = "BindingAccountData_ListView";

        public static string BindingAccountData_Loading_Token = "BindingAccountData_Loading_Token";
    }
}
