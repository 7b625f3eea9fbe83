// Does the Unity player's part: builds the objects that the scripts sit on, sends them Start, Update,
// input and physics messages frame by frame, then prints what they did.
//   dotnet run --project example -- [ADDRESS] [PORT]
using System;
using System.Linq;
using System.Threading;
using UnityEngine;

const int Frames = 300;

Screen.SetResolution(800, 600);

// Level 0: the splash screen, with a blank texture as placeholder art, and the intro message
GameObject splash = Make("Splash", typeof(GUITexture), typeof(SplashScreen));
((GUITexture)splash.GetComponent(typeof(GUITexture))).texture = new Texture { name = "Blank", width = 512, height = 256 };
Make("Intro", typeof(GUIText), typeof(IntroMessage));
Send("Start");
while (Application.loadedLevel == 0)
	Send("Update");
Console.WriteLine("Splash scale: " + splash.transform.localScale);
GameObject.scene.Clear();

// Level 1
GameObject player = Make("Player", typeof(FootstepTriggerHandlers));
player.tag = "Player";
player.transform.position = new Vector3(0, 2, 0);
GameObject feet = Make("Feet", typeof(Collider), typeof(StickySurface));
feet.transform.parent = player.transform;
feet.transform.localPosition = new Vector3(0, -1, 0);
GameObject platform = Make("Platform", typeof(Collider), typeof(MovingPlatform));
GameObject mainCamera = Make("Main Camera", typeof(Camera), typeof(ZoomCamera));
mainCamera.transform.position = new Vector3(0, 3, -10);
GameObject radar = Make("Radar Camera", typeof(Camera), typeof(RadarCamera));
radar.transform.position = new Vector3(0, 50, 0);

GameObject scenery = Make("Scenery", typeof(CombineChildren));
Material stone = new Material { name = "Stone" }, grass = new Material { name = "Grass" };
Mesh quad = new Mesh { name = "Quad", vertices = new[] { Vector3.zero, new Vector3(0, 0, 1), new Vector3(1, 0, 0), new Vector3(1, 0, 1) } };
quad.SetTriangleStrip(new[] { 0, 1, 2, 3 }, 0);
for (int i = 0; i < 3; i++) {
	GameObject tile = Make("Tile " + i, typeof(MeshFilter), typeof(MeshRenderer));
	tile.transform.parent = scenery.transform;
	tile.transform.localPosition = new Vector3(i, 0, 0);
	((MeshFilter)tile.GetComponent(typeof(MeshFilter))).sharedMesh = quad;
	tile.renderer.material = i < 2 ? stone : grass;
}

GameObject network = Make("Network", typeof(NetTest));
NetTest netTest = (NetTest)network.GetComponent(typeof(NetTest));
netTest.playerModel = Make("Player Model").transform;
if (args.Length > 0)
	netTest.m_IPAddress = args[0];
if (args.Length > 1)
	netTest.m_port = int.Parse(args[1]);
Make("Plugin", typeof(PPNetworkPlugin));

Send("Start");
Collider platformCollider = (Collider)platform.GetComponent(typeof(Collider));
for (int frame = 1; frame <= Frames; frame++) {
	Time.time = frame / 60f;
	if (frame == 30)
		Input.axes["Mouse ScrollWheel"] = 0.1f;
	if (frame == 40)
		Input.axes["Mouse ScrollWheel"] = 0;
	if (frame == 60)
		feet.SendMessage("OnTriggerEnter", platformCollider);
	if (frame == 90)
		player.SendMessage("OnCollisionEnter", new Collision { contacts = new[] { new ContactPoint { point = new Vector3(0, 0.5f, 0), normal = new Vector3(0, 1, 0) } } });
	if (frame == 120)
		feet.SendMessage("OnTriggerExit", platformCollider);
	Send("Update");
	Thread.Sleep(16);
}
Send("OnApplicationQuit");
Send("OnDestroy");

Console.WriteLine("Player at " + player.transform.position + ", platform at " + platform.transform.position);
foreach (GameObject cam in new[] { mainCamera, radar })
	Console.WriteLine(cam.name + " at " + cam.transform.position + ", rect " + ((Camera)cam.GetComponent(typeof(Camera))).rect);
foreach (GameObject combined in GameObject.scene.Where(g => g.name == "Combined mesh")) {
	Mesh mesh = ((MeshFilter)combined.GetComponent(typeof(MeshFilter))).mesh;
	Console.WriteLine("Combined mesh of " + combined.renderer.material.name + ": " + mesh.vertexCount + " vertices, " + mesh.GetTriangles(0).Length / 3 + " triangles");
}
Console.WriteLine("Nearby players: " + string.Join(", ", GameObject.scene.Where(g => g.name.EndsWith("(Clone)")).Select(g => g.name + " at " + g.transform.position)));

static GameObject Make(string name, params Type[] components)
{
	GameObject go = new GameObject(name);
	foreach (Type type in components)
		go.AddComponent(type);
	return go;
}

// A message to every object of the scene, as the player sends it
static void Send(string message)
{
	foreach (GameObject go in GameObject.scene.ToArray())
		go.SendMessage(message);
}
