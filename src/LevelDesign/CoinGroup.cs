/*
 * Groups coin spawn points under a tag that alternative groups may share, and LevelBuilder keeps
 * one group per tag. In the editor, the group renames its object to show the tag and its spawn
 * count.
 */
using UnityEngine;


namespace LevelDesign
{
    public class CoinGroup : MonoBehaviour
    {
        [SerializeField] private string groupTag;

        public string GroupTag
        {
            get => groupTag;
        }

        private void OnValidate()
        {
            if (string.IsNullOrEmpty(groupTag))
            {
                Debug.LogError("CoinGroup without a tag !");
                gameObject.name = "CoinGroup without a tag !";
                return;
            }

            UpdateName();
        }

        private void UpdateName()
        {
            int count = GetSpawnCount();
            // Example: tag "a" with three active CoinSpawn objects beneath it gives
            // "CoinGroup(a)[3]".
            gameObject.name =
                $"CoinGroup({groupTag})[{count}]";
        }

        private int GetSpawnCount()
        {
            return GetComponentsInChildren<CoinSpawn>().Length;
        }
    }
}
