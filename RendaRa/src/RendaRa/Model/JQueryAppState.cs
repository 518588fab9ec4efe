/*
 * Reply model for the app-state query. It adds nothing to the base parse; its Code values name the
 * reply codes 0 to 3 and 65537.
 */
using Windows.Data.Json;

namespace RendaRa.Model
{
    public class JQueryAppState : JBaseModel
    {
        public enum Code
        {
            //65537 App短序列号不合法
            InvalidAppSn = 65537,
            //0 没有eKey
            NoEkey = 0,
            //1 有eKey未绑定
            EkeyNotBound = 1,
            //2 eKey已绑定
            EkeyBound = 2,
            //3 显示用户没有收到（取回uid方式失败）或者输入短信随机数无效（找回uid方式成功）
            SMSNotReceived = 3,
        }


        public JQueryAppState(string jsonString) : base(jsonString)
        {

        }
    }
}
