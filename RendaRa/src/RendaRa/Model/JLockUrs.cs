/*
 * Adds no parsing beyond JBaseModel; Code names the result values, including 2 for a pingcode
 * error and 3 for a lock error.
 */
using Windows.Data.Json;


namespace RendaRa.Model
{
    public class JLockUrs : JBaseModel
    {
   		public enum Code
		{
			Success = 0, //操作成功
			PingCodeErro = 2, //pingcode错误
			LockErro = 3, //urs锁定错误
			UrsVerifyFailed = 5
		}

 
        public JLockUrs(string jsonString)
            : base(jsonString)
        {
        }
    }
}
