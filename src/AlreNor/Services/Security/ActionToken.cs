using System;
using Newtonsoft.Json;

namespace AlreNor.Services.Security
{
    /// <summary>
    /// Proof that an action happened on this device: the action, a unique id and the UTC time in
    /// unix seconds. ToJSON gives what is posted to the server, which answers with a token of the
    /// same shape.
    /// </summary>
    public class ActionToken
    {
        [JsonProperty("action_id")]
        public string ActionId;

        [JsonProperty("token")]
        public string Token;

        [JsonProperty("timestamp")]
        public long Timestamp;

        public ActionToken() : this(null)
        {
        }

        public ActionToken(string actionId)
        {
            ActionId = actionId;
            Token = Guid.NewGuid().ToString("N");
            Timestamp = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        }

        public string ToJSON()
        {
            return JsonConvert.SerializeObject(this);
        }
    }
}
