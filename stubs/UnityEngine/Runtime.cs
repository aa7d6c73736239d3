// Stand-in for Unity's runtime services: Time, Debug, Application, PlayerPrefs (kept in a file),
// SystemInfo, Screen, Input, Resources (blank placeholders), assets, yield instructions and WWW.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.Json;

namespace UnityEngine
{
	public static class Time
	{
		public static float time { get; private set; }
		public static float unscaledTime { get; private set; }
		public static float deltaTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float timeScale = 1f;
		public static int frameCount { get; private set; }
		internal static void Advance(float step)
		{
			frameCount++;
			unscaledDeltaTime = step;
			deltaTime = step * timeScale;
			unscaledTime += step;
			time += deltaTime;
		}
		internal static void Reset() { time = unscaledTime = deltaTime = unscaledDeltaTime = 0; frameCount = 0; timeScale = 1f; }
	}

	public enum LogType { Error, Assert, Warning, Log, Exception }

	public static class Debug
	{
		/// <summary>Where log lines go; the start program and the tests choose.</summary>
		public static Action<LogType, string> Sink = (t, m) => { if (t == LogType.Error || t == LogType.Exception) Console.Error.WriteLine(m); };
		/// <summary>
		/// With the default Sink, Log and LogWarning messages are dropped and only errors and
		/// exceptions reach standard error, unlike Unity, which writes every level to its log.
		/// </summary>
		public static void Log(object message) { Sink(LogType.Log, message?.ToString()); }
		public static void Log(object message, Object context) { Log(message); }
		public static void LogWarning(object message) { Sink(LogType.Warning, message?.ToString()); }
		public static void LogError(object message) { Sink(LogType.Error, message?.ToString()); }
		public static void LogException(Exception e)
		{
			// Besides logging, every exception is also kept in Engine.Exceptions, which Unity's
			// Debug.LogException does not do.
			lock (Engine.Exceptions) Engine.Exceptions.Add(e);
			Sink(LogType.Exception, e.ToString());
		}
	}

	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public static class Application
	{
		public static string version = "1.0";
		public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		/// <summary>
		/// Always true here, where Unity gives false in edit mode.
		/// </summary>
		public static bool isPlaying { get { return true; } }
		public static void Quit() { Engine.QuitRequested = true; }
		/// <summary>
		/// Only logs the address, where Unity opens it in the system's browser.
		/// </summary>
		public static void OpenURL(string url) { Debug.Log("OpenURL " + url); }
	}

	/// <summary>Keeps its values in a JSON file under Folder, written on every change, so they
	/// outlive a restart.</summary>
	public static class PlayerPrefs
	{
		static string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "unity-standin");
		static Dictionary<string, JsonElement> values;
		public static string Folder { get { return folder; } set { folder = value; values = null; } }
		static string FilePath { get { return Path.Combine(folder, "playerprefs.json"); } }
		static Dictionary<string, JsonElement> Values
		{
			get
			{
				if (values == null)
					values = File.Exists(FilePath) ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FilePath)) : new Dictionary<string, JsonElement>();
				return values;
			}
		}
		static void Set(string key, object value)
		{
			Values[key] = JsonSerializer.SerializeToElement(value);
			// Every change is written to disk at once, unlike Unity, which writes its prefs on
			// Save or on quitting.
			Save();
		}
		public static void Save()
		{
			Directory.CreateDirectory(folder);
			File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
		}
		public static void SetString(string key, string value) { Set(key, value); }
		public static void SetInt(string key, int value) { Set(key, value); }
		public static string GetString(string key, string defaultValue = "")
		{
			return Values.TryGetValue(key, out JsonElement v) && v.ValueKind == JsonValueKind.String ? v.GetString() : defaultValue;
		}
		public static int GetInt(string key, int defaultValue = 0)
		{
			return Values.TryGetValue(key, out JsonElement v) && v.ValueKind == JsonValueKind.Number && v.TryGetInt32(out int i) ? i : defaultValue;
		}
	}

	public static class SystemInfo
	{
		/// <summary>Made once and kept beside PlayerPrefs, so it stays the same across starts.</summary>
		public static string deviceUniqueIdentifier
		{
			get
			{
				// The identifier is a random GUID kept in a file under PlayerPrefs.Folder, so a
				// new Folder gives a new one, while Unity derives it from the device.
				string path = Path.Combine(PlayerPrefs.Folder, "device-id");
				if (!File.Exists(path))
				{
					Directory.CreateDirectory(PlayerPrefs.Folder);
					File.WriteAllText(path, Guid.NewGuid().ToString("N"));
				}
				return File.ReadAllText(path).Trim();
			}
		}
	}

	public static class Screen
	{
		public static int width = 1280;
		public static int height = 720;
	}

	public enum KeyCode { None = 0, Backspace = 8, Return = 13, Escape = 27, Space = 32, Mouse0 = 323 }

	public static class Input
	{
		internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
		/// <summary>Presses a key for the next frame (the stand-in's keyboard).</summary>
		public static void PressKey(KeyCode key) { keysDown.Add(key); }
		public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
	}

	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
	public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
	public sealed class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
	public sealed class SpaceAttribute : Attribute { public SpaceAttribute() { } public SpaceAttribute(float height) { } }
	public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
	public sealed class TextAreaAttribute : Attribute { public TextAreaAttribute() { } public TextAreaAttribute(int min, int max) { } }
	public sealed class ContextMenu : Attribute { public ContextMenu(string name) { } }
	public sealed class RequireComponent : Attribute { public RequireComponent(Type type) { } }
	public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menu) { } }

	public class Texture : Object { public int width, height; }
	public class Texture2D : Texture
	{
		Color[] pixels = new Color[0];
		public Texture2D() { }
		public Texture2D(int width, int height) { this.width = width; this.height = height; pixels = new Color[width * height]; }
		public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
		{
			var block = new Color[blockWidth * blockHeight];
			for (int j = 0; j < blockHeight; j++)
				for (int i = 0; i < blockWidth; i++)
					block[j * blockWidth + i] = GetPixel(x + i, y + j);
			return block;
		}
		/// <summary>
		/// Coordinates outside the texture give Color.clear here, where Unity clamps or repeats
		/// them by the texture's wrap mode.
		/// </summary>
		public Color GetPixel(int x, int y) { return x < width && y < height && x >= 0 && y >= 0 ? pixels[y * width + x] : Color.clear; }
		public void SetPixel(int x, int y, Color color) { if (x < width && y < height && x >= 0 && y >= 0) pixels[y * width + x] = color; }
		public void Apply() { }
	}
	public class Sprite : Object
	{
		public Texture2D texture;
		public Rect rect;
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { texture = texture, rect = rect, name = texture?.name ?? "" }; }
	}
	public class AudioClip : Object { public float length; }
	public class Font : Object { }

	public static class Resources
	{
		internal static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
		/// <summary>Missing art and prefabs: a blank placeholder of the asked type, named by the
		/// last part of its path, the same object for the same path; or the prefab that the start
		/// program registered for the path.</summary>
		public static Object Load(string path, Type type)
		{
			// A path with no asset still gives an object here, unlike Unity, which returns null
			// for it.
			string key = type.FullName + ":" + path;
			if (cache.TryGetValue(key, out Object found) && found != null) return found;
			string name = path.Substring(path.LastIndexOf('/') + 1);
			bool isObject = type == typeof(GameObject) || type == typeof(Object);
			Object asset;
			if ((isObject || typeof(Component).IsAssignableFrom(type)) && Engine.TryBuildPrefab(path, out GameObject built))
				asset = isObject ? (Object)built : built.GetComponent(type);
			else if (isObject) asset = new GameObject(name, true) { placeholder = true };
			else if (typeof(Component).IsAssignableFrom(type)) asset = new GameObject(name, true) { placeholder = true }.GetComponent(type);
			else { asset = (Object)Activator.CreateInstance(type); asset.name = name; }
			cache[key] = asset;
			return asset;
		}
		public static Object Load(string path) { return Load(path, typeof(GameObject)); }
		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
		/// <summary>The assets of a sheet that the start program registered at the path, by name.</summary>
		public static T[] LoadAll<T>(string path) where T : Object { return Engine.Sheet(path).Select(name => Load<T>(path + "/" + name)).ToArray(); }
		/// <summary>
		/// Unloads nothing and hands back an operation that is already done.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { done = true }; }
	}

	public class UnityException : Exception { public UnityException(string message) : base(message) { } }

	public class AnimationCurve
	{
		/// <summary>
		/// The arguments are ignored and the curve has no keys, unlike Unity, which makes a
		/// straight line between the two points.
		/// </summary>
		public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd) { return new AnimationCurve(); }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public string sortingLayerName = "Default";
		public int sortingOrder;
	}
	public class MeshRenderer : Renderer { }
	public class SpriteRenderer : Renderer { public Sprite sprite; public Color color = Color.white; }
	public class Camera : Behaviour { public static Camera main; }

	/// <summary>Keeps the parameters that scripts set; no animation is played.</summary>
	public class Animator : Behaviour
	{
		readonly System.Collections.Generic.Dictionary<string, object> parameters = new System.Collections.Generic.Dictionary<string, object>();
		public void SetTrigger(string name) { parameters[name] = true; }
		public void SetBool(string name, bool value) { parameters[name] = value; }
		public void SetInteger(string name, int value) { parameters[name] = value; }
	}

	public static class RectTransformUtility
	{
		public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
		{
			// Ignores the camera and always reports a hit, where Unity returns false when the
			// point does not reach the rectangle's plane.
			localPoint = rect.InverseTransformPoint(screenPoint);
			return true;
		}
	}

	public class TextMesh : Component { public string text = ""; public Color color = Color.white; }

	/// <summary>Android's Java bridge on a machine that is not Android: objects answer, calls do nothing.</summary>
	public class AndroidJavaObject : IDisposable
	{
		public AndroidJavaObject(string className, params object[] args) { Debug.Log("AndroidJavaObject " + className + ": not on Android"); }
		public void Call(string methodName, params object[] args) { Debug.Log("AndroidJavaObject." + methodName + ": not on Android, nothing done"); }
		public T Call<T>(string methodName, params object[] args) { return default(T); }
		public T CallStatic<T>(string methodName, params object[] args) { return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(methodName) : default(T); }
		public T GetStatic<T>(string fieldName) { return CallStatic<T>(fieldName); }
		public void Dispose() { }
	}
	public class AndroidJavaClass : AndroidJavaObject { public AndroidJavaClass(string className) : base(className) { } }

	public class YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction { internal float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
	public sealed class WaitForSecondsRealtime : YieldInstruction { internal float seconds; public WaitForSecondsRealtime(float seconds) { this.seconds = seconds; } }
	public abstract class CustomYieldInstruction { public abstract bool keepWaiting { get; } }
	public sealed class WaitUntil : CustomYieldInstruction
	{
		readonly Func<bool> predicate;
		public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
		public override bool keepWaiting { get { return !predicate(); } }
	}
	public sealed class WaitWhile : CustomYieldInstruction
	{
		readonly Func<bool> predicate;
		public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
		public override bool keepWaiting { get { return predicate(); } }
	}

	public class AsyncOperation : YieldInstruction
	{
		internal volatile bool done;
		public bool isDone { get { return done; } }
		public float progress { get { return done ? 1f : 0.9f; } }
		public bool allowSceneActivation = true;
	}

	/// <summary>An HTTP GET on a worker thread; a coroutine yields on it until it is done.</summary>
	public class WWW : CustomYieldInstruction, IDisposable
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
		volatile bool done;
		public string url { get; }
		public string text { get; private set; } = "";
		public byte[] bytes { get; private set; } = new byte[0];
		public string error { get; private set; }
		public bool isDone { get { return done; } }
		public override bool keepWaiting { get { return !done; } }
		public WWW(string url)
		{
			this.url = url;
			System.Threading.Tasks.Task.Run(async () =>
			{
				try
				{
					using (HttpResponseMessage r = await client.GetAsync(url))
					{
						bytes = await r.Content.ReadAsByteArrayAsync();
						text = System.Text.Encoding.UTF8.GetString(bytes);
						if (!r.IsSuccessStatusCode) error = (int)r.StatusCode + " " + r.ReasonPhrase;
					}
				}
				catch (Exception e) { error = e.Message; }
				done = true;
			});
		}
		/// <summary>
		/// A blank texture each time, not the downloaded bytes decoded as an image as in Unity.
		/// </summary>
		public Texture2D texture { get { return new Texture2D(); } }
		public void Dispose() { }
	}

	public sealed class CanvasGroup : Behaviour
	{
		public float alpha = 1f;
		public bool interactable = true;
	}
	public sealed class Canvas : Behaviour
	{
		public int sortingOrder;
	}
	public sealed class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop, mute, playOnAwake = true;
		public bool isPlaying { get; private set; }
		/// <summary>
		/// Nothing is played, so isPlaying stays true until Stop or Pause, where Unity clears it
		/// when a clip that does not loop ends.
		/// </summary>
		public void Play() { isPlaying = clip != null; }
		public void Stop() { isPlaying = false; }
		public void Pause() { isPlaying = false; }
		public void PlayOneShot(AudioClip c) { }
	}
}
