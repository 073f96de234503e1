/*
 * Asset holding one lighting preset: light, shadow, sun, moon, fog, GUI colors and skybox. The
 * default colors are 0–255 channel values scaled into Unity's 0–1 range.
 */
using UnityEngine;

namespace FX {
	[CreateAssetMenu, System.Serializable]
	public class TimeOfDaySetting : ScriptableObject {
		public Vector3 LightRotation;
		public float LightIntensity;
		public float ShadowStrength;
		public Color LightColor;
		public bool SunActive;
		public bool MoonActive;
		public Color FogColor;
		public Vector3 SunPosition;
		public float SunIntensity;
		public Color GuiColor = new Color(233/255f, 155/255f, 38/255f);
		public Color ShadowColor = new Color(233/255f, 155/255f, 38/255f);
		public Material Skybox;
	}
}
