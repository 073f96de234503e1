// Stand-in for the game's server (not the real backend): a plain HTTP server on 127.0.0.1 that answers the
// AlreNor client's calls from what they send and what it keeps in its data file, so one run follows another.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServerStandIn
{
    /// <summary>
    /// Keeps users (their saved data, daily reward streak and rewarded videos), the app's config and the
    /// studio's apps in one JSON file. A client names its user with the X-User-Id header, which
    /// "POST /session/start" gives. Errors answer {"error": "..."} with a 4xx status.
    /// </summary>
    public class GameServer : IDisposable
    {
        private static readonly byte[] BlankPng = Convert.FromBase64String(
            "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAAC0lEQVR42mP4DwQACfsD/Wj6HMwAAAAASUVORK5CYII=");

        /// <summary>The client's CURRENCY names, and their keys in daily_reward.restore_price.</summary>
        private static readonly Dictionary<string, string> RestoreCurrencies = new Dictionary<string, string>
        {
            {"COINS", "coins"}, {"PREMIUM", "premium_currency"}, {"SOFT", "soft_currency"}, {"IAP", "iap"}
        };

        private const string ApplicationSeed = @"{
            'id': 'snowboard-race', 'name': 'Snowboard Race',
            'modules_config': {'daily_reward': {
                'restore_price': {'coins': {'active': true, 'price': 500}, 'premium_currency': {'active': true, 'price': 5},
                    'soft_currency': {'active': false, 'price': 50}, 'iap': {'active': false, 'price': 0.99}},
                'rewards': [{'name': '100 Coins', 'icon': '/media/rewards/coins.png'}, {'name': '200 Coins', 'icon': '/media/rewards/coins.png'},
                    {'name': '1 Gem', 'icon': '/media/rewards/gem.png'}, {'name': '500 Coins', 'icon': '/media/rewards/coins.png'},
                    {'name': '2 Gems', 'icon': '/media/rewards/gem.png'}, {'name': '1000 Coins', 'icon': '/media/rewards/coins.png'},
                    {'name': 'Golden Board', 'icon': '/media/rewards/board.png'}]}}}";

        private const string AppsSeed = @"[
            {'id': 'snowboard-race', 'name': 'Snowboard Race', 'icon': '/media/apps/snowboard-race.png'},
            {'id': 'ski-jump-hero', 'name': 'Ski Jump Hero', 'icon': '/media/apps/ski-jump-hero.png', 'feature_image': '/media/apps/ski-jump-hero-feature.png'},
            {'id': 'bike-rush', 'name': 'Bike Rush', 'icon': '/media/apps/bike-rush.png'},
            {'id': 'surf-clash', 'name': 'Surf Clash', 'icon': '/media/apps/surf-clash.png'},
            {'id': 'kart-drift', 'name': 'Kart Drift', 'icon': '/media/apps/kart-drift.png'}]";

        private readonly HttpListener _listener = new HttpListener();
        private readonly Dictionary<string, Func<string, JObject, JToken>> _routes;
        private readonly string _dataFile;
        private readonly JObject _data;

        /// <summary>Moves the server's "today" by this many days (from GAME_SERVER_DAY_OFFSET at start).</summary>
        public int DayOffset { get; set; }

        private DateTime Today => DateTime.UtcNow.Date.AddDays(DayOffset);

        private JObject DailyRewardConfig => (JObject)_data["application"]["modules_config"]["daily_reward"];

        private JArray Rewards => (JArray)DailyRewardConfig["rewards"];

        public GameServer(int port, string dataFile)
        {
            _dataFile = Path.GetFullPath(dataFile);
            _data = File.Exists(_dataFile) ? Parse(File.ReadAllText(_dataFile)) : new JObject();
            _data["users"] = _data["users"] ?? new JObject();
            _data["application"] = _data["application"] ?? JObject.Parse(ApplicationSeed);
            _data["apps"] = _data["apps"] ?? JArray.Parse(AppsSeed);
            int offset;
            int.TryParse(Environment.GetEnvironmentVariable("GAME_SERVER_DAY_OFFSET"), out offset);
            DayOffset = offset;
            _routes = new Dictionary<string, Func<string, JObject, JToken>>
            {
                {"POST /session/start", (userId, body) => StartSession((string)body["user_id"])},
                {"POST /user/data/push", (userId, body) => PushData(User(userId), body["data"] as JObject)},
                {"POST /user/data/pull", (userId, body) => new JObject {{"data", User(userId)["data"]}}},
                {"GET /application", (userId, body) => new JObject {{"application", _data["application"]}}},
                {"GET /applications/others", (userId, body) => new JObject {{"apps", OtherApps()}}},
                {"POST /daily-reward/list", (userId, body) => DailyRewards(User(userId), new JObject())},
                {"POST /daily-reward/claim", (userId, body) => Claim(User(userId), (int?)body["day"])},
                {"POST /daily-reward/claim-all", (userId, body) => Claim(User(userId), null)},
                {"POST /daily-reward/reset", (userId, body) => Reset(User(userId))},
                {"POST /daily-reward/restore", (userId, body) => Restore(User(userId), (string)body["currency"])},
                {"POST /signed/ads/reward/video/create", (userId, body) => CreateRewardedVideo(User(userId), body)}
            };
            _listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            _listener.Start();
            Task.Run(Listen);
        }

        /// <summary>A TCP port free on loopback at the time of the call.</summary>
        public static int FreePort()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        public void Dispose()
        {
            _listener.Close();
        }

        private async Task Listen()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await _listener.GetContextAsync();
                }
                catch (Exception)
                {
                    return;
                }
                Answer(context);
            }
        }

        /// <summary>One request at a time: the route's answer, or a blank PNG for any GET under /media/.</summary>
        private void Answer(HttpListenerContext context)
        {
            var request = context.Request;
            var call = request.HttpMethod + " " + request.Url.AbsolutePath;
            var status = 200;
            var type = "application/json";
            byte[] bytes;
            try
            {
                Func<string, JObject, JToken> route;
                if (call.StartsWith("GET /media/"))
                {
                    type = "image/png";
                    bytes = BlankPng;
                }
                else if (_routes.TryGetValue(call, out route))
                {
                    string text;
                    using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
                    {
                        text = reader.ReadToEnd();
                    }
                    var answer = route(request.Headers["X-User-Id"], string.IsNullOrWhiteSpace(text) ? new JObject() : Parse(text));
                    bytes = Encoding.UTF8.GetBytes(answer.ToString(Formatting.None));
                    if (request.HttpMethod == "POST")
                    {
                        Save();
                    }
                }
                else
                {
                    throw new CallError(404, "no route " + call);
                }
            }
            catch (Exception error)
            {
                status = error is CallError ? ((CallError)error).Status : error is JsonException ? 400 : 500;
                bytes = Encoding.UTF8.GetBytes(new JObject {{"error", call + ": " + error.Message}}.ToString(Formatting.None));
            }
            try
            {
                context.Response.StatusCode = status;
                context.Response.ContentType = type;
                context.Response.ContentLength64 = bytes.Length;
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
            catch (Exception)
            {
                context.Response.Abort();
            }
        }

        private static JObject Parse(string json)
        {
            return JsonConvert.DeserializeObject<JObject>(json, new JsonSerializerSettings {DateParseHandling = DateParseHandling.None});
        }

        private void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(_dataFile));
            File.WriteAllText(_dataFile + ".tmp", _data.ToString());
            File.Move(_dataFile + ".tmp", _dataFile, true);
        }

        private JObject User(string userId)
        {
            var user = userId == null ? null : _data["users"][userId] as JObject;
            if (user == null)
            {
                throw new CallError(401, "unknown user '" + userId + "': start a session first");
            }
            return user;
        }

        /// <summary>Opens a session for the user the client names, created when the server does not know it yet.</summary>
        private JToken StartSession(string userId)
        {
            userId = string.IsNullOrEmpty(userId) ? Guid.NewGuid().ToString("N") : userId;
            var user = _data["users"][userId] as JObject;
            if (user == null)
            {
                _data["users"][userId] = user = new JObject {{"sessions", 0}, {"data", new JObject()}};
            }
            user["sessions"] = (int)user["sessions"] + 1;
            return new JObject {{"user_id", userId}, {"session", user["sessions"]}, {"today", Day(Today)}};
        }

        private JToken PushData(JObject user, JObject data)
        {
            if (data == null)
            {
                throw new CallError(400, "the body needs a 'data' object");
            }
            user["data"] = data;
            return new JObject {{"keys", data.Count}};
        }

        private JToken OtherApps()
        {
            var self = (string)_data["application"]["id"];
            return new JArray(_data["apps"].Where(app => (string)app["id"] != self));
        }

        private JToken CreateRewardedVideo(JObject user, JObject token)
        {
            var videos = user["rewarded_videos"] as JArray ?? (JArray)(user["rewarded_videos"] = new JArray());
            videos.Add(new JObject {{"received", DateTime.UtcNow.AddDays(DayOffset).ToString("o")}, {"token", token}});
            return new JObject {{"action_token", token}};
        }

        private static string Day(DateTime date)
        {
            return date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The user's streak: the first day of its cycle (one reward a day) and the cycle's days (0-based)
        /// claimed and restored. A cycle whose rewards were all claimed gives way to the next when its days are over.
        /// </summary>
        private JObject Streak(JObject user)
        {
            var streak = user["daily_reward"] as JObject ?? NewStreak(user, Today);
            while ((Today - Start(streak)).Days >= Rewards.Count && streak["claimed"].Count() == Rewards.Count)
            {
                streak = NewStreak(user, Start(streak).AddDays(Rewards.Count));
            }
            return streak;
        }

        private static JObject NewStreak(JObject user, DateTime start)
        {
            var streak = new JObject {{"start", Day(start)}, {"claimed", new JArray()}, {"restored", new JArray()}};
            user["daily_reward"] = streak;
            return streak;
        }

        private static DateTime Start(JObject streak)
        {
            return DateTime.ParseExact((string)streak["start"], "yyyy-MM-dd", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Each reward's state: claimed; missed (a past day neither claimed nor restored); available (today's,
        /// or a restored past day); unavailable (a day to come, or today's while missed days wait for a reset or a restore).
        /// </summary>
        private List<string> States(JObject streak)
        {
            var today = (Today - Start(streak)).Days;
            var claimed = streak["claimed"].Values<int>().ToList();
            var restored = streak["restored"].Values<int>().ToList();
            var states = Enumerable.Range(0, Rewards.Count).Select(day =>
                claimed.Contains(day) ? "CLAIMED" :
                day < today ? (restored.Contains(day) ? "AVAILABLE" : "MISSED") :
                day == today ? "AVAILABLE" : "UNAVAILABLE").ToList();
            if (states.Contains("MISSED") && today < states.Count && states[today] == "AVAILABLE")
            {
                states[today] = "UNAVAILABLE";
            }
            return states;
        }

        private JObject DailyRewards(JObject user, JObject answer)
        {
            var states = States(Streak(user));
            answer["products"] = new JArray(states.Select((state, day) =>
                new JObject {{"day", day + 1}, {"state", state}, {"product", Rewards[day].DeepClone()}}));
            answer["missed_days"] = states.Count(state => state == "MISSED");
            answer["today"] = Day(Today);
            return answer;
        }

        /// <summary>Claims the reward of that day (1-based), or every available one when day is null.</summary>
        private JToken Claim(JObject user, int? day)
        {
            var streak = Streak(user);
            var states = States(streak);
            var days = Enumerable.Range(0, states.Count).Where(d => states[d] == "AVAILABLE" && (day == null || d == day - 1)).ToList();
            if (day != null && days.Count == 0)
            {
                throw new CallError(409, "the reward of day " + day + " can't be claimed" +
                    (day >= 1 && day <= states.Count ? ": it is " + states[day.Value - 1] : ""));
            }
            foreach (var d in days)
            {
                ((JArray)streak["claimed"]).Add(d);
            }
            return DailyRewards(user, new JObject {{"claimed", new JArray(days.Select(d => d + 1))}});
        }

        private JToken Reset(JObject user)
        {
            NewStreak(user, Today);
            return DailyRewards(user, new JObject());
        }

        /// <summary>Makes the missed days claimable, paid with an in-game currency that the app's config enables (no store
        /// purchase can be made here, so IAP is refused).</summary>
        private JToken Restore(JObject user, string currency)
        {
            string key;
            if (currency == null || !RestoreCurrencies.TryGetValue(currency, out key))
            {
                throw new CallError(400, "unknown currency '" + currency + "'");
            }
            var price = DailyRewardConfig["restore_price"][key];
            if (price == null || !(bool)price["active"])
            {
                throw new CallError(403, "restoring with " + currency + " is not enabled in the app's config");
            }
            if (currency == "IAP")
            {
                throw new CallError(402, "no store purchase can be made here");
            }
            var streak = Streak(user);
            var states = States(streak);
            var missed = Enumerable.Range(0, states.Count).Where(d => states[d] == "MISSED").ToList();
            if (missed.Count == 0)
            {
                throw new CallError(409, "no missed day to restore");
            }
            foreach (var d in missed)
            {
                ((JArray)streak["restored"]).Add(d);
            }
            return DailyRewards(user, new JObject
            {
                {"restored", new JArray(missed.Select(d => d + 1))}, {"currency", currency}, {"price", price["price"]}
            });
        }

        private class CallError : Exception
        {
            public readonly int Status;

            public CallError(int status, string message) : base(message)
            {
                Status = status;
            }
        }
    }
}
