/*
 * Holds the product a reward row shows and its index; the container passes the product's day as
 * that index.
 */
using AlreNor.Services.MetaGame.DailyRewards.Model;
using UnityEngine;

namespace AlreNor.Services.MetaGame.DailyReward.Unity
{
    /// <summary>
    /// One row of the daily reward list, showing one product.
    /// </summary>
    public class DailyRewardComponent : MonoBehaviour
    {
        public DailyRewardProduct DailyRewardProduct { get; private set; }

        public int Index { get; private set; }

        /// <summary>
        /// Unity creates MonoBehaviours itself, so rows made by Instantiate get their values from
        /// Init, not from this constructor.
        /// </summary>
        public DailyRewardComponent(DailyRewardProduct dailyRewardProduct, int index)
        {
            DailyRewardProduct = dailyRewardProduct;
            Index = index;
        }

        public virtual void Init(DailyRewardProduct dailyRewardProduct, int index)
        {
            DailyRewardProduct = dailyRewardProduct;
            Index = index;
        }
    }
}
