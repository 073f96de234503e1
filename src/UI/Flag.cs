/*
 * Puts a randomly chosen sprite from the assigned list on this object's Image when the object
 * wakes.
 */
using AlreNor.Tools.Extensions;
using UnityEngine;


namespace UI
{
    public class Flag : MonoBehaviour
    {
        [SerializeField] private System.Collections.Generic.List<Sprite> allFlags;

        private void Awake()
        {
            this.GetComponent<UnityEngine.UI.Image>().sprite = allFlags.RandomElement();
        }
    }
}
