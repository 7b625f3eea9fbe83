using UnityEngine;
using System.Collections;

/// <summary>
/// Merges the child meshes into one mesh per shared material. This cuts draw calls, but the
/// children's renderers end up disabled.
/// </summary>
[AddComponentMenu("Mesh/Combine Children")]
public class CombineChildren : MonoBehaviour {
	/// This script combines child meshes from the script's game object, into one mesh, and attaches it.
	/// Submeshes are based on materials, so to maximize performance, use as few materials as possible.
	
	
	public bool generateTriangleStrips = true;
	
	void  Start (){
		
		// Get all the mesh filters
		Component[] filters = GetComponentsInChildren(typeof(MeshFilter));
		// worldToLocal times each child's localToWorld puts child vertices in this object's local
		// space, so the merged mesh draws where the children were.
		Matrix4x4 myTransform = transform.worldToLocalMatrix;
		// Keys are shared materials. Each value is an ArrayList of MeshInstance, and each list
		// becomes one combined mesh.
		System.Collections.Hashtable materialToMesh = new System.Collections.Hashtable();
		
		for (int i=0;i<filters.Length;i++) {
			MeshFilter filter = (MeshFilter)filters[i];
			Renderer curRenderer = filters[i].renderer;
			MeshCombineUtility.MeshInstance instance = new MeshCombineUtility.MeshInstance ();
			instance.mesh = filter.sharedMesh;
			if (curRenderer != null && curRenderer.enabled && instance.mesh != null) {
				instance.transform = myTransform * filter.transform.localToWorldMatrix;
				
				Material[] materials = curRenderer.sharedMaterials;
				for (int m=0;m<materials.Length;m++) {
					// An empty material slot can't be a table key, so its submesh is left out.
					if (materials[m] == null)
						continue;
					// Extra materials beyond the submesh count reuse the last submesh. Example: 3
					// materials, 2 submeshes give indexes 0, 1, 1.
					instance.subMeshIndex = System.Math.Min(m, instance.mesh.subMeshCount - 1);
					
					ArrayList objects = (ArrayList)materialToMesh[materials[m]];
					if (objects != null) {
						// MeshInstance is a struct, so each Add boxes a copy that keeps this
						// material's subMeshIndex.
						objects.Add(instance);
					}
					else {
						objects = new ArrayList ();
						objects.Add(instance);
						materialToMesh.Add (materials[m], objects);
					}
				}
				
				// Hides the source renderer so its geometry is not drawn twice.
				curRenderer.enabled = false;
			}
		}
		
		foreach(DictionaryEntry de in materialToMesh) {
	   		ArrayList elements = (ArrayList)de.Value;
			MeshCombineUtility.MeshInstance[] instances = (MeshCombineUtility.MeshInstance[])elements.ToArray(typeof(MeshCombineUtility.MeshInstance));
			
			// We have a maximum of one material, so just attach the mesh to our own game object
			if (materialToMesh.Count == 1) {
				// Make sure we have a mesh filter & renderer
				if (GetComponent(typeof(MeshFilter))==null)
					gameObject.AddComponent(typeof(MeshFilter));
				if (!GetComponent("MeshRenderer"))
					gameObject.AddComponent("MeshRenderer");
				
				MeshFilter filter = (MeshFilter)GetComponent(typeof(MeshFilter));
				filter.mesh = MeshCombineUtility.Combine(instances, generateTriangleStrips);
				// With a single material the merged mesh replaces this object's own mesh and
				// material.
				renderer.material = (Material)de.Key;
				renderer.enabled = true;
			}
			// We have multiple materials to take care of, build one mesh / gameobject for each material
			// and parent it to this object
			else {
				GameObject go = new GameObject ("Combined mesh");
				go.transform.parent = transform;
				// Identity local transform, because the vertices are already in this object's
				// local space.
				go.transform.localScale = Vector3.one;
				go.transform.localRotation = Quaternion.identity;
				go.transform.localPosition = Vector3.zero;
				go.AddComponent(typeof(MeshFilter));
				go.AddComponent("MeshRenderer");
				go.renderer.material = (Material)de.Key;
				MeshFilter filter = (MeshFilter)go.GetComponent(typeof(MeshFilter));
				filter.mesh = MeshCombineUtility.Combine(instances, generateTriangleStrips);
			}
		}
	}
}
