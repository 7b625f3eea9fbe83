// A plain stand-in of the Unity engine's services, not the engine: the values a host sets or reads, and output in place of the editor.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);
		public static void LogError(object message) => Console.WriteLine("Error: " + message);
		/// <summary>
		/// Writes the ray out, in place of the Scene view.
		/// </summary>
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) => Console.WriteLine("DrawRay " + start + " " + dir + " " + color);
	}

	public static class Time
	{
		/// <summary>
		/// Seconds since the start, which the host advances each frame.
		/// </summary>
		public static float time { get; set; }
	}

	public static class Input
	{
		/// <summary>
		/// The axes' values, which the host sets from its input.
		/// </summary>
		public static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float value) ? value : 0;
	}

	public static class Screen
	{
		public static int width { get; private set; }
		public static int height { get; private set; }
		public static void SetResolution(int width, int height) { Screen.width = width; Screen.height = height; }
	}

	public static class Application
	{
		/// <summary>
		/// The level being played. LoadLevel sets it, and the host builds that level.
		/// </summary>
		public static int loadedLevel { get; set; }
		public static void LoadLevel(int index) => loadedLevel = index;
	}

	public class AddComponentMenuAttribute : Attribute
	{
		public AddComponentMenuAttribute(string menuName) { }
	}
}
