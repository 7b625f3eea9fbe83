// A plain stand-in of the Unity engine's meshes, renderers and other components, not the engine: only what the scripts and a host call.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Mesh : Object
	{
		public Vector3[] vertices = { };
		public Vector3[] normals = { };
		public Vector4[] tangents = { };
		public Vector2[] uv = { };
		public Vector2[] uv1 = { };
		// Each submesh's indices, and whether they are a strip; the stand-in makes no strips of its own.
		readonly List<(int[] indices, bool strip)> subMeshes = new List<(int[] indices, bool strip)>();

		public int vertexCount => vertices.Length;
		public int subMeshCount => subMeshes.Count;

		/// <summary>
		/// Makes one submesh of triangles.
		/// </summary>
		public int[] triangles {
			set { subMeshes.Clear(); subMeshes.Add((value, false)); }
		}

		public void SetTriangleStrip(int[] triangles, int submesh)
		{
			while (subMeshes.Count <= submesh)
				subMeshes.Add((new int[0], false));
			subMeshes[submesh] = (triangles, true);
		}

		public int[] GetTriangleStrip(int submesh) => subMeshes[submesh].strip ? subMeshes[submesh].indices : new int[0];

		/// <summary>
		/// The triangles, or those a strip makes, degenerate ones left out.
		/// </summary>
		public int[] GetTriangles(int submesh)
		{
			var (s, strip) = subMeshes[submesh];
			if (!strip)
				return s;
			var triangles = new List<int>();
			for (int i = 0; i + 2 < s.Length; i++) {
				if (s[i] == s[i + 1] || s[i + 1] == s[i + 2] || s[i] == s[i + 2])
					continue;
				// every second triangle of a strip is turned round to keep one winding
				triangles.AddRange(i % 2 == 0 ? new[] { s[i], s[i + 1], s[i + 2] } : new[] { s[i + 1], s[i], s[i + 2] });
			}
			return triangles.ToArray();
		}
	}

	public class MeshFilter : Component
	{
		public Mesh sharedMesh;
		public Mesh mesh { get => sharedMesh; set => sharedMesh = value; }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material[] sharedMaterials = { };
		public Material material {
			get => sharedMaterials.Length > 0 ? sharedMaterials[0] : null;
			set => sharedMaterials = new[] { value };
		}
	}

	public class MeshRenderer : Renderer { }

	public class Material : Object
	{
		public Color color = Color.white;
	}

	public class Collider : Component { }

	public class Collision
	{
		public ContactPoint[] contacts = { };
	}

	public struct ContactPoint
	{
		public Vector3 point, normal;
	}

	public class Camera : Behaviour
	{
		public Rect rect = new Rect(0, 0, 1, 1);
	}

	public class GUIElement : Behaviour { }

	public class GUIText : GUIElement
	{
		public Material material = new Material();
	}

	public class GUITexture : GUIElement
	{
		public Texture texture;
	}

	public class Texture : Object
	{
		public int width, height;
	}
}
