/*
 * Typed readers for dictionaries keyed by string with object values. The scalar getters return
 * null for a missing key and otherwise convert with Convert, which can still throw. GetString
 * turns any failure into null. The list getters go through GetObjectList, which logs a missing key
 * or a wrong type with code ER000 and returns null. The typed list getters then cast each element
 * to double before narrowing it.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace LorriTra
{
    public static class DictionaryExtensions
    {
        public static double? GetDouble(this IDictionary<string, object> dictionary, string key)
        {
            if (dictionary.ContainsKey(key))
            {
                var value = dictionary[key];
                return Convert.ToDouble(value);
            }
            else
            {
                return null;
            }
        }

        public static float? GetFloat(this IDictionary<string, object> dictionary, string key)
        {
            if (dictionary.ContainsKey(key))
            {
                var value = dictionary[key];
                // Narrowing to float can lose precision for doubles that need more than about
                // seven significant digits.
                return Convert.ToSingle(value);
            }
            else
            {
                return null;
            }
        }

        public static int? GetInt(this IDictionary<string, object> dictionary, string key)
        {
            if (dictionary.ContainsKey(key))
            {
                var value = dictionary[key];
                // Fractions round to nearest with ties to even, so 2.5 gives 2 and 3.5 gives 4.
                // Values outside int range throw OverflowException.
                return Convert.ToInt32(value);
            }
            else
            {
                return null;
            }
        }

        public static long? GetLong(this IDictionary<string, object> dictionary, string key)
        {
            if (dictionary.ContainsKey(key))
            {
                var value = dictionary[key];
                return Convert.ToInt64(value);
            }
            else
            {
                return null;
            }
        }

        public static bool? GetBool(this IDictionary<string, object> dictionary, string key)
        {
            if (dictionary.ContainsKey(key))
            {
                var value = dictionary[key];
                // Accepts booleans, numbers (non-zero is true) and the strings true or false in
                // any case; other strings throw FormatException.
                return Convert.ToBoolean(value);
            }
            else
            {
                return null;
            }
        }

        public static string GetString(this IDictionary<string, object> dictionary, string key)
        {
            try
            {
                // A missing key throws KeyNotFoundException and a non-string value throws
                // InvalidCastException; both are swallowed below and yield null, as does a stored
                // null.
                return (string)dictionary[key];
            }
            catch (Exception) { }
            return null;
        }

        public static List<object> GetObjectList(this IDictionary<string, object> dictionary, string key)
        {
            try
            {
                var list = (List<object>)dictionary[key];
                return list;
            }
            catch (InvalidCastException)
            {
                // The key is known to exist here, since the cast failed and not the lookup, so
                // reading dictionary[key] again for the message succeeds.
                Logger.LogError(null, string.Format("dictionary[{0}] is not castable to a List<object> ({1}:{2})", key, dictionary[key], dictionary[key]?.GetType()), "ER000");
            }
            catch (KeyNotFoundException)
            {
                Logger.LogError(null, string.Format("dictionary[{0}] was not found", key), "ER000");
            }
            
            return null;
        }

        public static List<float> GetFloatList(this IDictionary<string, object> dictionary, string key)
        {
            try
            {
                var list = GetObjectList(dictionary, key);
                // Cast<double> unboxes, so each element must be a boxed double; a boxed int or
                // float throws InvalidCastException during ToList, inside this try. A null list
                // from GetObjectList passes through as null.
                return list?.Cast<double>().Select(d => (float)d).ToList();
            }
            catch (InvalidCastException)
            {
                // Reached when an element fails the double cast. A value that is not a list was
                // already logged by GetObjectList.
                Logger.LogError(null, string.Format("dictionary[{0}] is not castable to a List<float> ({1}:{2})", key, dictionary[key], dictionary[key]?.GetType()), "ER000");
            }
            catch (KeyNotFoundException)
            {
                Logger.LogError(null, string.Format("dictionary[{0}] was not found", key), "ER000");
            }

            return null;
        }

        public static List<int> GetIntList(this IDictionary<string, object> dictionary, string key)
        {
            try
            {
                var list = GetObjectList(dictionary, key);
                // (int)d truncates toward zero, unlike the rounding in GetInt: 2.7 gives 2 and
                // -2.7 gives -2.
                return list?.Cast<double>().Select(d => (int)d).ToList();
            }
            catch (InvalidCastException)
            {
                Logger.LogError(null, string.Format("dictionary[{0}] is not castable to a List<int> ({1}:{2})", key, dictionary[key], dictionary[key]?.GetType()), "ER000");
            }
            catch (KeyNotFoundException)
            {
                Logger.LogError(null, string.Format("dictionary[{0}] was not found", key), "ER000");
            }

            return null;
        }

        public static List<string> GetStringList(this IDictionary<string, object> dictionary, string key)
        {
            try
            { 
                var list = GetObjectList(dictionary, key);
                // A null element stays null; an element of any other non-string type throws and is
                // logged below.
                return list?.Cast<string>().ToList();
            }
            catch (InvalidCastException)
            {
                Logger.LogError(null, string.Format("dictionary[{0}] is not castable to a List<string> ({1}:{2})", key, dictionary[key], dictionary[key]?.GetType()), "ER000");
            }
            catch (KeyNotFoundException)
            {
                Logger.LogError(null, string.Format("dictionary[{0}] was not found", key), "ER000");
            }

            return null;
        }

        public static DateTime? GetDate(this IDictionary<string, object> dictionary, string key)
        {
            var dateString = GetString(dictionary, key);
            // A missing key, a non-string value or an empty string gives null. Other text goes to
            // DateTime.Parse, which uses the current culture and throws FormatException on text it
            // cannot read.
            return string.IsNullOrEmpty(dateString) ? null : (DateTime?)DateTime.Parse(dateString);
        }
    }
}
