using System.Collections.Generic;

namespace AlreNor.Services.MetaGame.DailyRewards.Model
{
    /// <summary>
    /// The streak after a reset: its rewards from the first day.
    /// </summary>
    public class DailyRewardResetResponse
    {
        public List<DailyRewardProduct> Products { get; private set; }

        public DailyRewardResetResponse(List<DailyRewardProduct> products)
        {
            Products = products;
        }
    }
}
