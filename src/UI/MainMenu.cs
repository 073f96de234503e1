/*
 * Declares an empty MonoBehaviour with no fields or behavior of its own.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    public class MainMenu : MonoBehaviour
    {
    }
}
