// Stand-in for Unity's platform services: SceneManager, Application, Screen, Cursor, Input, Debug
// and PlayerPrefs (kept in a JSON file: PLAYERPREFS_PATH, else PlayerPrefs.json beside the build output).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single, Additive }

	public struct Scene
	{
		string m_Name;
		internal Scene(string name) { m_Name = name; }
		public string name { get { return m_Name; } }
	}

	public static class SceneManager
	{
		public static event Action<Scene, LoadSceneMode> sceneLoaded;

		public static Scene GetActiveScene() { return new Scene(EngineHost.sceneName); }

		// The load takes effect at the end of the frame, as in Unity; no scene files exist, so the
		// new scene starts empty.
		public static void LoadScene(string sceneName) { EngineHost.pendingScene = sceneName; }

		internal static void FinishLoad()
		{
			string name = EngineHost.pendingScene;
			EngineHost.pendingScene = null;
			EngineHost.LoadScene(name);
			if (sceneLoaded != null)
				sceneLoaded(new Scene(name), LoadSceneMode.Single);
		}
	}
}

namespace UnityEngine
{
	public static class Application
	{
		public static readonly List<string> openedURLs = new List<string>();
		public static bool isQuitting { get; private set; }

		public static string dataPath { get { return AppContext.BaseDirectory.TrimEnd('/', '\\'); } }

		[Obsolete("Use SceneManager.GetActiveScene().name")]
		public static string loadedLevelName { get { return EngineHost.sceneName; } }

		public static event LogCallback logMessageReceived;

		// Nothing is opened here: the address is recorded and printed.
		public static void OpenURL(string url)
		{
			openedURLs.Add(url);
			Console.WriteLine("OpenURL: " + url);
		}

		public static void Quit()
		{
			isQuitting = true;
			PlayerPrefs.Save();
		}

		internal static void Reset()
		{
			openedURLs.Clear();
			isQuitting = false;
		}

		internal static void Log(string condition, string stackTrace, LogType type)
		{
			if (logMessageReceived != null)
				logMessageReceived(condition, stackTrace, type);
		}

		public delegate void LogCallback(string condition, string stackTrace, LogType type);
	}

	public enum LogType { Error, Assert, Warning, Log, Exception }

	public static class Debug
	{
		public static void Log(object message) { Application.Log(message == null ? "Null" : message.ToString(), "", LogType.Log); }
		public static void LogWarning(object message) { Application.Log(message == null ? "Null" : message.ToString(), "", LogType.Warning); }
		public static void LogError(object message)
		{
			Console.Error.WriteLine("Error: " + message);
			Application.Log(message == null ? "Null" : message.ToString(), "", LogType.Error);
		}
		public static void LogException(Exception exception)
		{
			EngineHost.exceptions.Add(exception);
			Console.Error.WriteLine(exception);
			Application.Log(exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "", LogType.Exception);
		}
	}

	public struct Resolution
	{
		public int width;
		public int height;
	}

	public static class Screen
	{
		public static int width { get; private set; }
		public static int height { get; private set; }
		public static bool fullScreen { get; set; }
		public static Resolution currentResolution { get { return new Resolution { width = 1920, height = 1080 }; } }

		static Screen() { Reset(); }

		internal static void Reset() { SetResolution(1920, 1080, true); }

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			Screen.width = width;
			Screen.height = height;
			fullScreen = fullscreen;
		}
	}

	public enum CursorLockMode { None, Locked, Confined }

	public static class Cursor
	{
		public static bool visible = true;
		public static CursorLockMode lockState = CursorLockMode.None;
	}

	// Unity's old input manager: the virtual buttons the host presses and the mouse position.
	public static class Input
	{
		static Dictionary<string, int> downFrame = new Dictionary<string, int>();

		public static Vector3 mousePosition;

		// A press made between frames is down in the next frame.
		internal static void Press(string button) { downFrame[button] = Time.frameCount + 1; }

		internal static void Reset()
		{
			downFrame.Clear();
			mousePosition = Vector3.zero;
		}

		public static bool GetButtonDown(string buttonName)
		{
			int frame;
			return downFrame.TryGetValue(buttonName, out frame) && frame == Time.frameCount;
		}
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, object> values;

		public static string FilePath
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("PLAYERPREFS_PATH");
				return string.IsNullOrEmpty(path) ? Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.json") : path;
			}
		}

		static Dictionary<string, object> Values
		{
			get
			{
				if (values == null)
					Reload();
				return values;
			}
		}

		internal static void Reload()
		{
			values = new Dictionary<string, object>();
			if (!subscribed)
			{
				subscribed = true;
				AppDomain.CurrentDomain.ProcessExit += (s, e) => Save();
			}
			if (!File.Exists(FilePath))
				return;
			using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(FilePath)))
				foreach (JsonProperty p in doc.RootElement.EnumerateObject())
				{
					JsonElement v = p.Value.GetProperty("value");
					string type = p.Value.GetProperty("type").GetString();
					values[p.Name] = type == "int" ? (object)v.GetInt32() : type == "float" ? (object)v.GetSingle() : v.GetString();
				}
		}

		static bool subscribed;

		public static void Save()
		{
			if (values == null)
				return;
			Dictionary<string, object> file = new Dictionary<string, object>();
			foreach (KeyValuePair<string, object> p in values)
				file[p.Key] = new Dictionary<string, object> { { "type", p.Value is int ? "int" : p.Value is float ? "float" : "string" }, { "value", p.Value } };
			File.WriteAllText(FilePath, JsonSerializer.Serialize(file, new JsonSerializerOptions { WriteIndented = true }));
		}

		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void DeleteKey(string key) { Values.Remove(key); }
		public static void DeleteAll() { Values.Clear(); }

		public static void SetInt(string key, int value) { Values[key] = value; }
		public static void SetFloat(string key, float value) { Values[key] = value; }
		public static void SetString(string key, string value) { Values[key] = value ?? ""; }

		public static int GetInt(string key) { object v; return Values.TryGetValue(key, out v) && v is int ? (int)v : 0; }
		public static float GetFloat(string key) { object v; return Values.TryGetValue(key, out v) && v is float ? (float)v : 0f; }
		public static string GetString(string key) { object v; return Values.TryGetValue(key, out v) && v is string ? (string)v : ""; }
	}
}
