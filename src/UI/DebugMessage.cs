/*
 * Exposes the text of the Text component on this object as a read-write property.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    [RequireComponent(typeof(Canvas))]
    [RequireComponent(typeof(Text))]
    public class DebugMessage : MonoBehaviour
    {
        public string CurrentText
        {
            get => GetComponent<Text>().text;
            set => GetComponent<Text>().text = value;
        }
    }
}
