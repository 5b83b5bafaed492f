/*
 * Splits a simple polygon, whose points arrive in order, into triangles by ear clipping, using
 * only x and y. The signed area sets the vertices in counterclockwise order. The loop then
 * repeatedly removes a convex vertex whose triangle contains no other remaining vertex, and
 * records that triangle's indices plus offset.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Alpha
{
	public static class Triangulator
	{
		public static int[] Triangulate(IList<Vector3> points, int offset = 0)
		{
			List<int> indices = new List<int>();

			int n = points.Count;
			if (n < 3)
				return indices.ToArray();
			
			int[] V = new int[n];
			// A positive area means counterclockwise; the square (0,0),(1,0),(1,1),(0,1) has area
			// 1. Otherwise the order is reversed, so Snip's convexity test holds.
			if (Area(points) > 0)
			{
				for (int v = 0; v < n; v++)
					V[v] = v;
			}
			else
			{
				for (int v = 0; v < n; v++)
					V[v] = (n - 1) - v;
			}
			
			int nv = n;
			int count = 2 * nv;
			int mid = nv - 1;
			while (nv > 2)
			{
				// If 2*nv attempts pass without clipping an ear, as with degenerate or
				// self-intersecting input, the triangles found so far are returned.
				if ((count--) <= 0)
					return indices.ToArray();

				int prev = mid;
				if (nv <= prev)
					prev = 0;
				mid = (prev + 1); if (nv <= mid) mid = 0;
                int next = (mid + 1); if (nv <= next) next = 0;

                if (Snip(points, prev, mid, next, nv, V))
                {
					int a = V[prev];
					int b = V[mid];
					int c = V[next];
					indices.Add(a + offset);
					indices.Add(b + offset);
					indices.Add(c + offset);
					// Removes mid from the active list by shifting the later entries down.
					for (int v = mid, v2 = mid + 1; v2 < nv; v++, v2++)
						V[v] = V[v2];
					nv--;

					count = 2 * nv;
				}
			}

			// Reverses the order of the triangles and the vertex order within each triangle, so
			// every triangle comes out clockwise.
			indices.Reverse();
			return indices.ToArray();
		}

		private static float Area(IList<Vector3> points)
		{			
			int n = points.Count;
			float A = 0f;
			for (int p = n - 1, q = 0; q < n; p = q++)
			{
				Vector2 pVal = points[p];
				Vector2 qVal = points[q];
				A += pVal.x * qVal.y - qVal.x * pVal.y;
			}
			return A * 0.5f;
		}

		private static bool Snip(IList<Vector3> points, int u, int v, int w, int n, int[] V)
		{
			int p;
			Vector2 A = points[V[u]];
			Vector2 B = points[V[v]];
			Vector2 C = points[V[w]];
			// A cross product below epsilon means a reflex or collinear corner, which cannot be an
			// ear.
			if (Mathf.Epsilon > (((B.x - A.x) * (C.y - A.y)) - ((B.y - A.y) * (C.x - A.x)))) 
				return false;

			for (p = 0; p < n; p++)
			{
				if ((p == u) || (p == v) || (p == w)) 
					continue;
				Vector2 P = points[V[p]];
				if (InsideTriangle(A, B, C, P))
					return false;
			}

			return true;
		}

		private static bool InsideTriangle(Vector2 A, Vector2 B, Vector2 C, Vector2 P)
		{
			float ax, ay, bx, by, cx, cy, apx, apy, bpx, bpy, cpx, cpy;
			float cCROSSap, bCROSScp, aCROSSbp;
			
			ax = C.x - B.x; ay = C.y - B.y;
			bx = A.x - C.x; by = A.y - C.y;
			cx = B.x - A.x; cy = B.y - A.y;
			apx = P.x - A.x; apy = P.y - A.y;
			bpx = P.x - B.x; bpy = P.y - B.y;
			cpx = P.x - C.x; cpy = P.y - C.y;
			
			aCROSSbp = ax * bpy - ay * bpx;
			cCROSSap = cx * apy - cy * apx;
			bCROSScp = bx * cpy - by * cpx;
			
			// Points on an edge count as inside, so a vertex lying on the candidate triangle
			// blocks the clip.
			return ((aCROSSbp >= 0.0f) && (bCROSScp >= 0.0f) && (cCROSSap >= 0.0f));
		}
	}
}
