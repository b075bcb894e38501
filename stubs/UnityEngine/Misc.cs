// Stand-in for the Unity engine (not Unity's code): Debug and logging, Application, PlayerPrefs (kept in a file),
// Resources (read from Engine.ResourcesPath; a missing prefab is a blank placeholder), JsonUtility, device
// stand-ins (Screen, Input, SystemInfo, Handheld, Caching, AssetBundle, Android bridges) that keep values and
// give neutral answers.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization.Metadata;

namespace UnityEngine
{
	public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

	public static class Debug
	{
		// The stack is taken only when someone listens to Application.logMessageReceived.
		static void Write(LogType type, object message, Func<string> stack)
		{
			string text = message == null ? "Null" : message.ToString();
			(type == LogType.Log ? Console.Out : Console.Error).WriteLine((type == LogType.Log ? "" : type + ": ") + text);
			Application.RaiseLog(text, stack, type);
		}
		static readonly Func<string> s_Stack = StackTraceUtility.ExtractStackTrace;
		public static void Log(object message) { Write(LogType.Log, message, s_Stack); }
		/// <summary>
		/// The context argument is dropped here; Unity uses it to point the editor at the object
		/// that logged.
		/// </summary>
		public static void Log(object message, Object context) { Log(message); }
		public static void LogWarning(object message) { Write(LogType.Warning, message, s_Stack); }
		public static void LogError(object message) { Write(LogType.Error, message, s_Stack); }
		public static void LogError(object message, Object context) { LogError(message); }
		// The engine logs what its calls into the game throw.
		internal static void LogException(Exception exception)
		{
			Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, () => exception.StackTrace ?? "");
		}
	}

	public static class StackTraceUtility
	{
		public static string ExtractStackTrace()
		{
			StringBuilder sb = new StringBuilder();
			foreach (StackFrame f in new StackTrace(1, true).GetFrames())
			{
				MethodBase m = f.GetMethod();
				if (m == null || m.DeclaringType == typeof(StackTraceUtility) || m.DeclaringType == typeof(Debug) || m.DeclaringType == typeof(Application)) continue;
				sb.Append(m.DeclaringType != null ? m.DeclaringType.FullName + ":" : "").Append(m.Name).Append("()");
				if (f.GetFileName() != null) sb.Append(" (at ").Append(f.GetFileName()).Append(':').Append(f.GetFileLineNumber()).Append(')');
				sb.Append('\n');
			}
			return sb.ToString();
		}
	}

	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, WebGLPlayer = 17 }

	public enum NetworkReachability { NotReachable = 0, ReachableViaLocalAreaNetwork = 2 }

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);
		public static event LogCallback logMessageReceived;
		internal static void RaiseLog(string condition, Func<string> stackTrace, LogType type)
		{
			if (logMessageReceived != null) logMessageReceived(condition, stackTrace(), type);
		}

		static string s_PersistentDataPath;
		// The host sets it to a folder; PlayerPrefs are kept there.
		public static string persistentDataPath
		{
			get { return s_PersistentDataPath ?? (s_PersistentDataPath = Path.Combine(Path.GetTempPath(), "UnityStandIn")); }
			// Unity's persistentDataPath is read-only; in this stub a host may set it, which also
			// makes PlayerPrefs reload from the new folder.
			set { s_PersistentDataPath = value; PlayerPrefs.Reload(); }
		}
		public static string dataPath { get { return AppContext.BaseDirectory; } }
		public static string streamingAssetsPath { get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); } }
		// The host may set the platform and version the game sees.
		public static RuntimePlatform platform { get; set; } = RuntimePlatform.WindowsPlayer;
		/// <summary>
		/// Fixed answers here, unlike Unity, which reports whether it runs in the editor and
		/// whether play mode is on.
		/// </summary>
		public static bool isEditor { get { return false; } }
		public static bool isPlaying { get { return true; } }
		public static string version { get; set; } = "1.0";
		public static int targetFrameRate { get; set; } = -1;
		/// <summary>
		/// Always reports a local network, whatever the real connection is, unlike Unity, which
		/// reports the device's actual reachability.
		/// </summary>
		public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }
		/// <summary>
		/// Only prints the URL to the console; Unity opens it in the system's default browser.
		/// </summary>
		public static void OpenURL(string url) { Console.WriteLine("OpenURL: " + url); }
		// Set once the game or the host quits; the host stops running frames then.
		public static bool QuitRequested { get; internal set; }
		public static void Quit() { Engine.Quit(); }
	}

	// Kept in a file "PlayerPrefs.json" under Application.persistentDataPath.
	public static class PlayerPrefs
	{
		static Dictionary<string, JsonElement> s_Values;
		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

		internal static void Reload() { s_Values = null; }
		static Dictionary<string, JsonElement> Values
		{
			get
			{
				if (s_Values != null) return s_Values;
				s_Values = new Dictionary<string, JsonElement>();
				if (File.Exists(FilePath))
					s_Values = JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FilePath)) ?? s_Values;
				return s_Values;
			}
		}
		static void Set(string key, object v)
		{
			// Each set writes the whole file at once, while Unity keeps changes in memory until
			// PlayerPrefs.Save or quitting.
			Values[key] = JsonSerializer.SerializeToElement(v);
			Save();
		}
		static void Save()
		{
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
		}
		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetString(string key, string value) { Set(key, value); }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue)
		{
			JsonElement e;
			return Values.TryGetValue(key, out e) && e.ValueKind == JsonValueKind.Number && e.TryGetInt32(out int v) ? v : defaultValue;
		}
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue)
		{
			JsonElement e;
			return Values.TryGetValue(key, out e) && e.ValueKind == JsonValueKind.String ? e.GetString() : defaultValue;
		}
		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void DeleteKey(string key) { if (Values.Remove(key)) Save(); }
		public static void DeleteAll() { Values.Clear(); Save(); }
	}

	public class TextAsset : Object
	{
		readonly byte[] m_Bytes;
		internal TextAsset(byte[] bytes) { m_Bytes = bytes; }
		public byte[] bytes { get { return m_Bytes; } }
		public string text
		{
			get
			{
				int skip = m_Bytes.Length >= 3 && m_Bytes[0] == 0xEF && m_Bytes[1] == 0xBB && m_Bytes[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(m_Bytes, skip, m_Bytes.Length - skip);
			}
		}
	}

	// Reads Engine.ResourcesPath. A TextAsset comes from a file found by the path with any extension;
	// anything else that is asked for is a blank placeholder named by the path (a prefab: a placeholder
	// GameObject that Engine.RegisterPrefab's builder for the path fills).
	public static class Resources
	{
		static readonly Dictionary<string, Object> s_Loaded = new Dictionary<string, Object>();

		static string FindFile(string path)
		{
			string full = Path.Combine(Engine.ResourcesPath, path.Replace('\\', '/'));
			string dir = Path.GetDirectoryName(full), name = Path.GetFileName(full);
			if (!Directory.Exists(dir)) return null;
			foreach (string f in Directory.GetFiles(dir, name + ".*"))
				if (Path.GetFileNameWithoutExtension(f) == name && !f.EndsWith(".meta")) return f;
			return File.Exists(full) ? full : null;
		}

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
		/// <summary>
		/// Unlike Unity, which returns null for an asset that is not found, this gives a blank
		/// placeholder for most types; only a missing TextAsset or an abstract type gives null.
		/// </summary>
		public static Object Load(string path, Type systemTypeInstance)
		{
			string key = systemTypeInstance.FullName + ":" + path;
			Object o;
			if (s_Loaded.TryGetValue(key, out o) && Object.Alive(o)) return o;
			string file = FindFile(path);
			string ext = file != null ? Path.GetExtension(file).ToLowerInvariant() : "";
			bool image = ext == ".png" || ext == ".jpg" || ext == ".jpeg";
			if (file != null && systemTypeInstance.IsAssignableFrom(typeof(TextAsset)) && (systemTypeInstance == typeof(TextAsset) || IsText(ext)))
				o = new TextAsset(File.ReadAllBytes(file));
			else if (file != null && image && systemTypeInstance.IsAssignableFrom(typeof(Texture2D)))
			{
				Texture2D t = new Texture2D(2, 2);
				t.LoadImage(File.ReadAllBytes(file));
				o = t;
			}
			else if (file != null && ext == ".anim" && systemTypeInstance.IsAssignableFrom(typeof(AnimationClip)))
				o = new AnimationClip();
			else
				o = Blank(systemTypeInstance, path);
			if (o == null) return null;
			o.name = Path.GetFileName(path);
			s_Loaded[key] = o;
			return o;
		}

		static bool IsText(string ext)
		{
			return ext == ".txt" || ext == ".bytes" || ext == ".json" || ext == ".xml" || ext == ".csv" || ext == ".html" || ext == ".htm" || ext == ".yaml";
		}

		// A TextAsset that is not there is null; any other asset is a blank one named by the path.
		internal static Object Blank(Type type, string path)
		{
			string name = Path.GetFileName(path);
			if (type == typeof(Object) || type == typeof(GameObject)) return Engine.PlaceholderPrefab(path, name);
			if (typeof(Component).IsAssignableFrom(type)) return Engine.PlaceholderPrefab(path, name).GetComponent(type);
			if (type == typeof(Texture) || type == typeof(Texture2D)) return new Texture2D(2, 2);
			if (type == typeof(Sprite)) return Sprite.Create(new Texture2D(2, 2) { name = name }, new Rect(0, 0, 2, 2), new Vector2(0.5f, 0.5f));
			if (type == typeof(Material)) return new Material(Shader.Find("Standard"));
			if (type == typeof(TextAsset) || type.IsAbstract) return null;
			return (Object)Activator.CreateInstance(type, true);
		}

		public static T[] LoadAll<T>(string path) where T : Object
		{
			List<T> l = new List<T>();
			foreach (Object o in LoadAll(path, typeof(T))) l.Add((T)o);
			return l.ToArray();
		}
		static Object[] LoadAll(string path, Type systemTypeInstance)
		{
			List<Object> l = new List<Object>();
			string dir = Path.Combine(Engine.ResourcesPath, path);
			if (Directory.Exists(dir))
			{
				foreach (string f in Directory.GetFiles(dir, "*", SearchOption.AllDirectories))
				{
					if (f.EndsWith(".meta")) continue;
					string rel = Path.GetRelativePath(Engine.ResourcesPath, f);
					rel = Path.Combine(Path.GetDirectoryName(rel), Path.GetFileNameWithoutExtension(rel)).Replace('\\', '/');
					Object o = Load(rel, systemTypeInstance);
					if (o != null) l.Add(o);
				}
			}
			else if (FindFile(path) != null)
			{
				Object o = Load(path, systemTypeInstance);
				if (o != null) l.Add(o);
			}
			return l.ToArray();
		}
		/// <summary>
		/// Unloads nothing and returns an operation at once.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
	}

	// Public fields and [SerializeField] fields, as JSON (properties are not written).
	public static class JsonUtility
	{
		static JsonSerializerOptions Options(bool pretty)
		{
			DefaultJsonTypeInfoResolver r = new DefaultJsonTypeInfoResolver();
			r.Modifiers.Add(ti =>
			{
				if (ti.Kind != JsonTypeInfoKind.Object) return;
				for (int i = ti.Properties.Count - 1; i >= 0; i--)
					if (!(ti.Properties[i].AttributeProvider is FieldInfo)) ti.Properties.RemoveAt(i);
				foreach (FieldInfo f in ti.Type.GetFields(BindingFlags.Instance | BindingFlags.NonPublic))
				{
					if (f.GetCustomAttribute<SerializeField>() == null) continue;
					JsonPropertyInfo p = ti.CreateJsonPropertyInfo(f.FieldType, f.Name);
					FieldInfo fi = f;
					p.Get = o => fi.GetValue(o);
					p.Set = (o, v) => fi.SetValue(o, v);
					ti.Properties.Add(p);
				}
			});
			return new JsonSerializerOptions { IncludeFields = true, WriteIndented = pretty, TypeInfoResolver = r };
		}
		static readonly JsonSerializerOptions s_Compact = Options(false), s_Pretty = Options(true);

		public static string ToJson(object obj) { return ToJson(obj, false); }
		public static string ToJson(object obj, bool prettyPrint)
		{
			if (obj == null) return "";
			return JsonSerializer.Serialize(obj, obj.GetType(), prettyPrint ? s_Pretty : s_Compact);
		}
		public static T FromJson<T>(string json)
		{
			if (string.IsNullOrEmpty(json)) return default(T);
			return JsonSerializer.Deserialize<T>(json, s_Compact);
		}
	}

	public static class GUIUtility
	{
		// Internal, as the code reaches it by reflection.
		internal static string systemCopyBuffer { get; set; } = "";
	}

	public static class SystemInfo
	{
		public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
		public static string deviceModel { get { return "PC"; } }
		/// <summary>
		/// One fixed id for every run, unlike Unity, which gives an id for the device it runs on.
		/// </summary>
		public static string deviceUniqueIdentifier { get { return "standin-device"; } }
	}

	public static class Screen
	{
		public static int width { get; private set; } = 1280;
		public static int height { get; private set; } = 720;
		public static void SetResolution(int width, int height, bool fullscreen) { Screen.width = width; Screen.height = height; }
	}

	public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

	public struct Touch
	{
		public Vector2 position { get; internal set; }
		public Vector2 deltaPosition { get; internal set; }
		public TouchPhase phase { get; internal set; }
	}

	public enum KeyCode { None = 0, Escape = 27, Space = 32, M = 109, T = 116, F12 = 293 }

	// No input device: nothing is pressed or touched.
	public static class Input
	{
		public static Vector3 mousePosition { get { return Vector3.zero; } }
		public static int touchCount { get { return 0; } }
		public static bool multiTouchEnabled { get; set; } = true;
		public static Touch GetTouch(int index) { throw new ArgumentException("Index out of bounds."); }
		public static bool GetKeyDown(KeyCode key) { return false; }
		public static bool GetKeyUp(KeyCode key) { return false; }
		public static bool GetMouseButton(int button) { return false; }
		public static bool GetMouseButtonDown(int button) { return false; }
	}

	public enum FullScreenMovieControlMode { CancelOnInput = 2 }
	public enum FullScreenMovieScalingMode { AspectFill = 2 }

	public static class Handheld
	{
		/// <summary>
		/// Does nothing and reports that the movie played.
		/// </summary>
		public static void Vibrate() { }
		public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode, FullScreenMovieScalingMode scalingMode) { return true; }
	}

	public static class Caching
	{
		public static bool ready { get { return true; } }
		public static bool compressionEnabled { get; set; } = true;
		public static bool CleanCache() { return true; }
	}

	// No bundles are built: a loaded bundle holds nothing.
	public class AssetBundle : Object
	{
		public static AssetBundle LoadFromFile(string path) { return File.Exists(path) ? new AssetBundle { name = Path.GetFileName(path) } : null; }
		public bool Contains(string name) { return false; }
		public string[] GetAllAssetNames() { return new string[0]; }
		public Object LoadAsset(string name) { return null; }
		public Object[] LoadAllAssets() { return new Object[0]; }
		public void Unload(bool unloadAllLoadedObjects) { m_Destroyed = true; }
	}

	// No Java VM: calls do nothing and answer default values (a Java string an empty one).
	public class AndroidJavaObject : IDisposable
	{
		public AndroidJavaObject(string className, params object[] args) { }
		static T Answer<T>() { return typeof(T) == typeof(string) ? (T)(object)"" : typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(typeof(T).Name) : default(T); }
		public void Call(string methodName, params object[] args) { }
		public T Call<T>(string methodName, params object[] args) { return Answer<T>(); }
		public void CallStatic(string methodName, params object[] args) { }
		public T CallStatic<T>(string methodName, params object[] args) { return Answer<T>(); }
		public T GetStatic<T>(string fieldName) { return Answer<T>(); }
		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}
