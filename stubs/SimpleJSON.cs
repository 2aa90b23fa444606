// Working replacement of the SimpleJSON library: JSON.Parse and a JSONNode over Newtonsoft.Json's
// JToken. A missing key or index gives an empty node (string null, Count 0, AsInt 0, AsBool false).
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SimpleJSON
{
    public static class JSON
    {
        public static JSONNode Parse(string aJSON)
        {
            using (var reader = new JsonTextReader(new StringReader(aJSON)) { DateParseHandling = DateParseHandling.None })
            {
                return new JSONNode(JToken.ReadFrom(reader));
            }
        }
    }

    public class JSONNode
    {
        private readonly JToken token;

        public JSONNode(JToken token)
        {
            this.token = token;
        }

        public JSONNode this[string key]
        {
            get { return new JSONNode((token as JObject)?[key]); }
        }

        public JSONNode this[int index]
        {
            get
            {
                var array = token as JArray;
                return new JSONNode(array != null && index >= 0 && index < array.Count ? array[index] : null);
            }
        }

        public int Count
        {
            get { return token is JContainer container ? container.Count : 0; }
        }

        public bool AsBool
        {
            get
            {
                if (token is JValue value && value.Value != null)
                {
                    if (value.Type == JTokenType.Boolean)
                    {
                        return (bool)value;
                    }
                    // A number gives true only when it is not zero. A string other than true or
                    // false gives false. SimpleJSON instead gives true for any non-empty value
                    // that is not a boolean, zero included.
                    if (value.Type == JTokenType.Integer || value.Type == JTokenType.Float)
                    {
                        return (double)value != 0;
                    }
                    bool.TryParse(value.ToString(), out bool result);
                    return result;
                }
                return false;
            }
        }

        public int AsInt
        {
            get
            {
                if (token is JValue value && value.Value != null)
                {
                    if (value.Type == JTokenType.Integer || value.Type == JTokenType.Float)
                    {
                        return (int)(double)value;
                    }
                    double.TryParse(value.ToString(), System.Globalization.NumberStyles.Float,
                        System.Globalization.CultureInfo.InvariantCulture, out double result);
                    return (int)result;
                }
                return 0;
            }
        }

        public static implicit operator string(JSONNode node)
        {
            if (node == null || node.token == null || node.token.Type == JTokenType.Null)
            {
                return null;
            }
            return node.token.Type == JTokenType.String ? (string)node.token : node.ToString();
        }

        public override string ToString()
        {
            return token == null ? string.Empty : token.ToString(Formatting.None);
        }
    }
}
