using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using FarseerPhysics.Common;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Factories;
using MotoEngine.Utils;

namespace MotoEngine.Components._2D.Physics
{
    /// <summary>
    /// A physics sprite on a dynamic body shaped like its texture: one convex fixture,
    /// the hull of the texture's opaque pixels.
    /// </summary>
    public class AutoVerticesPhysicsSprite : PhysicsSprite
    {
        #region Fields
        /// <summary>
        /// The most points a hull keeps (a polygon fixture's limit).
        /// </summary>
        private const int MaxHullPoints = 8;

        private float density;
        private float pixelsPerMeter;
        #endregion Fields

        #region Initialization
        /// <summary>
        /// Creates a body at position (sim units) shaped from the texture at pixelsPerMeter texture pixels a metre;
        /// the sprite is scaled so that its drawing matches the body.
        /// </summary>
        public AutoVerticesPhysicsSprite(Vector2 position, float rotation, float density, float pixelsPerMeter, string filename)
            : base(filename)
        {
            this.density = density;
            this.pixelsPerMeter = pixelsPerMeter;
            Position = position;
            Rotation = rotation;
            LinearScale = ConvertUnits.ToDisplayUnits(1f) / pixelsPerMeter;
        }

        /// <summary>
        /// Loads the texture and makes the body from its opaque pixels.
        /// </summary>
        protected override void Load()
        {
            base.Load();

            Color[] pixels = new Color[Width * Height];
            SpriteTexture.GetData(pixels);

            Vector2 centre = new Vector2(Width / 2f, Height / 2f);
            Vertices vertices = new Vertices();
            foreach (Vector2 point in OpaqueHull(pixels, Width, Height))
                vertices.Add((point - centre) / pixelsPerMeter);

            Body body = new Body(Parent.Engine.World);
            body.BodyType = BodyType.Dynamic;
            body.SetTransform(Position, Rotation);
            FixtureFactory.AttachPolygon(vertices, density, body);
            Body = body;
        }
        #endregion Initialization

        #region Hull
        /// <summary>
        /// The convex hull (counter-clockwise, pixel corners, at most MaxHullPoints points)
        /// of the pixels whose alpha is above 0.
        /// </summary>
        private static List<Vector2> OpaqueHull(Color[] pixels, int width, int height)
        {
            // The outer corners of each row's leftmost and rightmost opaque pixels.
            List<Vector2> points = new List<Vector2>();
            for (int y = 0; y < height; y++)
            {
                int left = -1;
                int right = -1;
                for (int x = 0; x < width; x++)
                {
                    if (pixels[y * width + x].A > 0)
                    {
                        if (left < 0)
                            left = x;
                        right = x;
                    }
                }
                if (left < 0)
                    continue;
                points.Add(new Vector2(left, y));
                points.Add(new Vector2(left, y + 1));
                points.Add(new Vector2(right + 1, y));
                points.Add(new Vector2(right + 1, y + 1));
            }

            // Monotone chain: lower hull then upper hull, collinear points dropped.
            points.Sort((a, b) => a.X != b.X ? a.X.CompareTo(b.X) : a.Y.CompareTo(b.Y));
            List<Vector2> hull = new List<Vector2>();
            for (int pass = 0; pass < 2; pass++)
            {
                int start = hull.Count;
                for (int i = 0; i < points.Count; i++)
                {
                    Vector2 p = points[pass == 0 ? i : points.Count - 1 - i];
                    while (hull.Count >= start + 2 && Cross(hull[hull.Count - 2], hull[hull.Count - 1], p) <= 0)
                        hull.RemoveAt(hull.Count - 1);
                    hull.Add(p);
                }
                hull.RemoveAt(hull.Count - 1);
            }

            // Simplify: drop the point whose removal loses the least area until few enough remain.
            while (hull.Count > MaxHullPoints)
            {
                int smallest = 0;
                float smallestArea = float.MaxValue;
                for (int i = 0; i < hull.Count; i++)
                {
                    float area = Cross(hull[(i + hull.Count - 1) % hull.Count], hull[i], hull[(i + 1) % hull.Count]);
                    if (area < smallestArea)
                    {
                        smallestArea = area;
                        smallest = i;
                    }
                }
                hull.RemoveAt(smallest);
            }
            return hull;
        }

        /// <summary>
        /// The z of (b - a) x (c - b): positive when a, b, c turn counter-clockwise.
        /// </summary>
        private static float Cross(Vector2 a, Vector2 b, Vector2 c)
        {
            return (b.X - a.X) * (c.Y - b.Y) - (b.Y - a.Y) * (c.X - b.X);
        }
        #endregion Hull
    }
}
