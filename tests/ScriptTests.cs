using System.Linq;
using UnityEngine;
using Xunit;

public class MeshCombineTests : HostTest
{
	static Mesh MeshOf(int vertexCount, int[] strip = null, int[] triangles = null)
	{
		Mesh mesh = new Mesh();
		mesh.vertices = Enumerable.Range(0, vertexCount).Select(i => new Vector3(i, 1, 0)).ToArray();
		mesh.normals = Enumerable.Repeat(new Vector3(1, 1, 0), vertexCount).ToArray();
		mesh.tangents = Enumerable.Repeat(new Vector4(1, 1, 0, -1), vertexCount).ToArray();
		if (strip != null)
			mesh.SetTriangleStrip(strip, 0);
		else
			mesh.triangles = triangles;
		return mesh;
	}

	static MeshCombineUtility.MeshInstance Instance(Mesh mesh, Matrix4x4 transform) =>
		new MeshCombineUtility.MeshInstance { mesh = mesh, subMeshIndex = 0, transform = transform };

	[Fact]
	public void StripsJoinWithDegenerateTrianglesAndVerticesGoThroughEachMatrix()
	{
		var combined = MeshCombineUtility.Combine(new[] {
			Instance(MeshOf(3, strip: new[] { 0, 1, 2 }), Matrix4x4.TRS(new Vector3(1, 0, 0), Quaternion.identity, Vector3.one)),
			Instance(null, Matrix4x4.identity),
			Instance(MeshOf(4, strip: new[] { 0, 1, 2, 3 }), Matrix4x4.TRS(Vector3.zero, Quaternion.identity, new Vector3(1, 2, 1))),
		}, true);

		Assert.Equal(new[] { 0, 1, 2, 2, 3, 3, 3, 4, 5, 6 }, combined.GetTriangleStrip(0));
		Assert.Equal(7, combined.vertexCount);
		AssertNear(new Vector3(1, 1, 0), combined.vertices[0]);
		AssertNear(new Vector3(1, 2, 0), combined.vertices[4]);
		// normals and tangents go through the inverse transpose: a y scale of 2 halves their y
		AssertNear(new Vector3(1, 1, 0).normalized, combined.normals[0]);
		AssertNear(new Vector3(1, 0.5f, 0).normalized, combined.normals[4]);
		Vector4 tangent = combined.tangents[4];
		AssertNear(new Vector3(1, 0.5f, 0).normalized, new Vector3(tangent.x, tangent.y, tangent.z));
		Assert.Equal(-1, tangent.w);
	}

	[Fact]
	public void AMeshWithoutAStripSwitchesEveryInstanceToTriangles()
	{
		var combined = MeshCombineUtility.Combine(new[] {
			Instance(MeshOf(4, strip: new[] { 0, 1, 2, 3 }), Matrix4x4.identity),
			Instance(MeshOf(3, triangles: new[] { 0, 1, 2 }), Matrix4x4.identity),
		}, true);

		Assert.Empty(combined.GetTriangleStrip(0));
		Assert.Equal(new[] { 0, 1, 2, 2, 1, 3, 4, 5, 6 }, combined.GetTriangles(0));
	}
}

public class CombineChildrenTests : HostTest
{
	static readonly Material stone = new Material { name = "Stone" }, grass = new Material { name = "Grass" };

	GameObject Parent(params Material[] materials)
	{
		GameObject parent = Make("Combined", typeof(CombineChildren));
		parent.transform.localPosition = new Vector3(10, 0, 0);
		parent.transform.localScale = new Vector3(2, 2, 2);
		for (int i = 0; i < materials.Length; i++) {
			GameObject child = Make("Child" + i, typeof(MeshFilter), typeof(MeshRenderer));
			child.transform.parent = parent.transform;
			child.transform.localPosition = new Vector3(i + 1, 0, 0);
			((MeshFilter)child.GetComponent(typeof(MeshFilter))).sharedMesh = new Mesh { vertices = new[] { Vector3.zero, Vector3.one, new Vector3(1, 0, 0) }, triangles = new[] { 0, 1, 2 } };
			child.renderer.material = materials[i];
		}
		parent.SendMessage("Start");
		return parent;
	}

	[Fact]
	public void OneMaterialLandsOnTheObjectItselfInItsLocalSpace()
	{
		GameObject parent = Parent(stone, stone);

		Mesh mesh = ((MeshFilter)parent.GetComponent(typeof(MeshFilter))).mesh;
		Assert.Same(stone, parent.renderer.material);
		Assert.True(parent.renderer.enabled);
		Assert.Equal(new[] { 0, 1, 2, 3, 4, 5 }, mesh.GetTriangles(0));
		AssertNear(new Vector3(1, 0, 0), mesh.vertices[0]);
		AssertNear(new Vector3(2, 0, 0), mesh.vertices[3]);
		Assert.All(GameObject.scene.Where(g => g.name.StartsWith("Child")), child => Assert.False(child.renderer.enabled));
		Assert.DoesNotContain(GameObject.scene, g => g.name == "Combined mesh");
	}

	[Fact]
	public void AnEmptyMaterialSlotIsLeftOut()
	{
		GameObject parent = Parent(stone, null);

		Assert.Same(stone, parent.renderer.material);
		Assert.Equal(3, ((MeshFilter)parent.GetComponent(typeof(MeshFilter))).mesh.vertexCount);
	}

	[Fact]
	public void TwoMaterialsMakeOneCombinedMeshChildEach()
	{
		GameObject parent = Parent(stone, grass);

		var combined = GameObject.scene.Where(g => g.name == "Combined mesh").ToArray();
		Assert.Equal(2, combined.Length);
		Assert.All(combined, g => Assert.Same(parent.transform, g.transform.parent));
		Assert.Equal(new[] { stone, grass }, combined.Select(g => g.renderer.material).OrderBy(m => m == grass));
		Mesh grassMesh = ((MeshFilter)combined.Single(g => g.renderer.material == grass).GetComponent(typeof(MeshFilter))).mesh;
		AssertNear(new Vector3(2, 0, 0), grassMesh.vertices[0]);
	}
}

public class SimpleScriptTests : HostTest
{
	[Fact]
	public void MovingPlatformSwingsAroundWhereItStarted()
	{
		GameObject platform = Make("Platform", typeof(MovingPlatform));
		platform.transform.position = new Vector3(5, 0, 0);
		platform.SendMessage("Start");

		Time.time = 0.25f;
		platform.SendMessage("Update");
		platform.SendMessage("Update");
		AssertNear(new Vector3(4.9375f, 0, 0), platform.transform.position);
		Time.time = 1f;
		platform.SendMessage("Update");
		AssertNear(new Vector3(5.125f, 0, 0), platform.transform.position);
	}

	[Fact]
	public void ZoomCameraMovesAlongItsOwnAxisByTheWheel()
	{
		GameObject cam = Make("Main Camera", typeof(Camera), typeof(ZoomCamera));
		cam.transform.localRotation = new Quaternion(0, 0.70710678f, 0, 0.70710678f);
		Input.axes["Mouse ScrollWheel"] = 0.25f;
		cam.SendMessage("Start");

		Input.axes["Mouse ScrollWheel"] = 0.75f;
		cam.SendMessage("Update");
		AssertNear(new Vector3(0.5f, 0, 0), cam.transform.position);
		Input.axes["Mouse ScrollWheel"] = 0;
		cam.SendMessage("Update");
		AssertNear(new Vector3(0.5f, 0, 0), cam.transform.position);
	}

	[Fact]
	public void RadarCameraTakesTheTopRightCorner()
	{
		Screen.SetResolution(800, 400);
		GameObject radar = Make("Radar", typeof(Camera), typeof(RadarCamera));
		radar.SendMessage("Start");

		Assert.Equal(new Rect(0.875f, 0.75f, 0.125f, 0.25f), ((Camera)radar.GetComponent(typeof(Camera))).rect);
	}

	[Fact]
	public void SplashScreenScalesToTheScreenAndAsksForTheNextLevel()
	{
		Screen.SetResolution(800, 600);
		GameObject splash = Make("Splash", typeof(GUITexture), typeof(SplashScreen));
		((GUITexture)splash.GetComponent(typeof(GUITexture))).texture = new Texture { width = 400, height = 300 };
		splash.SendMessage("Start");
		AssertNear(new Vector3(0.5f, 1, 1), splash.transform.localScale);

		splash.SendMessage("Update");
		Assert.Equal(1, Application.loadedLevel);
	}

	[Fact]
	public void IntroMessageTurnsTheTextBlack()
	{
		GameObject intro = Make("Intro", typeof(GUIText), typeof(IntroMessage));
		intro.SendMessage("Start");

		Assert.Equal(Color.black, ((GUIText)intro.GetComponent(typeof(GUIText))).material.color);
	}
}
