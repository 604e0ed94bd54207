/*
 * Colour helpers: a colour with its alpha replaced.
 */
using UnityEngine;

namespace Pelnelin
{
    public static class DalColor
    {
        public static Color ChangeAlpha(this Color c, float alpha) {
            c.a = alpha;
            return c;
        }
    }
}
