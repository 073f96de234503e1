using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace AlreNor.Services.DevTools.Request
{
    /// <summary>
    /// The server's answer to one request: its status and body (Json when the body is a JSON object).
    /// </summary>
    public class APIResponse
    {
        public static readonly JsonSerializerSettings Settings = new JsonSerializerSettings {DateParseHandling = DateParseHandling.None};

        private JObject _json;

        public int StatusCode { get; private set; }

        public byte[] Bytes { get; private set; }

        public string Text
        {
            get { return Encoding.UTF8.GetString(Bytes); }
        }

        public JObject Json
        {
            get { return _json ?? (_json = JsonConvert.DeserializeObject<JObject>(Text, Settings)); }
        }

        public APIResponse(int statusCode, byte[] bytes)
        {
            StatusCode = statusCode;
            Bytes = bytes;
        }
    }
}
