// Stand-in for Farseer Physics (not served by any package registry): a rigid transform (position and rotation).

using System;
using Microsoft.Xna.Framework;

namespace FarseerPhysics.Common
{
    /// <summary>
    /// Position and rotation of a body: maps body coordinates to world coordinates.
    /// </summary>
    internal struct Transform
    {
        public Vector2 P;
        public float C;
        public float S;

        public Transform(Vector2 position, float angle)
        {
            P = position;
            C = (float)Math.Cos(angle);
            S = (float)Math.Sin(angle);
        }

        /// <summary>Rotates a body vector into the world.</summary>
        public Vector2 Rotate(Vector2 v)
        {
            return new Vector2(C * v.X - S * v.Y, S * v.X + C * v.Y);
        }

        /// <summary>Rotates a world vector into the body.</summary>
        public Vector2 InvRotate(Vector2 v)
        {
            return new Vector2(C * v.X + S * v.Y, -S * v.X + C * v.Y);
        }

        /// <summary>Body point to world point.</summary>
        public Vector2 Apply(Vector2 v)
        {
            return P + Rotate(v);
        }

        /// <summary>World point to body point.</summary>
        public Vector2 Invert(Vector2 v)
        {
            return InvRotate(v - P);
        }
    }

    /// <summary>
    /// Small vector helpers.
    /// </summary>
    internal static class MathUtils
    {
        public static float Cross(Vector2 a, Vector2 b)
        {
            return a.X * b.Y - a.Y * b.X;
        }

        /// <summary>Cross of a scalar (angular velocity) with a vector.</summary>
        public static Vector2 Cross(float w, Vector2 v)
        {
            return new Vector2(-w * v.Y, w * v.X);
        }
    }
}
