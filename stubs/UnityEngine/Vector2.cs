// Stand-in for Unity's Vector2: a point or direction in 2D (screen and UI positions).
using System;

namespace UnityEngine
{
    /// <summary>
    /// Has only division and exact Equals, while Unity's Vector2 also has the other arithmetic
    /// operators, constants and an approximate ==.
    /// </summary>
    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 operator /(Vector2 a, float d) { return new Vector2(a.x / d, a.y / d); }

        public override bool Equals(object other)
        {
            return other is Vector2 v && x == v.x && y == v.y;
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(x, y);
        }

        public override string ToString()
        {
            return string.Format(System.Globalization.CultureInfo.InvariantCulture, "({0:F2}, {1:F2})", x, y);
        }
    }
}
