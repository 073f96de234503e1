using UnityEngine;

namespace AlreNor.Tools.Extensions
{
    public static class TransformExtensions
    {
        /// <summary>
        /// Sets the named axes of the world position and keeps the others.
        /// </summary>
        public static void SetPosition(this Transform transform, float? x = null, float? y = null, float? z = null)
        {
            Vector3 position = transform.position;
            transform.position = new Vector3(x ?? position.x, y ?? position.y, z ?? position.z);
        }
    }
}
