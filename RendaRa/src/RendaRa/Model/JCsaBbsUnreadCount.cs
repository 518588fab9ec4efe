/*
 * Reads the unread board-message count from a reply, after the base code and info.
 */
using System;
using Windows.Data.Json;

namespace RendaRa.Model
{
    public class JCsaBbsUnreadCount : JBaseModel
    {
        protected const string bbs_unread_count = "bbs_unread_count";

        public enum Code
        {
            Success = 0,
            SystemErro = 1,
            /// <summary>
            /// 0x10004 is 65540, the same value JBind names UrsTokenInvalidation.
            /// </summary>
            TokenErro = 0x10004
        }

        public int Bbs_unread_count { get; set; }

        public JCsaBbsUnreadCount(string jsonString)
            : base(jsonString)
        {
            try
            {
                if (JsonObjectModel != null)
                {
                    // Truncated to int and read whatever the code is; it is 0 when the field is
                    // absent.
                    Bbs_unread_count = (int)JsonObjectModel.GetNamedNumber(bbs_unread_count, 0);
                }
            }
            catch (Exception e)
            {
                ParseException(e);
            }
        }
    }
}
