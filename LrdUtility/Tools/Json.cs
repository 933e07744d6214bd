using System.Collections.Generic;
using System.Dynamic;
using System.IO;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Days.Tools
{
    /// <summary>
    /// A JSON object read as a dynamic object: each key is a member (obj.token), a nested object is
    /// again a Json, and a key that is not there throws on access, so callers ask IsDefined first.
    /// ToString gives the JSON text. Plug-ins and the host pass their settings this way.
    /// </summary>
    public class Json : DynamicObject
    {
        private readonly JObject obj;

        private Json(JObject obj)
        {
            this.obj = obj;
        }

        /// <summary>Texts stay texts: a value that looks like a date is not turned into one.</summary>
        public static dynamic Parse(string json)
        {
            using (JsonTextReader reader = new JsonTextReader(new StringReader(json)))
            {
                reader.DateParseHandling = DateParseHandling.None;
                return new Json(JObject.Load(reader));
            }
        }

        public static dynamic Parse(Stream stream)
        {
            using (StreamReader reader = new StreamReader(stream, Encoding.UTF8))
            {
                return Parse(reader.ReadToEnd());
            }
        }

        /// <summary>An object whose keys and string values are those of the dictionary.</summary>
        public static Json CreateJson(Dictionary<string, string> values)
        {
            return new Json(JObject.FromObject(values));
        }

        public bool IsDefined(string name)
        {
            return obj.Property(name) != null;
        }

        /// <summary>Removes a key; false when it was not there.</summary>
        public bool Delete(string name)
        {
            return obj.Remove(name);
        }

        public override bool TryGetMember(GetMemberBinder binder, out object result)
        {
            JToken token;
            if (!obj.TryGetValue(binder.Name, out token))
            {
                result = null;
                return false;
            }
            JObject child = token as JObject;
            JValue value = token as JValue;
            if (child != null)
                result = new Json(child);
            else if (value != null)
                result = value.Value;
            else
                result = token;
            return true;
        }

        public override string ToString()
        {
            return obj.ToString(Formatting.None);
        }
    }
}
