using UnityEngine;

namespace AlreNor.Tools
{
    public static class DeviceDetector
    {
        public enum DEVICE_TYPE
        {
            UNKNOWN,
            PHONE,
            TABLET
        }

        /// <summary>
        /// A screen whose diagonal is at least this many inches is a tablet.
        /// </summary>
        private const float TabletMinDiagonalInches = 7f;

        /// <summary>
        /// From the screen's diagonal in inches; UNKNOWN when the dpi is not known (0).
        /// </summary>
        public static DEVICE_TYPE GetDeviceType()
        {
            if (Screen.dpi <= 0f)
            {
                return DEVICE_TYPE.UNKNOWN;
            }
            float diagonalPixels = Mathf.Sqrt(Screen.width * Screen.width + Screen.height * Screen.height);
            return diagonalPixels / Screen.dpi >= TabletMinDiagonalInches ? DEVICE_TYPE.TABLET : DEVICE_TYPE.PHONE;
        }
    }
}
