using System;
using System.IO;
using UnityEngine;
using Xunit;

// The engine's state is static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Does the engine's part for a test: a new scene, the log captured, objects built with their components.
/// </summary>
public abstract class HostTest
{
	protected readonly StringWriter log = new StringWriter();

	protected HostTest()
	{
		GameObject.scene.Clear();
		Input.axes.Clear();
		Time.time = 0;
		Application.loadedLevel = 0;
		Console.SetOut(log);
	}

	protected static GameObject Make(string name, params Type[] components)
	{
		GameObject go = new GameObject(name);
		foreach (Type type in components)
			go.AddComponent(type);
		return go;
	}

	protected static void AssertNear(Vector3 expected, Vector3 actual) => Assert.Equal(expected.ToString(), actual.ToString());
}
