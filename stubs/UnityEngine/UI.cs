// A stand-in for Unity's UI, not the engine: texts and buttons as the game reads them.
namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text = "";
    }

    public struct ColorBlock
    {
        public Color pressedColor;
        public float colorMultiplier;
    }

    public class Button : Component
    {
        public ColorBlock colors = new ColorBlock { pressedColor = new Color(200 / 255f, 200 / 255f, 200 / 255f), colorMultiplier = 1 };
    }

}

namespace UnityEngine
{
    // White until the host sets the colour that a press shows.
    public class CanvasRenderer : Component
    {
        Color color = Color.white;
        public Color GetColor() { return color; }
        public void SetColor(Color value) { color = value; }
    }
}
