using System.Collections.Generic;
using System.Linq;

namespace Daldevel.Utils
{
    public static class ArrayUtils
    {
        public static bool IsNullOrEmpty<T>(ICollection<T> values) => values == null || values.Count == 0;

        /// <summary>
        /// The items of both arrays, each once, in the order they first appear.
        /// </summary>
        public static T[] Merge<T>(T[] first, T[] second)
            => (first ?? new T[0]).Concat(second ?? new T[0]).Distinct().ToArray();
    }
}
