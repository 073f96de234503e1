using AlreNor.Services.MetaGame.Shop;

namespace AlreNor.Services.MetaGame.DailyRewards.Model
{
    /// <summary>
    /// The reward of one day of the streak (Day counts from 1) and its state, as the server last said.
    /// </summary>
    public class DailyRewardProduct
    {
        public enum STATE
        {
            AVAILABLE,
            CLAIMED,
            UNAVAILABLE,
            MISSED
        }

        public int Day { get; private set; }

        public STATE State { get; private set; }

        public Product Product { get; private set; }

        public DailyRewardProduct(int day, STATE state, Product product)
        {
            Day = day;
            State = state;
            Product = product;
        }

        public void SetState(STATE state)
        {
            State = state;
        }
    }
}
