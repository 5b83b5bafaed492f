using UnityEngine;

#if UNITY_EDITOR
using UnityEditor;
#endif

using System;
using System.IO;

namespace Alpha
{
    public static class RuntimeTools
    {
		private static Texture2D _shadeTexture2D = null;
		private static Texture2D _whiteTexture2D = null;
		private static Material _shadeMaterial = null;
		public static Texture2D ShadeTexture2D 
		{
			get
			{
				if (!_shadeTexture2D)
					_shadeTexture2D = ColorPlaneTexture2D (new Color (0, 0, 0, 0.6f), TextureFormat.Alpha8);
				return _shadeTexture2D;
			}
		}
        
		public static Material ShadeMaterial
		{
			get
			{
				if (!_shadeMaterial)
				{
					_shadeMaterial = new Material (Shader.Find ("Sprites/Default"));
					_shadeMaterial.mainTexture = ShadeTexture2D;
				}
				return _shadeMaterial;
			}
		}
        
		public static Texture2D WhiteTexture2D 
		{
			get
			{
				if (!_whiteTexture2D)
					_whiteTexture2D = ColorPlaneTexture2D (new Color (1, 1, 1, 1), TextureFormat.Alpha8);
				return _whiteTexture2D;
			}
		}

        public static Texture2D ColorPlaneTexture2D(Color c, TextureFormat tf)
        {
			Texture2D texture2d = new Texture2D (2, 2, tf, false);
            texture2d.SetPixel(0, 0, c);
			texture2d.SetPixel(0, 1, c);
			texture2d.SetPixel(1, 0, c);
			texture2d.SetPixel(1, 1, c);
			texture2d.Apply(false);
			return texture2d;
        }
        
        public static Mesh CreateFullScreenMesh()
        {
            var r = SceneController.Instance.tk2dCamera.ScreenExtents;

            return new Mesh
            {
                vertices = new Vector3[]
            {
                new Vector3(r.x,  r.y),
                new Vector3(r.x,  r.y + r.height),
                new Vector3(r.x + r.width,  r.y + r.height),
                new Vector3(r.x + r.width,  r.y),
            },
            
                colors = new Color[]
            {
                new Color(1, 1, 1, 1),
                new Color(1, 1, 1, 1),
                new Color(1, 1, 1, 1),
                new Color(1, 1, 1, 1),
            },

                uv = new Vector2[]
            {
                new Vector2(0, 0),
                new Vector2(0, 1),
                new Vector2(1, 1),
                new Vector2(1, 0),
            },

                triangles = new int[] {
                0, 1, 2,
                0, 2, 3,
            }
            };
        }
        
        public static Mesh CreateQuadMesh(float x, float y, float w, float h, Color c)
        {
            Mesh mesh = new Mesh();
            mesh.MarkDynamic();

            mesh.vertices = new Vector3[]{new Vector3(x,  y),
                                          new Vector3(x,  y + h),
                                          new Vector3(x + w,  y + h),
                                          new Vector3(x + w,  y)};
            mesh.colors = new Color[]{c, c, c, c};
            mesh.uv = new Vector2[]{new Vector2(0, 0), new Vector2(0, 1), new Vector2(1, 1), new Vector2(1, 0)};
            mesh.triangles = new int[]{0, 1, 2, 0, 2, 3};
            mesh.tangents = new Vector4[]{new Vector4(1f, 0f, 0f, -1f), new Vector4(1f, 0f, 0f, -1f),
                new Vector4(1f, 0f, 0f, -1f), new Vector4(1f, 0f, 0f, -1f)};
            mesh.normals = new Vector3[]{new Vector3(0f, 0f, -1f), new Vector3(0f, 0f, -1f),
                new Vector3(0f, 0f, -1f), new Vector3(0f, 0f, -1f)};
            mesh.RecalculateBounds();
            return mesh;
        }

		public static void UpdateQuadMesh(Mesh mesh, float x, float y, float w, float h)
		{
            mesh.vertices = new Vector3[]{new Vector3(x,  y),
                                          new Vector3(x,  y + h),
                                          new Vector3(x + w,  y + h),
                                          new Vector3(x + w,  y)};
            mesh.RecalculateBounds();
        }

		public static void UpdateQuadMesh(Mesh mesh, Vector2 contentSize, Vector2 anchorPoint)
		{
			float w = -contentSize.x * anchorPoint.x;
			float h = -contentSize.y * anchorPoint.y;

            mesh.vertices = new Vector3[]{new Vector3(w,  h),
                                          new Vector3(w,  h + contentSize.y),
                                          new Vector3(w + contentSize.x,  h + contentSize.y),
                                          new Vector3(w + contentSize.x,  h)};
            mesh.RecalculateBounds();
        }

        public static void UpdateQuadMesh(Mesh mesh, Color color)
        {
            mesh.colors = new Color[] {color, color, color, color };
        }

        public static tk2dSpriteCollectionData LoadSpriteCollectionData(string path, bool throwException = true)
        {
            tk2dSpriteCollectionData ret = Resources.Load<tk2dSpriteCollectionData>(path);
            if (ret == null)
            {
                Debug.LogError(string.Format("Atlas '{0}' is not found", path));
                if (throwException)
                    throw new FileNotFoundException(string.Format("Atlas '{0}' is not found", path));
            }
            return ret;
        }

        public static tk2dFontData LoadFontData(string path, bool throwException = true)
        {
            tk2dFontData ret = Resources.Load<tk2dFontData>(path);
            if (ret == null)
            {
                Debug.LogError(string.Format("Font '{0}' is not found", path));
                if (throwException)
                    throw new FileNotFoundException(string.Format("Font '{0}' is not found", path));
            }
            return ret;
        }

        public static tk2dSpriteAttachPoint CreateSpriteAttachPoints ( tk2dSprite sprite, float z, float dz = 0  )
        {
            if (z != 0)
            {
                tk2dSpriteDefinition.AttachPoint[] ap = sprite.GetCurrentSpriteDef().attachPoints;
                foreach ( tk2dSpriteDefinition.AttachPoint p in ap )
                {
                    p.position.z = z;
                    z += dz;
                }
            }
            return sprite.gameObject.AddComponent<tk2dSpriteAttachPoint>();
        }

        public static void UpdateSpriteAttachPoints(tk2dSprite sprite, float z, float dz = 0)
        {
            if (z != 0)
            {
                tk2dSpriteDefinition.AttachPoint[] ap = sprite.GetCurrentSpriteDef().attachPoints;
                foreach (tk2dSpriteDefinition.AttachPoint p in ap)
                {
                    p.position.z = z;
                    z += dz;
                }
            }
            sprite.ForceBuild();
        }

        // screen DPI, or 160 when it is unknown
        public static float GetDPI()
        {
            float dpi = Screen.dpi;
            return dpi > 0 ? dpi : 160;
        }

        // convert meter to points for layouting action
        public static float MetersToPoints(float m)
        {
            return m / 0.0254f * GetDPI() / SceneController.Instance.PixelsPerMeter;
        }

        #region Actions

        public static Action CreatePulseAction(int tag = 0, float scaleBy = 0f, float period = 0f)
        {
            if (scaleBy == 0)
                scaleBy = 0.05f;
            if (period == 0)
                period = 0.8f;

            Action scaling = new ActionSequence(
                new ActionEaseSinInOut(new ActionScaleBy(scaleBy, period, Axes.All)),
                new ActionEaseSinInOut(new ActionScaleBy(-scaleBy, period, Axes.All)));

            scaling = new ActionRepeatForever((ActionInterval)scaling);
            scaling.Tag = tag;
            return scaling;
        }

        #endregion

        public static void SetLayer(GameObject obj, int layer, bool recurse = true)
        {
            obj.layer = layer;
            if (!recurse)
                return;

            Transform t = obj.transform;
            for (int i = 0; i < t.childCount; ++i)
                SetLayer(t.GetChild(i).gameObject, layer, true);
        }
    }
}
