// Stand-in for the Unity engine, not Unity's code: its static services, and the host-facing part
// (not Unity's API) with which a start or a test loads a root object and lets game time pass.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class EngineHost
	{
		public const float deltaTime = 1f / 60f;
		public static readonly List<GameObject> roots = new List<GameObject>();
		public static float time;
		public static int frame;

		public static void Load(GameObject root)
		{
			roots.Add(root);
			if (root.activeSelf)
				root.Wake();
		}

		public static void Frame()
		{
			frame++;
			time += deltaTime;
			foreach (GameObject root in roots.ToArray())
				if (root.activeSelf)
					root.Tick();
		}

		public static void Run(float seconds)
		{
			for (float passed = 0f; passed < seconds; passed += deltaTime)
				Frame();
		}
	}

	public static class Random
	{
		static System.Random s_random = new System.Random();

		public static int Range(int min, int max)
		{
			return s_random.Next(min, max);
		}
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Console.WriteLine(message);
		}
	}

	public enum SystemLanguage
	{
		English,
		Korean,
	}

	public static class Application
	{
		/// <summary>
		/// Host-facing: set by Quit, and the start ends on it.
		/// </summary>
		public static bool quitRequested;

		public static SystemLanguage systemLanguage
		{
			get { return (Environment.GetEnvironmentVariable("LANG") ?? "").StartsWith("ko") ? SystemLanguage.Korean : SystemLanguage.English; }
		}

		public static void Quit()
		{
			quitRequested = true;
		}
	}

	/// <summary>
	/// Keeps the settings in a small file of key=value lines: the file that PLAYERPREFS_FILE names,
	/// else one in the user's settings folder.
	/// </summary>
	public static class PlayerPrefs
	{
		static string Path
		{
			get { return System.IO.Path.GetFullPath(Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") ?? System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "picture-cards.prefs")); }
		}

		static Dictionary<string, int> Read()
		{
			if (!File.Exists(Path))
				return new Dictionary<string, int>();
			return File.ReadAllLines(Path).Select(line => line.Split('=')).ToDictionary(pair => pair[0], pair => int.Parse(pair[1]));
		}

		public static bool HasKey(string key)
		{
			return Read().ContainsKey(key);
		}

		public static int GetInt(string key)
		{
			int value;
			Read().TryGetValue(key, out value);
			return value;
		}

		public static void SetInt(string key, int value)
		{
			Dictionary<string, int> prefs = Read();
			prefs[key] = value;
			Directory.CreateDirectory(System.IO.Path.GetDirectoryName(Path));
			File.WriteAllLines(Path, prefs.Select(pair => pair.Key + "=" + pair.Value));
		}
	}
}
