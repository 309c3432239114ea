using System;
using System.Collections.Generic;
using System.Linq;
using OpenTK;

namespace COMPUTERGRAPHICS3D1.Plate
{
    /// <summary>
    /// Ear clipping of a simple polygon loop lying in any plane, convex or concave.
    /// </summary>
    public static class CPlaneTriangulator
    {
        /// <summary>
        /// Indices into loop, three per triangle; n points give n - 2 triangles.
        /// </summary>
        public static List<int> Triangulate(List<Vector3> loop)
        {
            var triangles = new List<int>();
            int n = loop.Count;
            if (n < 3) return triangles;

            // Newell's normal; the loop is projected onto the plane of its two smaller components.
            Vector3 normal = Vector3.Zero;
            for (int i = 0; i < n; i++)
                normal += Vector3.Cross(loop[i], loop[(i + 1) % n]);
            Vector3 a = new Vector3(Math.Abs(normal.X), Math.Abs(normal.Y), Math.Abs(normal.Z));
            List<Vector2> p = loop.Select(v => a.X >= a.Y && a.X >= a.Z ? new Vector2(v.Y, v.Z)
                : a.Y >= a.Z ? new Vector2(v.Z, v.X) : new Vector2(v.X, v.Y)).ToList();
            float orientation = Math.Sign(a.X >= a.Y && a.X >= a.Z ? normal.X : a.Y >= a.Z ? normal.Y : normal.Z);

            // Twice the signed area of (u, v, w), positive when it turns the loop's way.
            float Turn(Vector2 u, Vector2 v, Vector2 w) =>
                orientation * ((v.X - u.X) * (w.Y - u.Y) - (v.Y - u.Y) * (w.X - u.X));

            var remaining = Enumerable.Range(0, n).ToList();
            while (remaining.Count > 3)
            {
                int count = remaining.Count, ear = 0;
                for (int i = 0; i < count; i++)
                {
                    int prev = remaining[(i + count - 1) % count], cur = remaining[i], next = remaining[(i + 1) % count];
                    if (Turn(p[prev], p[cur], p[next]) <= 0f) continue;
                    if (remaining.Any(k => k != prev && k != cur && k != next && Turn(p[prev], p[cur], p[k]) >= 0f
                        && Turn(p[cur], p[next], p[k]) >= 0f && Turn(p[next], p[prev], p[k]) >= 0f)) continue;
                    ear = i;
                    break;
                }
                triangles.AddRange(new[] { remaining[(ear + count - 1) % count], remaining[ear], remaining[(ear + 1) % count] });
                remaining.RemoveAt(ear);
            }
            triangles.AddRange(remaining);
            return triangles;
        }
    }
}
