// Stand-in for the Unity engine's UI graphics, Graphic, Text, Image and RawImage (not Unity's code): they hold
// what they show (text, colour, sprite, fill) for the scripts and the host's screen reading; nothing is drawn.
namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : MonoBehaviour
    {
        [SerializeField] private Color m_Color = Color.white;

        public virtual Color color { get => m_Color; set => m_Color = value; }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Text : MaskableGraphic
    {
        [SerializeField] private string m_Text = "";

        public virtual string text { get => m_Text; set => m_Text = value ?? ""; }
    }

    public class Image : MaskableGraphic
    {
        public enum FillMethod
        {
            Horizontal = 0,
            Radial360 = 4,
        }

        [SerializeField] private Sprite m_Sprite;
        [SerializeField] private FillMethod m_FillMethod = FillMethod.Radial360;
        [SerializeField] private float m_FillAmount = 1f;

        public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
        public FillMethod fillMethod { get => m_FillMethod; set => m_FillMethod = value; }

        /// <summary>How much of a Filled image shows, kept in 0..1.</summary>
        public float fillAmount { get => m_FillAmount; set => m_FillAmount = Mathf.Clamp01(value); }
    }

    public class RawImage : MaskableGraphic
    {
        [SerializeField] private Texture m_Texture;

        public Texture texture { get => m_Texture; set => m_Texture = value; }
    }
}
