/*
 * Adds a null-or-empty test for sequences. List arguments bind to the IList overload, which
 * applies the same Any-based test.
 */
using System.Collections.Generic;
using System.Linq;

namespace ValmeRio.Helpers
{
    public static class ListExtension
    {
        public static bool IsNullOrEmpty<T>(this IEnumerable<T> source)
        {
            return source == null || !source.Any();
        }

        public static bool IsNullOrEmpty<T>(this IList<T> source)
        {
            return source == null || !source.Any();
        }
    }
}
