// Stand-in for the Unity math types of UnityEngine: Rect.
using System;
using System.Globalization;

namespace UnityEngine
{
    [Serializable]
    public partial struct Rect
    {
        public float x, y, width, height;

        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }

        /// <summary>
        /// Unity's xMin is just x; here a negative width swaps xMin and xMax.
        /// </summary>
        public float xMin => MathF.Min(x, x + width);
        public float yMin => MathF.Min(y, y + height);
        public float xMax => MathF.Max(x, x + width);
        public float yMax => MathF.Max(y, y + height);

        public bool Contains(Vector2 p) => p.x >= xMin && p.x < xMax && p.y >= yMin && p.y < yMax;

        public override string ToString() =>
            string.Format(CultureInfo.InvariantCulture, "(x:{0:F2}, y:{1:F2}, width:{2:F2}, height:{3:F2})", x, y, width, height);
    }
}
