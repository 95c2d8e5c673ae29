// Stand-in for the IndexOf extension of Newtonsoft.Json.Utilities, which the served Json.NET keeps internal.
using System;
using System.Collections.Generic;

namespace Newtonsoft.Json.Utilities
{
    public static class EnumerableIndexOf
    {
        /// <summary>The index of the first element that matches, or -1.</summary>
        public static int IndexOf<T>(this IEnumerable<T> collection, Func<T, bool> predicate)
        {
            int i = 0;
            foreach (var item in collection)
            {
                if (predicate(item)) return i;
                i++;
            }
            return -1;
        }
    }
}
