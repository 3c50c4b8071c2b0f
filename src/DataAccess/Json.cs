/*
 * Extension methods round-trip objects through JSON strings using Newtonsoft.Json default
 * serializer settings.
 */
using Newtonsoft.Json;
using System;

namespace Velvozo.DataAccess
{
    public static class Json
    {
        public static string ToJson(this Object obj)
        {
            return JsonConvert.SerializeObject(obj);
        }

        /// <summary>
        /// The caller supplies T because the JSON text does not record a type.
        /// </summary>
        public static T FromJson<T>(this string value)
        {
            return JsonConvert.DeserializeObject<T>(value);
        }
    }
}
