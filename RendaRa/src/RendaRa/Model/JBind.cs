/*
 * Reads a bind reply. On top of the base code and info, it turns the verify_params list sent with
 * code 404 into one flag per extra credential the server asks for, and keeps the masked mobile
 * number. Entries it does not recognise raise IsNeedUpdateApp instead of a credential flag. Any
 * failure while reading goes to ParseException, which replaces the code and info.
 */
using System;
using Windows.Data.Json;

namespace RendaRa.Model
{
    public class JBind : JBaseModel
    {
        protected const string verify_params = "verify_params";
        protected const string blurred_urs_mobile_num = "blurred_urs_mobile_num";

        public enum Code
        {
            Success = 0,
            NeedMoreParas = 404,
            UrsTokenInvalidation = 65540
        }

        public bool IsNeedUpdateApp;
        public string Blurred_urs_mobile_num { get; set; }
        public bool IsNeed_urs_password { get;private set; }
        public bool IsNeed_bound_ekey_sn { get;private set; }
        public bool IsNeed_bound_ekey_otp { get;private set; }
        public bool IsNeed_sms_auth_code { get;private set; }

        public JBind(string jsonString)
            : base(jsonString)
        {
            // Every flag starts false and can only turn true, so a repeated entry in verify_params
            // changes nothing.
            IsNeed_urs_password = false;
            IsNeed_bound_ekey_sn = false;
            IsNeed_bound_ekey_otp = false;
            IsNeed_sms_auth_code = false;
            IsNeedUpdateApp = false;
            try
            {
                if (JsonObjectModel != null)
                {
                    // The list is read only for code 404; for any other code every flag stays
                    // false, even if the reply carries verify_params.
                    if (Code_Json == (int)Code.NeedMoreParas)
                    {
                        var piece = JsonObjectModel.GetNamedArray(verify_params);
                        if (piece != null)
                        {
                            foreach (var pie in piece)
                            {
                                // Matching ignores case: "SMS_AUTH_CODE" sets
                                // IsNeed_sms_auth_code, while an entry such as "face_check" falls
                                // to default and sets IsNeedUpdateApp.
                                switch (pie.GetString().ToLower())
                                {
                                    case "urs_password":
                                        IsNeed_urs_password = true;
                                        break;
                                    case "bound_ekey_sn":
                                        IsNeed_bound_ekey_sn = true;
                                        break;
                                    case "bound_ekey_otp":
                                        IsNeed_bound_ekey_otp = true;
                                        break;
                                    case "sms_auth_code":
                                        IsNeed_sms_auth_code = true;
                                        break;

                                    default:
                                        IsNeedUpdateApp = true;
                                        break;
                                }
                            }
                        }
                    }

                    // Read for every parsed code, not only 404; if an earlier step throws, this
                    // line is skipped and the number stays null.
                    Blurred_urs_mobile_num = JsonObjectModel.GetNamedString(blurred_urs_mobile_num, "");
                }
            }
            catch (Exception e)
            {
                ParseException(e);
            }
        }
    }
}
