/*
 * Marker for the point the game camera moves toward. When selected, it draws a translucent red
 * sphere.
 */
using UnityEngine;

namespace Gameplay {
    [SelectionBase]
    public class CameraAnchor : MonoBehaviour {
        private void OnDrawGizmosSelected() {
            Gizmos.color = new Color(1, 0, 0, 0.25f);
            Gizmos.DrawSphere(transform.position, 0.1f);
        }
    }
}
