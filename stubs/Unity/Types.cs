// Stand-in for the Unity engine (UnityEngine): time, input, maths, colours, settings, downloads, media and the small components the scripts call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Text;

[assembly: InternalsVisibleTo("Player")]
[assembly: InternalsVisibleTo("HAM.Tests")]

namespace UnityEngine.UI { }
namespace UnityEngine.SocialPlatforms { }

namespace UnityEngine
{
	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public Vector3(float x, float y) : this(x, y, 0) { }
		public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
		public static Vector3 one { get { return new Vector3(1, 1, 1); } }
		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static Vector3 Lerp(Vector3 a, Vector3 b, float t) { return new Vector3(Mathf.Lerp(a.x, b.x, t), Mathf.Lerp(a.y, b.y, t), Mathf.Lerp(a.z, b.z, t)); }
		public override string ToString() { return string.Format("({0:F1}, {1:F1}, {2:F1})", x, y, z); }
	}

	public struct Quaternion
	{
		/// <summary>
		/// Only the Euler angles given to Euler are kept, whereas Unity's Quaternion holds x, y, z
		/// and w components and works out eulerAngles from them.
		/// </summary>
		public Vector3 eulerAngles;
		public static Quaternion identity { get { return new Quaternion(); } }
		public static Quaternion Euler(Vector3 euler) { return new Quaternion { eulerAngles = euler }; }
	}

	public struct Color
	{
		public float r, g, b, a;
		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public Color(float r, float g, float b) : this(r, g, b, 1) { }
		public static Color white { get { return new Color(1, 1, 1, 1); } }
		public override string ToString() { return string.Format("RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a); }
	}

	public struct Bounds
	{
		public Vector3 size;
	}

	public static class Mathf
	{
		public static float Floor(float f) { return (float)Math.Floor(f); }
		public static int CeilToInt(float f) { return (int)Math.Ceiling(f); }
		public static float Lerp(float a, float b, float t) { t = t < 0 ? 0 : t > 1 ? 1 : t; return a + (b - a) * t; }
	}

	/// <summary>Seeded from the HAM_SEED setting when it is set, so runs can be repeated.</summary>
	public static class Random
	{
		static System.Random rng = new System.Random();
		internal static void Seed()
		{
			int seed;
			rng = int.TryParse(Environment.GetEnvironmentVariable("HAM_SEED"), out seed) ? new System.Random(seed) : new System.Random();
		}
		public static int Range(int min, int max) { return max <= min ? min : rng.Next(min, max); }
		/// <summary>
		/// The result can equal min but never max, while Unity's float Range can also return max
		/// itself.
		/// </summary>
		public static float Range(float min, float max) { return min + (float)rng.NextDouble() * (max - min); }
	}

	/// <summary>Simulated time: every frame lasts deltaTime.</summary>
	public static class Time
	{
		/// <summary>
		/// Unity reports how long the last frame really took; here every frame counts as exactly
		/// one thirtieth of a second, however much time passes.
		/// </summary>
		public static float deltaTime { get { return 1f / 30f; } }
		public static float time { get; internal set; }
		public static int frameCount { get; internal set; }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.Error.WriteLine(message); }
		public static void LogError(object message) { Console.Error.WriteLine("ERROR: " + message); }
	}

	public enum KeyCode { Escape }

	public static class Input
	{
		internal static bool escape;
		public static bool GetKey(KeyCode key) { return key == KeyCode.Escape && escape; }
	}

	public static class Handheld
	{
		/// <summary>
		/// Prints a marker to standard output instead of vibrating a device.
		/// </summary>
		public static void Vibrate() { Console.WriteLine("[vibrate]"); }
	}

	public static class Application
	{
		public static string streamingAssetsPath { get; internal set; }
		public static string persistentDataPath { get; internal set; }
		public static bool runInBackground { get; set; }
		/// <summary>At the end of the frame every object not kept by DontDestroyOnLoad goes, and the host builds the scene.</summary>
		public static void LoadLevel(string name) { Engine.pendingLevel = name; }
		public static void Quit() { Engine.QuitRequested = true; }
	}

	/// <summary>Kept in the file PlayerPrefs.txt under persistentDataPath, read at start.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, int> ints = new Dictionary<string, int>();
		static string FilePath { get { return Path.Combine(Application.persistentDataPath ?? ".", "PlayerPrefs.txt"); } }

		internal static void Load()
		{
			ints = new Dictionary<string, int>();
			if (!File.Exists(FilePath)) return;
			foreach (string line in File.ReadAllLines(FilePath))
			{
				int eq = line.LastIndexOf('='), value;
				if (eq > 0 && int.TryParse(line.Substring(eq + 1), out value)) ints[line.Substring(0, eq)] = value;
			}
		}

		public static int GetInt(string key) { int value; return ints.TryGetValue(key, out value) ? value : 0; }
		public static void SetInt(string key, int value) { ints[key] = value; }
		public static void Save() { File.WriteAllLines(FilePath, ints.Select(p => p.Key + "=" + p.Value)); }
	}

	/// <summary>
	/// Reads a file path or file:// URL, or fetches an http(s) URL with GET, its scheme, host and port
	/// replaced by the HAM_SERVER setting (the code's own hosts are never called). The request is done
	/// when the constructor returns.
	/// </summary>
	public class WWW
	{
		static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
		readonly string url;
		public string error { get; private set; }
		public byte[] bytes { get; private set; }
		/// <summary>
		/// Unity's WWW loads in the background and is not done at first; here the request has
		/// already finished in the constructor.
		/// </summary>
		public bool isDone { get { return true; } }
		public string text { get { return bytes == null ? string.Empty : Encoding.UTF8.GetString(bytes); } }
		public Texture2D texture { get { return bytes == null || bytes.Length == 0 ? null : new Texture2D(bytes) { name = Path.GetFileNameWithoutExtension(url.Split('?')[0]) }; } }

		public WWW(string url)
		{
			this.url = url;
			try
			{
				if (url.StartsWith("http://") || url.StartsWith("https://"))
				{
					string server = Environment.GetEnvironmentVariable("HAM_SERVER");
					if (string.IsNullOrEmpty(server)) { error = "no game server: HAM_SERVER is not set"; return; }
					Uri target = new Uri(new Uri(server).GetLeftPart(UriPartial.Authority) + new Uri(url).PathAndQuery);
					HttpResponseMessage reply = http.GetAsync(target).GetAwaiter().GetResult();
					bytes = reply.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
					if (!reply.IsSuccessStatusCode) error = (int)reply.StatusCode + " " + reply.ReasonPhrase;
				}
				else bytes = File.ReadAllBytes(url.StartsWith("file://") ? new Uri(url).LocalPath : url);
			}
			catch (Exception e) { bytes = null; error = e.Message; }
		}
	}

	public class Texture : Object { }

	public class Texture2D : Texture
	{
		internal byte[] data;
		/// <summary>
		/// Width and height are ignored and no pixel data is kept, unlike Unity, which creates a
		/// texture of that size.
		/// </summary>
		public Texture2D(int width, int height) { }
		internal Texture2D(byte[] data) { this.data = data; }
	}

	public class AudioClip : Object
	{
		internal AudioClip(string name) { this.name = name; }
	}

	public class AudioSource : Behaviour
	{
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = true; }
		public void Pause() { isPlaying = false; }
	}

	public class Animator : Behaviour
	{
		internal readonly List<string> triggers = new List<string>();
		internal readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
		public void SetTrigger(string name) { triggers.Add(name); }
		public void SetBool(string name, bool value) { bools[name] = value; }
	}

	/// <summary>A unit-sized mesh: its bounds are the object's scale.</summary>
	public class Renderer : Component
	{
		public Bounds bounds { get { return new Bounds { size = transform.lossyScale }; } }
	}

	public class Collider : Component
	{
		public bool enabled = true;
	}

	public class ParticleSystem : Component
	{
		internal int plays;
		public void Play() { plays++; }
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForFixedUpdate : YieldInstruction { }

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string name;
		internal object wait;
		internal int frame;
		internal float resumeAt;
		internal bool done;
	}
}
