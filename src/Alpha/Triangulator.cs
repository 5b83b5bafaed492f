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
			int v_0 = nv - 1;
			while (nv > 2)
			{
				if ((count--) <= 0)
					return indices.ToArray();

				int v1 = v_0;
				if (nv <= v1)
					v1 = 0;
				v_0 = (v1 + 1); if (nv <= v_0) v_0 = 0;
                int v_1 = (v_0 + 1); if (nv <= v_1) v_1 = 0;

                if (Snip(points, v1, v_0, v_1, nv, V))
                {
					int a = V[v1];
					int b = V[v_0];
					int c = V[v_1];
					indices.Add(a + offset);
					indices.Add(b + offset);
					indices.Add(c + offset);
					for (int v = v_0, v2 = v_0 + 1; v2 < nv; v++, v2++)
						V[v] = V[v2];
					nv--;

					count = 2 * nv;
				}
			}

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
			
			return ((aCROSSbp >= 0.0f) && (bCROSScp >= 0.0f) && (cCROSSap >= 0.0f));
		}
	}
}
