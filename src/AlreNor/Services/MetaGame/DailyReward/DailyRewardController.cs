using System;
using System.Collections.Generic;
using System.Linq;
using AlreNor.Services.DevTools.Request;
using AlreNor.Services.GamingCloud;
using AlreNor.Services.MetaGame.DailyRewards.Model;
using AlreNor.Services.MetaGame.Shop;
using Newtonsoft.Json.Linq;
using RSG;

namespace AlreNor.Services.MetaGame.DailyReward
{
    /// <summary>
    /// The daily reward streak, kept by the server (one claim a day; missed days are reset or
    /// restored). Products is what the server last said, first loaded when the SDK starts.
    /// </summary>
    public static class DailyRewardController
    {
        public static List<DailyRewardProduct> Products { get; private set; }

        public static bool ShouldClaim()
        {
            return Products != null && Products.Any(product => product.State == DailyRewardProduct.STATE.AVAILABLE);
        }

        public static bool ShouldRestore()
        {
            return Products != null && Products.Any(product => product.State == DailyRewardProduct.STATE.MISSED);
        }

        /// <summary>
        /// Asks the server again whether a reward waits to be claimed.
        /// </summary>
        public static IPromise<bool> NeedToClaim()
        {
            return DataLoader.Call("POST", "/daily-reward/list").Then(response =>
            {
                Read(response);
                return ShouldClaim();
            });
        }

        /// <summary>
        /// Resolves with the claimed product as the server now lists it.
        /// </summary>
        public static IPromise<DailyRewardProduct> Claim(DailyRewardProduct product)
        {
            var body = new JObject {{"day", product.Day}};
            return DataLoader.Call("POST", "/daily-reward/claim", body.ToString()).Then(response =>
                Read(response).First(claimed => claimed.Day == product.Day));
        }

        /// <summary>
        /// Resolves with the products claimed.
        /// </summary>
        public static IPromise<List<DailyRewardProduct>> ClaimAll()
        {
            return DataLoader.Call("POST", "/daily-reward/claim-all").Then(response => Pick(response, "claimed"));
        }

        public static IPromise<DailyRewardResetResponse> Reset()
        {
            return DataLoader.Call("POST", "/daily-reward/reset").Then(response => new DailyRewardResetResponse(Read(response)));
        }

        /// <summary>
        /// Pays with currency to make the missed days claimable; resolves with those products.
        /// </summary>
        public static IPromise<List<DailyRewardProduct>> Restore(CURRENCY currency)
        {
            var body = new JObject {{"currency", currency.ToString()}};
            return DataLoader.Call("POST", "/daily-reward/restore", body.ToString()).Then(response => Pick(response, "restored"));
        }

        internal static IPromise<List<DailyRewardProduct>> Load()
        {
            return DataLoader.Send("POST", "/daily-reward/list").Then(response => Read(response));
        }

        private static List<DailyRewardProduct> Read(APIResponse response)
        {
            return Products = response.Json["products"].Select(product => new DailyRewardProduct(
                (int)product["day"],
                (DailyRewardProduct.STATE)Enum.Parse(typeof(DailyRewardProduct.STATE), (string)product["state"]),
                new Product((string)product["product"]["name"], (string)product["product"]["icon"]))).ToList();
        }

        /// <summary>
        /// The products whose days the answer lists under field.
        /// </summary>
        private static List<DailyRewardProduct> Pick(APIResponse response, string field)
        {
            var days = response.Json[field].Values<int>().ToList();
            return Read(response).Where(product => days.Contains(product.Day)).ToList();
        }
    }
}
