using System.Collections.Generic;
using UnityEngine;

namespace AlreNor.Services.MetaGame.DailyReward.Unity
{
    /// <summary>
    /// Lists the streak's rewards, one copy of RowPrefab per product under this object, named and
    /// numbered by the product's day.
    /// </summary>
    public class DailyRewardsContainerComponent : MonoBehaviour
    {
        public DailyRewardComponent RowPrefab;

        private readonly List<DailyRewardComponent> _rows = new List<DailyRewardComponent>();

        public void Init()
        {
            foreach (var product in DailyRewardController.Products)
            {
                var row = Instantiate(RowPrefab, transform);
                row.gameObject.name = "Day " + product.Day;
                row.Init(product, product.Day);
                _rows.Add(row);
            }
        }

        public void RefreshDailyRewardProductsList()
        {
            foreach (var row in _rows)
            {
                Destroy(row.gameObject);
            }
            _rows.Clear();
            Init();
        }
    }
}
