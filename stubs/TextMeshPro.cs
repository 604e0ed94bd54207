// Stand-in for TextMeshPro (TMPro): the world-space text component, holding its text and colour for
// the engine stand-in's text renderer.
using UnityEngine;

namespace TMPro
{
    public class TextMeshPro : Behaviour
    {
        public string text = "";
        public Color color = Color.white;

        internal override string Describe() => enabled ? "text=\"" + text + "\"" + (color.a < 1 ? $" alpha={color.a:0.00}" : "") : null;
    }
}
