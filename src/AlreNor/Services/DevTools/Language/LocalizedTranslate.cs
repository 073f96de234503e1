using UnityEngine;

namespace AlreNor.Services.DevTools.Language
{
    public static class LocalizedTranslate
    {
        /// <summary>
        /// The language texts are shown in, English until Init.
        /// </summary>
        public static SystemLanguage Language { get; private set; } = SystemLanguage.English;

        /// <summary>
        /// Takes the device's language.
        /// </summary>
        public static void Init()
        {
            Language = Application.systemLanguage;
        }
    }
}
