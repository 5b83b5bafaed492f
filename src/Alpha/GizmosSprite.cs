/*
 * Builds a preview of a tk2d sprite. SetSprite takes the sprite definition, either by resource
 * path or from a given atlas. It copies the definition's positions, UVs and indices into a new
 * Mesh and keeps its material. DrawGizmos draws that mesh with that material at a transform's
 * world matrix, outside play mode.
 */
using UnityEngine;

namespace Alpha {
	public class GizmosSprite {
		Material _previewMaterial;
		Mesh _previewMesh;

		string _tk2dAtlasPath;
		string _tk2dSpriteName;
		
		public GizmosSprite () {
		}
		
		public void SetSprite(string tk2dAtlasPath, string tk2dSpriteName) {
			// Skips the rebuild when both the path and the sprite name match the remembered ones.
			if(tk2dAtlasPath == _tk2dAtlasPath && tk2dSpriteName == _tk2dSpriteName) {
				return;
			}
			
			try {
				tk2dSpriteCollectionData atlas = Resources.Load<tk2dSpriteCollectionData>(tk2dAtlasPath);
                tk2dSpriteDefinition def = atlas.GetSpriteDefinition(tk2dSpriteName);

				// destroy
				if(_previewMesh != null) {
					// The previous mesh is destroyed before it is replaced, so repeated calls do
					// not pile up unreferenced meshes.
					Mesh.DestroyImmediate(_previewMesh);
				}

				_previewMesh = new Mesh();
				_previewMesh.vertices 	= def.positions;
				_previewMesh.uv 		= def.uvs;
				_previewMesh.triangles 	= def.indices;
				_previewMaterial = def.material;
			} catch {
				// On any failure the material is cleared, so DrawGizmos draws nothing until a
				// later call succeeds.
				_previewMaterial 	= null;
				_tk2dAtlasPath 		= null;
				_tk2dSpriteName		= null;
			}
		}
		
		void OnDisable() {
			if(_previewMesh != null) {
				Mesh.DestroyImmediate(_previewMesh);
				_previewMesh = null;
			}
		}
		
		public void SetSprite(tk2dSpriteCollectionData atlas, string tk2dSpriteName) {
			if(atlas == null || (atlas.assetName == _tk2dAtlasPath && tk2dSpriteName == _tk2dSpriteName)) {
				return;
			}
			
			try {
                tk2dSpriteDefinition def = atlas.GetSpriteDefinition(tk2dSpriteName);

				// destroy
				if(_previewMesh != null) {
					Mesh.DestroyImmediate(_previewMesh);
				}

				_previewMesh = new Mesh();
				_previewMesh.vertices 	= def.positions;
				_previewMesh.uv 		= def.uvs;
				_previewMesh.triangles 	= def.indices;
				_previewMaterial = def.material;
			} catch {
				_previewMaterial 	= null;
				_tk2dAtlasPath 		= atlas.name;
				_tk2dSpriteName		= null;
			}
		}
		
		public void DrawGizmos(Transform transform, bool drawNow = false) {
			// Nothing is drawn in play mode or while no material is held. SetPass(0) binds the
			// material's first pass before DrawMeshNow issues the draw immediately.
			if(!Application.isPlaying && _previewMaterial) {
				_previewMaterial.SetPass(0);
				Graphics.DrawMeshNow(_previewMesh, transform.localToWorldMatrix);				
			}
		}
	}
}
