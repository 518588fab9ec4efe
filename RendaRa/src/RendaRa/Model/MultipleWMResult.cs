/*
 * Pairs a response code of any type T with a text error description.
 */
namespace RendaRa.Model
{
    public class MultipleWMResult<T>
    {
        public MultipleWMResult()
        {

        }
        ///应答CODE
        public T Code { get; set; }
        /// <summary>
        /// 错误描述
        /// </summary>
        public string ErroString { get; set; }
    }
}
