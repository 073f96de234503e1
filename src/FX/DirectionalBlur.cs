using UnityEngine;

namespace FX {
    /// <summary>
    /// The camera's blur, whose strength follows Progress; the renderer that draws it is not
    /// part of this project.
    /// </summary>
    public class DirectionalBlur : MonoBehaviour {
        private float progress;

        /// <summary>
        /// 0 for no blur to 1 for the strongest; values outside are clamped.
        /// </summary>
        public float Progress {
            get => progress;
            set => progress = Mathf.Clamp01(value);
        }
    }
}
