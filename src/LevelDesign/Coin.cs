/*
 * Component type through which LevelBuilder loads and instantiates the coin prefab.
 */
using UnityEngine;


namespace LevelDesign
{
    public class Coin : MonoBehaviour
    {
    }
}
