/*
 * Gets the Tenjin instance and connects it on Init, then forwards each event to that instance.
 * IsReady stays false until Init has run and the instance reports that it is connected.
 */
using System.Collections.Generic;
using UnityEngine;

namespace AlreNor.Services.ExternalServices.Analytics
{
    /// <summary>
    /// Attribution through Tenjin. TenjinInstance is also used directly for purchase transactions.
    /// </summary>
    public class TenjinProvider : MonoBehaviour, IAnalyticsProvider
    {
        public Tenjin TenjinInstance { get; private set; }

        /// <summary>
        /// Checks for null first, since TenjinInstance stays null until Init runs.
        /// </summary>
        public bool IsReady => TenjinInstance != null && TenjinInstance.IsConnected;

        public void Init()
        {
            TenjinInstance = Tenjin.GetInstance();
            TenjinInstance.Connect();
        }

        public void SendEvent(string key, Dictionary<string, object> parameters)
        {
            TenjinInstance.SendEvent(key, parameters);
        }
    }
}
