// Stand-in for Unity's UnityEngine.Rect: a 2D rectangle (position and size).
using System;
using System.Globalization;

namespace UnityEngine
{
    [Serializable]
    public struct Rect
    {
        public float x, y, width, height;

        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }

        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "(x:{0:F2}, y:{1:F2}, width:{2:F2}, height:{3:F2})", x, y, width, height);
    }
}
