using System.Collections.Generic;

namespace QuasaNex.Mobile.Shared
{
    /// <summary>
    /// A list answer of the server.
    /// </summary>
    public class Collection<T>
    {
        public List<T> Items { get; set; } = new List<T>();
    }
}
