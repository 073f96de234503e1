// Stand-in for the device's share sheet (not a platform's code): records what would be shared.
using UnityEngine;

namespace Device
{
    public static class ShareSheet
    {
        /// <summary>
        /// Records `[Device] Share text (WxH image)` in the log, as the device would open its share
        /// sheet with the text and the image.
        /// </summary>
        public static void Share(string text, Texture2D image)
        {
            Debug.Write("[Device] Share " + text + " (" + image.width + "x" + image.height + " image)");
        }
    }
}
