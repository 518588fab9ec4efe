/*
 * Adds no parsing beyond JBaseModel; its Code enum names result values that callers can compare
 * against.
 */
using Windows.Data.Json;

namespace RendaRa.Model
{
    public class JKickRoles : JBaseModel
    {
   		public enum Code
		{
			SUccess = 0, //操作成功
			SystemErro = 2, //系统错误
			UrsVerifyFailed = 5,
			TokenErro = 65540
		}
    
        
        public JKickRoles(string jsonString)
            : base(jsonString)
        {
        }
    }
}
