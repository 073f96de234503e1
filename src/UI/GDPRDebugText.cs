/*
 * Exposes the sibling Text component's string as a property, reading and writing it through
 * GetComponent on every access; RequireComponent keeps that Text present.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    [RequireComponent(typeof(Text))]
    public class GDPRDebugText : MonoBehaviour
    {
        public string Text
        {
            get { return GetComponent<Text>().text; }
            set { GetComponent<Text>().text = value; }
        }
    }
}
