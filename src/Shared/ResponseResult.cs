/*
 * Holds a server answer reduced to its Result value alone.
 */
namespace QuasaNex.Mobile.Shared
{
    public class ResponseResult<T>
    {
        public T Result { get; set; }
    }
}
