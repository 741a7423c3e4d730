// Stand-in for Unity's UI (namespace UnityEngine.UI): only the members that the scripts in src/ call. Nothing is drawn.
namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = new Color(1, 1, 1, 1);

        /// <summary>No fading is drawn: the alpha is set at once.</summary>
        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) => color.a = alpha;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Text : Graphic
    {
        public string text = string.Empty;
    }

    public class Button : MonoBehaviour
    {
    }

    public class Slider : MonoBehaviour
    {
        public float value;
    }

    public class Outline : MonoBehaviour
    {
    }
}
