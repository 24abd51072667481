using System;
using System.Collections.Generic;
using System.Linq;

namespace QuasaNex.Mobile.ExtensionMethods
{
    public static class CollectionExtensions
    {
        private static readonly Random _random = new Random();

        /// <summary>
        /// Adds the items one by one, in order.
        /// </summary>
        public static void AddRange<T>(this ICollection<T> collection, IEnumerable<T> items)
        {
            foreach (var item in items)
            {
                collection.Add(item);
            }
        }

        /// <summary>
        /// One item of the sequence, chosen at random.
        /// </summary>
        public static T PickRandom<T>(this IEnumerable<T> source)
        {
            var items = source.ToList();
            return items[_random.Next(items.Count)];
        }
    }
}
