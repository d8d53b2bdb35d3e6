/*
 * Wraps Xamarin.Essentials Preferences with overloads chosen by the value's static type. Ints,
 * strings and bools are stored natively. Any other object goes through the object overload, which
 * stores it as a Newtonsoft JSON string that GetObject<T> later deserializes.
 */
using Xamarin.Essentials;
using Newtonsoft.Json;

namespace CalriMex.Helpers
{
    public static class SesionHelper
    {
        #region Settings
        /// <summary>
        /// A value saved here should be read with GetObject&lt;T&gt;, because the stored form is
        /// JSON text rather than the value itself.
        /// </summary>
        public static void SetObject(string key, object value)
        {
            Preferences.Set(key, JsonConvert.SerializeObject(value));
        }

        public static T GetObject<T>(string key)
        {
            // A missing key yields string.Empty, not null, so the else branch runs only if
            // Preferences returns null.
            var value = Preferences.Get(key, string.Empty);
            if (value != null)
            {
                return JsonConvert.DeserializeObject<T>(value);
            }
            else
            {
                return default(T);
            }
        }

        public static void SetObject(string key, int value)
        {
            Preferences.Set(key, value);
        }

        public static int GetObject(string key, int defValue = 0)
        {
            return Preferences.Get(key, defValue);
        }

        public static void SetObject(string key, string value)
        {
            Preferences.Set(key, value);
        }


        /// <summary>
        /// Unlike the int and bool getters, this one has no default for defValue, so callers must
        /// pass one explicitly.
        /// </summary>
        public static string GetObject(string key, string defValue)
        {
            return Preferences.Get(key, defValue);
        }

        public static void SetObject(string key, bool value)
        {
            Preferences.Set(key, value);
        }

        public static bool GetObject(string key, bool defValue = false)
        {
            return Preferences.Get(key, defValue);
        }
        #endregion
    }
}
