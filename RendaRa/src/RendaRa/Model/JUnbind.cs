/*
 * Reply model for unbinding. It only names code 0 as Success.
 */
using Windows.Data.Json;

namespace RendaRa.Model
{
    public class JUnbind : JBaseModel
    {
        public enum Code
        {
            Success = 0,
        }


        public JUnbind(string jsonString) : base(jsonString)
        {

        }
    }
}
