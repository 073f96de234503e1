/*
 * Marker on a player whose transform the Crown eases toward and snaps to.
 */
using UnityEngine;

namespace Gameplay.Player {
    public class CrownSlot : MonoBehaviour {
    }
}
