// Stand-in for the engine's UI package (UnityEngine.UI) and TextMeshPro (TMPro): the components
// the game sets, holding their values; nothing is drawn.
using System.Globalization;
using UnityEngine;

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text;
        public Color color = Color.white;
    }
    public class Image : Behaviour { }
    public class Button : Behaviour { }
}

namespace TMPro
{
    public class TMP_Text : Behaviour
    {
        public string text;
        public void SetText(string format, float arg0) => text = format.Replace("{0}", arg0.ToString(CultureInfo.InvariantCulture));
    }
}
