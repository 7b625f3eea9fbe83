using UnityEngine;

public partial class MeshCombineUtility {
	
	/// <summary>
	/// One submesh of one mesh plus the matrix taking it into the combined mesh's space.
	/// </summary>
	public struct MeshInstance {
		public Mesh mesh;
		public int subMeshIndex;
		public Matrix4x4 transform;
	}
	
	/// <summary>
	/// Builds one mesh with a single submesh from all instances. Null meshes are skipped, and an
	/// empty strip from any instance switches every instance to indexed triangles.
	/// </summary>
	public static Mesh Combine (MeshInstance[] combines, bool generateStrips) {
		// Figure out vertex count
		int vertexCount = 0;
		int triangleIndicesCount = 0;
		int triangleStripSize = 0;
		foreach (MeshInstance combine in combines)
		{
			if (!combine.mesh){
				// trying to fail as graceful as possible here...
				continue;
			}
				
			vertexCount += combine.mesh.vertexCount;
		
			if (generateStrips) {
				int stripTriangles = combine.mesh.GetTriangleStrip(combine.subMeshIndex).Length;
				if ( stripTriangles > 0 ) {
					// accomodate space for joining strips with degenerate triangles
					if ( triangleStripSize > 0 ) {
						// first degenerate triangle has opposite cull:
						if ( (triangleStripSize & 0x0001) == 1 ) {
							triangleStripSize += 3;
						}
						else {
							triangleStripSize += 2;
						}
					}
					triangleStripSize += stripTriangles; // now append this n triangle strip
				}
				else {
					// Strip sizes already summed stay in triangleStripSize, but the strip array
					// then goes unused.
					generateStrips = false; // quick out as failed to generate strips for what we thought was tstrip safe geometry
				}
			}
		}
		
		if ( !generateStrips ) {
			foreach (MeshInstance combine in combines)
			{
				if (!combine.mesh){
					// trying to fail as graceful as possible here...
					continue;
				}
				triangleIndicesCount += combine.mesh.GetTriangles(combine.subMeshIndex).Length;
			} // end foreach combine
		}
		
		// Create & copy data into arrays
		Vector3[] vertices = new Vector3[vertexCount];
		Vector3[] normals = new Vector3[vertexCount];
		Vector4[] tangents = new Vector4[vertexCount];
		Vector2[] uv = new Vector2[vertexCount];
		Vector2[] uv1 = new Vector2[vertexCount];
		int[] triangles = new int[triangleIndicesCount];
		int[] tristrip = new int[triangleStripSize];
		
		// VERTEX POSITIONS
		int offset = 0;
		// Every attribute pass restarts offset at 0 and walks the instances in the same order, so
		// vertex i lines up across all arrays.
		foreach (MeshInstance combine in combines)
		{
			if (combine.mesh){
				Copy (combine.mesh.vertexCount, combine.mesh.vertices, vertices, ref offset, combine.transform);
			}
		}
		
		// VERTEX NORMALS
		offset = 0;
		foreach (MeshInstance combine in combines)
		{
			if (combine.mesh){
				// The inverse transpose keeps normals perpendicular under non-uniform scale;
				// CopyNormal renormalizes them.
				Matrix4x4 invTransposeMat = combine.transform.inverse.transpose;
				CopyNormal (combine.mesh.vertexCount, combine.mesh.normals, normals, ref offset, invTransposeMat);
			}
		}
		
		// VERTEX TANGENTS
		offset = 0;
		foreach (MeshInstance combine in combines)
		{
			if (combine.mesh){
				Matrix4x4 invTransposeMat = combine.transform.inverse.transpose;
				CopyTangents (combine.mesh.vertexCount, combine.mesh.tangents, tangents, ref offset, invTransposeMat);
			}
		}
		
		// VERTEX TEXTURE 0
		offset = 0;
		foreach (MeshInstance combine in combines)
		{
			if (combine.mesh){
				Copy (combine.mesh.vertexCount, combine.mesh.uv, uv, ref offset);
			}
		}
		
		// VERTEX TEXTURE 1
		offset = 0;
		foreach (MeshInstance combine in combines)
		{
			if (combine.mesh){
				Copy (combine.mesh.vertexCount, combine.mesh.uv1, uv1, ref offset);
			}
		}
			
		// TRIANGLE INDICES
		
		//
		// Texel density consistency for a remotely complicated mesh is completely out the window
		// when using an indexed triangle mesh, as opposed to a strip, because
		// 'diamond' shared vertices will cause discontinuities when texture mapped
		// Instead: use a vertex triangle strip
		//
		offset = 0;
		int strips = 0;
		// Each instance's indices are shifted by the vertex count of earlier instances. Example:
		// after a 24-vertex mesh, index 0 becomes 24.
		int vo = 0;
		foreach (MeshInstance combine in combines)
		{
			if(combine.mesh)
			{
				if ( generateStrips ) {
					int[] ltristrip = combine.mesh.GetTriangleStrip(combine.subMeshIndex);
					if ( strips > 0 ) {
						// degenerate strip from previous submesh's at end
						// and this submeshes' start 
						if ( (strips & 0x0001) == 1 ) {
							// Repeating the previous last index and the new first index makes
							// zero-area triangles that link the strips.
							tristrip[strips + 0] = tristrip[strips - 1];
							tristrip[strips + 1] = ltristrip[0] + vo;
							tristrip[strips + 2] = ltristrip[0] + vo;
							strips += 3;
						}
						else {
							tristrip[strips + 0] = tristrip[strips - 1];
							tristrip[strips + 1] = ltristrip[0] + vo;
							strips += 2;
						}
					} // end join strip
					for (int q=0;q<ltristrip.Length;q++) {
						tristrip[q + strips] = ltristrip[q] + vo;
					}
					strips += ltristrip.Length;
				}
				else {
					int[] ltriangles = combine.mesh.GetTriangles(combine.subMeshIndex);
					for (int q=0;q<ltriangles.Length;q++) {
						triangles[q + offset] = ltriangles[q] + vo;
					}
					offset += ltriangles.Length;
				}	
				vo += combine.mesh.vertexCount;
			}
		} // end foreach

		// Create mesh...
		Mesh mesh = new Mesh ();
		mesh.name = "Combined Mesh";
		mesh.vertices = vertices;
		mesh.normals = normals;
		mesh.uv = uv;
		mesh.uv1 = uv1;
		mesh.tangents = tangents;
		if (generateStrips) {
			// All instances land in submesh 0.
			mesh.SetTriangleStrip(tristrip, 0);
		}
		else {
			mesh.triangles = triangles;
		}
		return mesh;
	} // end Combine()

	// Copy and transform vertices
	static void Copy (
		int vertexcount, Vector3[] src, Vector3[] dst, ref int offset, Matrix4x4 transform) {
		// Copies src.Length items but advances by vertexcount. A shorter source, such as an empty
		// uv1, leaves zeros in the remaining slots.
		for (int i=0;i<src.Length;i++) {
			// MultiplyPoint applies translation; the normal copy uses MultiplyVector, which does
			// not.
			dst[i + offset] = transform.MultiplyPoint (src[i]);
		}
		offset += vertexcount;
	} // end Copy()
	
	// Copy and transform directions
	static void CopyNormal ( 
		int vertexcount, Vector3[] src, Vector3[] dst, ref int offset, Matrix4x4 transform) {
		for (int i=0;i<src.Length;i++) {
			dst[i + offset] = transform.MultiplyVector (src[i]).normalized;
		}
		offset += vertexcount;
	} // end CopyNormal()

	// Copy and transform tangents, keeping the handedness in w
	static void CopyTangents (
		int vertexcount, Vector4[] src, Vector4[] dst, ref int offset, Matrix4x4 transform) {
		for (int i=0;i<src.Length;i++) {
			Vector4 p4 = src[i];
			Vector3 p = transform.MultiplyVector (new Vector3(p4.x, p4.y, p4.z)).normalized;
			dst[i + offset] = new Vector4(p.x, p.y, p.z, p4.w);
		}
		offset += vertexcount;
	} // end CopyTangents()

	// Copy UVs (planar map)
	static void Copy (int vertexcount, Vector2[] src, Vector2[] dst, ref int offset) {
		for (int i=0;i<src.Length;i++) {
			dst[i + offset] = src [i];
		}
		offset += vertexcount;
	} // end Copy()

} // end MeshCombineUtility
