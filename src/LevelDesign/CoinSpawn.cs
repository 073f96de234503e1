/*
 * Marks a coin position, drawn in the Scene view as a yellow sphere of radius 1; LevelBuilder
 * places a coin under each one.
 */
using UnityEngine;


namespace LevelDesign
{
    public class CoinSpawn : MonoBehaviour
    {
        private void OnDrawGizmos()
        {
            Gizmos.color = Color.yellow;
            Gizmos.DrawSphere(transform.position, 1.0f);
        }
    }
}
