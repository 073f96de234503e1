using System;
using UnityEngine;

namespace AlreNor.Hub
{
    /// <summary>
    /// A scene of the build, by name; reads as that name where a string is wanted.
    /// </summary>
    [Serializable]
    public class SceneField
    {
        [SerializeField]
        private string sceneName;

        public SceneField(string sceneName)
        {
            this.sceneName = sceneName;
        }

        public static implicit operator string(SceneField sceneField)
        {
            return sceneField == null ? null : sceneField.sceneName;
        }
    }
}
