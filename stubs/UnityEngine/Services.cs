// Stand-in for the Unity engine (UnityEngine): Time, Screen, Input, Debug, Application, PlayerPrefs, Resources and Social.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; } = 0.02f;
		public static float fixedDeltaTime { get; internal set; } = 0.02f;
		public static int frameCount { get; internal set; }
	}

	public static class Screen
	{
		/// <summary>
		/// Stays 1080 by 1920 until SetResolution, unlike Unity, which reports the real screen
		/// size.
		/// </summary>
		public static int width { get; private set; } = 1080;
		public static int height { get; private set; } = 1920;
		public static float dpi { get; set; } = 480;
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
		public static void SetResolution(int width, int height, bool fullscreen) { Screen.width = width; Screen.height = height; }
	}

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public TouchPhase phase { get; set; }
	}

	public static class Input
	{
		static readonly List<Touch> frameTouches = new List<Touch>();
		static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

		public static int touchCount { get { return frameTouches.Count; } }
		public static Touch GetTouch(int index) { return frameTouches[index]; }
		public static Touch[] touches { get { return frameTouches.ToArray(); } }
		public static Vector3 mousePosition { get; private set; }
		/// <summary>
		/// The three mouse button queries always return false, unlike Unity, which reports the
		/// mouse state.
		/// </summary>
		public static bool GetMouseButton(int button) { return false; }
		public static bool GetMouseButtonDown(int button) { return false; }
		public static bool GetMouseButtonUp(int button) { return false; }
		public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }

		// Stand-in API: input seen during the next frame only.
		public static void SimulateTouch(TouchPhase phase, Vector2 position, Vector2 deltaPosition)
		{
			frameTouches.Add(new Touch { fingerId = frameTouches.Count, phase = phase, position = position, deltaPosition = deltaPosition });
		}
		public static void SimulateKeyDown(KeyCode key) { keysDown.Add(key); }
		internal static void EndFrame() { frameTouches.Clear(); keysDown.Clear(); }
	}

	public static class Debug
	{
		static string Text(object m) { return m == null ? "Null" : m.ToString(); }
		public static void Log(object message) { Player.Output("[log] " + Text(message)); }
		public static void LogWarning(object message) { Player.Output("[warning] " + Text(message)); }
		public static void LogError(object message) { Player.Output("[error] " + Text(message)); }
	}

	public static class Application
	{
		public static int loadedLevel { get; internal set; } = -1;
		public static string loadedLevelName { get; internal set; } = "";
		public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
		public static void LoadLevel(string name) { Player.QueueLoad(name); }
		public static void LoadLevel(int index) { Player.QueueLoad(Player.SceneName(index)); }
		public static void Quit() { Player.QueueQuit(); }
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, string> values = new Dictionary<string, string>();
		static string file;

		// Stand-in API: the file the prefs live in; read now if it exists.
		public static void Open(string path)
		{
			file = path;
			values = File.Exists(path) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path)) ?? new Dictionary<string, string>() : new Dictionary<string, string>();
		}
		public static void Save()
		{
			// Writes nothing unless Open gave a file, unlike Unity, which always saves prefs to
			// the platform's own storage.
			if (file != null) File.WriteAllText(file, JsonSerializer.Serialize(values, new JsonSerializerOptions { WriteIndented = true }));
		}
		public static bool HasKey(string key) { return values.ContainsKey(key); }
		public static void DeleteKey(string key) { values.Remove(key); }
		public static void DeleteAll() { values.Clear(); }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { string v; return values.TryGetValue(key, out v) ? v : defaultValue; }
		public static void SetString(string key, string value) { values[key] = value; }
	}

	public class TextAsset : Object
	{
		public TextAsset(string text) { this.text = text; }
		public string text { get; private set; }
	}

	public static class Resources
	{
		public static Object Load(string path) { return Load(path, typeof(TextAsset)); }
		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
		public static Object Load(string path, Type type)
		{
			// Only text assets load; any other asked type gives null, unlike Unity, which loads
			// assets of any type.
			if (!type.IsAssignableFrom(typeof(TextAsset))) return null;
			string full = Path.Combine(Player.ResourcesRoot, path);
			string dir = Path.GetDirectoryName(full), stem = Path.GetFileName(full);
			if (!Directory.Exists(dir)) return null;
			string found = Directory.GetFiles(dir).OrderBy(f => f, StringComparer.Ordinal)
				.FirstOrDefault(f => Path.GetFileName(f) == stem || Path.GetFileNameWithoutExtension(f) == stem);
			return found == null ? null : new TextAsset(File.ReadAllText(found)) { name = stem };
		}
	}

	public class LocalUser
	{
		public bool authenticated { get; private set; }
		public string userName { get; private set; } = "";
		public string id { get; private set; } = "";
		public void Authenticate(Action<bool> callback)
		{
			authenticated = true; userName = "Player"; id = "local-player";
			Player.Output("[social] signed in as " + userName);
			if (callback != null) callback(true);
		}
	}

	public static class Social
	{
		static readonly List<string> reported = new List<string>();
		public static LocalUser localUser { get; } = new LocalUser();
		public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			if (!reported.Contains(achievementID)) reported.Add(achievementID);
			Player.Output("[social] achievement " + achievementID + " " + progress.ToString(CultureInfo.InvariantCulture) + "%");
			if (callback != null) callback(true);
		}
		public static void ShowAchievementsUI()
		{
			Player.Output("[social] achievements: " + (reported.Count == 0 ? "(none)" : string.Join(", ", reported)));
		}
		public static void ShowLeaderboardUI() { Player.Output("[social] leaderboard"); }
	}
}
