// A plain stand-in of the Unity engine, not Unity itself: math types, textures and PNG files, the webcam
// (a device: it makes its own frames), input, an orthographic camera with box raycasts, PlayerPrefs,
// Application and Resources. host/ sets the input of each frame.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
		public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
		public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0f); }
		public static float Distance(Vector2 a, Vector2 b) { return (float)Math.Sqrt((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y)); }
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
	}

	public struct Quaternion
	{
		/// <summary>
		/// Returns all zeros here; Unity's identity is (0, 0, 0, 1).
		/// </summary>
		public static Quaternion identity { get { return new Quaternion(); } }
	}

	public struct Color
	{
		public float r, g, b, a;
		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
	}

	public struct Rect
	{
		public float x, y, width, height;
		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
	}

	public static class Mathf
	{
		public static float Clamp(float value, float min, float max) { return Math.Min(Math.Max(value, min), max); }
	}

	public enum TextureFormat { RGBA32 }

	public class Texture : Object
	{
		public virtual int width { get; protected set; }
		public virtual int height { get; protected set; }
	}

	public class Texture2D : Texture
	{
		Color[] m_pixels;

		public Texture2D(int width, int height, TextureFormat format, bool mipChain)
		{
			this.width = width;
			this.height = height;
			m_pixels = new Color[width * height];
		}

		/// <summary>
		/// The array is kept as given without a length check, so later writes to it change the
		/// texture; Unity copies the colours in.
		/// </summary>
		public void SetPixels(Color[] colors) { m_pixels = colors; }
		public void Apply() {}

		// Takes the size from the PNG header; the pixels themselves are not decoded.
		public bool LoadImage(byte[] data)
		{
			// Only PNG data is accepted here; Unity's LoadImage also takes JPG.
			if (data.Length < 24 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G') return false;
			width = bigEndian(data, 16);
			height = bigEndian(data, 20);
			m_pixels = new Color[width * height];
			return true;
		}

		public byte[] EncodeToPNG()
		{
			var rows = new MemoryStream();
			using (var z = new ZLibStream(rows, CompressionLevel.Fastest, true))
			{
				for (int y = height - 1; y >= 0; y--)
				{
					z.WriteByte(0);
					for (int x = 0; x < width; x++)
					{
						var c = m_pixels[y * width + x];
						foreach (var v in new[] { c.r, c.g, c.b, c.a }) z.WriteByte((byte)(Mathf.Clamp(v, 0f, 1f) * 255f));
					}
				}
			}
			var png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
			var header = new byte[13];
			toBigEndian(header, 0, width);
			toBigEndian(header, 4, height);
			header[8] = 8;
			header[9] = 6;
			chunk(png, "IHDR", header);
			chunk(png, "IDAT", rows.ToArray());
			chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static int bigEndian(byte[] d, int at) { return d[at] << 24 | d[at + 1] << 16 | d[at + 2] << 8 | d[at + 3]; }
		static void toBigEndian(byte[] d, int at, int v) { for (int i = 0; i < 4; i++) d[at + i] = (byte)(v >> (24 - 8 * i)); }

		static void chunk(Stream s, string type, byte[] data)
		{
			var body = Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
			var n = new byte[4];
			toBigEndian(n, 0, data.Length);
			s.Write(n);
			s.Write(body);
			uint crc = 0xFFFFFFFF;
			foreach (var b in body)
			{
				crc ^= b;
				for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
			}
			toBigEndian(n, 0, (int)~crc);
			s.Write(n);
		}
	}

	// A device: plain stand-in whose frames are a gradient that changes with each frame taken.
	public class WebCamTexture : Texture
	{
		int m_frame;
		public bool isPlaying { get; private set; }
		public WebCamTexture() { width = 64; height = 48; }
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
		public Color[] GetPixels()
		{
			m_frame++;
			return Enumerable.Range(0, width * height).Select(i => new Color((i % width) / (float)width, (i / width) / (float)height, (m_frame % 8) / 8f, 1f)).ToArray();
		}
	}

	public class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
		{
			return new Sprite { texture = texture, rect = rect };
		}
	}

	public class TextAsset : Object
	{
		public string text { get; internal set; }
	}

	public static class Resources
	{
		// Unity's Resources folder, which the build copies next to the program.
		public static Object Load(string path)
		{
			var dir = Path.Combine(AppContext.BaseDirectory, "Resources");
			// Every file found comes back as a TextAsset of its text, whatever its kind; Unity
			// returns an asset of the file's own type.
			var file = Directory.GetFiles(dir, path + ".*").FirstOrDefault();
			return file == null ? null : new TextAsset { name = path, text = File.ReadAllText(file) };
		}
	}

	public enum SystemLanguage { Dutch, English, French, German, Italian, Portuguese, Spanish, Unknown }

	public static class Application
	{
		// The data folder: BREIZHBAGS_DATA when set, else where Unity on Linux keeps it.
		public static string persistentDataPath
		{
			get
			{
				var dir = Environment.GetEnvironmentVariable("BREIZHBAGS_DATA");
				if (string.IsNullOrEmpty(dir)) dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "unity3d", "BreizhBags");
				Directory.CreateDirectory(dir);
				return dir;
			}
		}

		public static SystemLanguage systemLanguage
		{
			get
			{
				var culture = CultureInfo.CurrentUICulture;
				if (!culture.IsNeutralCulture && culture.Parent != CultureInfo.InvariantCulture) culture = culture.Parent;
				return Enum.TryParse(culture.EnglishName, out SystemLanguage l) ? l : SystemLanguage.Unknown;
			}
		}

		// No browser here: the address is printed.
		public static void OpenURL(string url) { Console.WriteLine("OpenURL: " + url); }
	}

	public static class PlayerPrefs
	{
		static string file { get { return Path.Combine(Application.persistentDataPath, "prefs"); } }

		static Dictionary<string, string> read()
		{
			return File.Exists(file) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file)) : new Dictionary<string, string>();
		}

		public static string GetString(string key, string defaultValue) { return read().TryGetValue(key, out var v) ? v : defaultValue; }

		/// <summary>
		/// Each call rewrites the whole file at once; Unity keeps changes in memory until
		/// PlayerPrefs.Save or quitting.
		/// </summary>
		public static void SetString(string key, string value)
		{
			var all = read();
			all[key] = value;
			File.WriteAllText(file, JsonSerializer.Serialize(all));
		}
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
	public enum KeyCode { None, Escape }

	public struct Touch
	{
		public TouchPhase phase;
		public Vector2 position;
	}

	public static class Input
	{
		internal static KeyCode s_keyDown;
		public static Touch[] touches = new Touch[0];
		public static Vector3 mousePosition;
		public static Touch GetTouch(int index) { return touches[index]; }
		public static bool GetKeyDown(KeyCode key) { return s_keyDown == key; }
		public static void SetKeyDown(KeyCode key) { s_keyDown = key; }
	}

	public struct Ray
	{
		public Vector3 origin, direction;
	}

	public struct RaycastHit
	{
		public Transform transform;
	}

	// Orthographic: screen x, y are world x, y.
	public class Camera : Behaviour
	{
		public static Camera main
		{
			get { return GameObject.FindGameObjectsWithTag("MainCamera").Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null); }
		}
		public Ray ScreenPointToRay(Vector3 position) { return new Ray { origin = new Vector3(position.x, position.y, -10f), direction = new Vector3(0f, 0f, 1f) }; }
		public Vector3 ScreenToWorldPoint(Vector3 position) { return position; }
	}

	public class Collider : Component {}

	public class BoxCollider : Collider
	{
		public Vector3 size = new Vector3(1f, 1f, 1f);
	}

	public static class Physics
	{
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			// Only BoxColliders are tested, as a size.x by size.y square around the object's
			// position that ignores scale, centre and depth; Unity tests each collider's full
			// volume.
			var box = Engine.s_objects.Where(g => g.activeInHierarchy).Select(g => g.GetComponent<BoxCollider>())
				.Where(b => b != null && Math.Abs(b.transform.position.x - ray.origin.x) <= b.size.x / 2 && Math.Abs(b.transform.position.y - ray.origin.y) <= b.size.y / 2
					&& b.transform.position.z - ray.origin.z <= maxDistance)
				.OrderBy(b => b.transform.position.z).FirstOrDefault();
			hitInfo = new RaycastHit { transform = box == null ? null : box.transform };
			return box != null;
		}
	}

	public class Animation : Behaviour
	{
		public bool isPlaying { get; private set; }
		public bool Play() { isPlaying = true; return true; }
		public void Stop() { isPlaying = false; }
		public void Rewind() {}
		public void Sample() {}
		public void CrossFade(string animation) { isPlaying = true; }
	}

	public class ParticleSystem : Component
	{
		public int particleCount { get; private set; }
		/// <summary>
		/// Emitted particles only add to the count and never die here, unlike Unity, where they
		/// expire and the count falls.
		/// </summary>
		public void Emit(int count) { particleCount += count; }
	}
}
