using Newtonsoft.Json.Linq;

namespace AlreNor.Libs.JSON
{
    /// <summary>
    /// A node of a JSON document, parsed by Newtonsoft.Json. Reading a missing key or indexing a
    /// value that is not an object gives an empty node, whose AsBool is false and AsObject null.
    /// </summary>
    public class JSONNode
    {
        private readonly JToken _token;

        private JSONNode(JToken token)
        {
            _token = token;
        }

        public static JSONNode Parse(string json)
        {
            return new JSONNode(JToken.Parse(json));
        }

        public JSONNode this[string key]
        {
            get { return new JSONNode((_token as JObject)?[key]); }
        }

        /// <summary>
        /// This node when it is an object, else null.
        /// </summary>
        public JSONNode AsObject
        {
            get { return _token is JObject ? this : null; }
        }

        /// <summary>
        /// true, a non-zero number, or the string "true" (any case).
        /// </summary>
        public bool AsBool
        {
            get
            {
                switch (_token?.Type)
                {
                    case JTokenType.Boolean:
                        return (bool) _token;
                    case JTokenType.Integer:
                    case JTokenType.Float:
                        return (double) _token != 0;
                    case JTokenType.String:
                        return bool.TryParse((string) _token, out bool value) && value;
                    default:
                        return false;
                }
            }
        }
    }
}
