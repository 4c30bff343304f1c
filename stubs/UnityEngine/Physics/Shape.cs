// Stand-in for the physics engine's shape tests behind UnityEngine.Physics: world-space boxes and capsules (a sphere is a capsule of zero length), ray and overlap tests.
using System;

namespace UnityEngine
{
    internal struct Shape
    {
        public bool box;
        public Vector3 c, h, a, b;   // box: center, half extents; capsule: segment a-b
        public Quaternion q;         // box rotation
        public float r;              // capsule radius
        public Bounds aabb;

        public static Shape Box(Vector3 c, Quaternion q, Vector3 h)
        {
            Vector3 x = q * new Vector3(h.x, 0f, 0f), y = q * new Vector3(0f, h.y, 0f), z = q * new Vector3(0f, 0f, h.z);
            var e = new Vector3(MathF.Abs(x.x) + MathF.Abs(y.x) + MathF.Abs(z.x), MathF.Abs(x.y) + MathF.Abs(y.y) + MathF.Abs(z.y), MathF.Abs(x.z) + MathF.Abs(y.z) + MathF.Abs(z.z));
            return new Shape { box = true, c = c, q = q, h = h, aabb = new Bounds(c, e * 2f) };
        }

        public static Shape Capsule(Vector3 a, Vector3 b, float r)
        {
            var bb = new Bounds((a + b) * 0.5f, Vector3.zero);
            bb.Encapsulate(a); bb.Encapsulate(b);
            bb.extents += Vector3.one * r;
            return new Shape { a = a, b = b, c = (a + b) * 0.5f, r = r, aabb = bb };
        }

        Vector3 Local(Vector3 p) => Quaternion.Inverse(q) * (p - c);

        // Distance from a point to the solid (0 inside); a capsule gives the distance to its segment.
        float Dist(Vector3 p)
        {
            if (!box) return SegDist(a, b, p);
            Vector3 l = Local(p);
            return new Vector3(MathF.Max(MathF.Abs(l.x) - h.x, 0f), MathF.Max(MathF.Abs(l.y) - h.y, 0f), MathF.Max(MathF.Abs(l.z) - h.z, 0f)).magnitude;
        }

        static Vector3 SegPoint(Vector3 a, Vector3 b, Vector3 p)
        {
            Vector3 ab = b - a;
            float len = ab.sqrMagnitude;
            return len < 1e-12f ? a : a + ab * Mathf.Clamp01(Vector3.Dot(p - a, ab) / len);
        }
        static float SegDist(Vector3 a, Vector3 b, Vector3 p) => (p - SegPoint(a, b, p)).magnitude;

        // Least of a convex distance along the segment a-b (ternary search).
        static float MinOnSeg(Vector3 a, Vector3 b, Func<Vector3, float> f)
        {
            float lo = 0f, hi = 1f;
            for (int i = 0; i < 60 && (b - a).sqrMagnitude > 1e-12f; i++)
            {
                float m1 = lo + (hi - lo) / 3f, m2 = hi - (hi - lo) / 3f;
                if (f(a + (b - a) * m1) < f(a + (b - a) * m2)) hi = m2; else lo = m1;
            }
            return f(a + (b - a) * ((lo + hi) * 0.5f));
        }

        public bool Overlaps(Shape o)
        {
            if (!aabb.Intersects(o.aabb)) return false;
            if (box && o.box) return BoxBox(this, o);
            if (box) return MinOnSeg(o.a, o.b, Dist) <= o.r;
            if (o.box) return MinOnSeg(a, b, o.Dist) <= r;
            Shape s = o;
            return MinOnSeg(a, b, s.Dist) <= r + o.r;
        }

        // Separating axis test of two oriented boxes.
        static bool BoxBox(Shape x, Shape y)
        {
            Vector3[] ax = { x.q * Vector3.right, x.q * Vector3.up, x.q * Vector3.forward };
            Vector3[] ay = { y.q * Vector3.right, y.q * Vector3.up, y.q * Vector3.forward };
            Vector3 d = y.c - x.c;
            bool Apart(Vector3 l)
            {
                if (l.sqrMagnitude < 1e-10f) return false;
                float rx = 0f, ry = 0f;
                for (int i = 0; i < 3; i++)
                {
                    rx += MathF.Abs(Vector3.Dot(ax[i], l)) * x.h[i];
                    ry += MathF.Abs(Vector3.Dot(ay[i], l)) * y.h[i];
                }
                return MathF.Abs(Vector3.Dot(d, l)) > rx + ry;
            }
            for (int i = 0; i < 3; i++)
            {
                if (Apart(ax[i]) || Apart(ay[i])) return false;
                for (int j = 0; j < 3; j++) if (Apart(Vector3.Cross(ax[i], ay[j]))) return false;
            }
            return true;
        }

        // Entry distance of a ray (unit direction) into the shape, with the surface normal; a ray starting inside misses.
        public bool Ray(Vector3 o, Vector3 d, out float t, out Vector3 n)
        {
            n = Vector3.zero;
            t = float.PositiveInfinity;
            if (Dist(o) <= (box ? 0f : r)) return false;
            if (box)
            {
                Vector3 lo = Local(o), ld = Quaternion.Inverse(q) * d;
                if (!new Bounds(Vector3.zero, h * 2f).IntersectRay(new UnityEngine.Ray(lo, ld), out t)) return false;
                Vector3 p = lo + ld * t;
                int k = 0;
                for (int i = 1; i < 3; i++) if (MathF.Abs(p[i]) - h[i] > MathF.Abs(p[k]) - h[k]) k = i;
                var ln = Vector3.zero;
                ln[k] = p[k] < 0f ? -1f : 1f;
                n = q * ln;
                return true;
            }
            t = MathF.Min(Sphere(o, d, a, r), Sphere(o, d, b, r));
            Vector3 ba = b - a, oa = o - a;
            float baba = Vector3.Dot(ba, ba), bard = Vector3.Dot(ba, d), baoa = Vector3.Dot(ba, oa);
            float k2 = baba - bard * bard;
            if (baba > 1e-12f && k2 > 1e-12f)
            {
                float k1 = baba * Vector3.Dot(d, oa) - baoa * bard, k0 = baba * oa.sqrMagnitude - baoa * baoa - r * r * baba;
                float disc = k1 * k1 - k2 * k0;
                if (disc >= 0f)
                {
                    float tc = (-k1 - MathF.Sqrt(disc)) / k2, y = baoa + tc * bard;
                    if (tc >= 0f && y > 0f && y < baba && tc < t) t = tc;
                }
            }
            if (float.IsPositiveInfinity(t)) return false;
            Vector3 hp = o + d * t;
            n = (hp - SegPoint(a, b, hp)).normalized;
            return true;
        }

        static float Sphere(Vector3 o, Vector3 d, Vector3 c, float r)
        {
            Vector3 oc = o - c;
            float b = Vector3.Dot(oc, d), disc = b * b - (oc.sqrMagnitude - r * r);
            if (disc < 0f) return float.PositiveInfinity;
            float t = -b - MathF.Sqrt(disc);
            return t >= 0f ? t : float.PositiveInfinity;
        }
    }
}
