using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace javrenamelib
{
    /// <summary>
    /// Compares two tables of string and string[] values key by key.
    /// </summary>
    public static class HashtableDiff
    {
        public class Difference
        {
            public string key;
            public string before;
            public string after;
        }

        /// <summary>
        /// The keys of either table whose values differ as text; a missing key reads as "".
        /// </summary>
        public static List<Difference> Diff(Hashtable before, Hashtable after)
        {
            var result = new List<Difference>();
            foreach (string key in before.Keys.Cast<object>().Concat(after.Keys.Cast<object>()).Select(k => k.ToString()).Distinct())
            {
                string b = AsText(before[key]), a = AsText(after[key]);
                if (b != a)
                {
                    result.Add(new Difference { key = key, before = b, after = a });
                }
            }
            return result;
        }

        private static string AsText(object value)
        {
            if (value is IEnumerable list && !(value is string))
            {
                return string.Join(",", list.Cast<object>());
            }
            return value?.ToString() ?? "";
        }
    }
}
