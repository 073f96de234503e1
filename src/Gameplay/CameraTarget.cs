/*
 * Marker for the point the game camera aims at. When selected, it draws a green sphere.
 */
using UnityEngine;

namespace Gameplay {
    [SelectionBase]
    public class CameraTarget : MonoBehaviour {
        private void OnDrawGizmosSelected() {
            Gizmos.color = new Color(0, 1, 0);
            Gizmos.DrawSphere(transform.position, 0.1f);
        }
    }
}
