// Stand-in for the Unity engine (not Unity's code): rendering, audio, animation, particles and physics.
// Nothing is drawn, heard or simulated: these keep the values set on them and give neutral answers
// (nothing hit, clips named as asked for and played until the next frame; a placeholder's Animation has any
// clip that is asked for, a placeholder's Renderer a blank material).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Keeps rendering, audio, animation, particle and physics state in plain fields: a texture
	/// holds a colour array plus any loaded image bytes, a material a name-keyed property table,
	/// and the particle modules write straight through to their system's fields.
	/// </summary>
	public enum TextureFormat { RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }
	public enum RenderTextureFormat { ARGB32 = 0 }
	public enum FilterMode { Point = 0, Bilinear = 1 }
	public enum TextureWrapMode { Repeat = 0, Clamp = 1 }

	public class Texture : Object
	{
		public int width { get; internal set; }
		public int height { get; internal set; }
		public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
		public TextureWrapMode wrapMode { get; set; }
	}

	public class Texture2D : Texture
	{
		Color[] m_Pixels;
		byte[] m_Encoded;
		internal Texture2D(int width, int height) { Resize(width, height); }
		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) { Resize(width, height); }
		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain, bool linear) { Resize(width, height); }
		public Color[] GetPixels() { return (Color[])m_Pixels.Clone(); }
		public void SetPixels(Color[] colors) { Array.Copy(colors, m_Pixels, Math.Min(colors.Length, m_Pixels.Length)); m_Encoded = null; }
		/// <summary>
		/// Does nothing, whereas Unity uploads the changed pixels to the GPU.
		/// </summary>
		public void Apply() { }
		public bool Resize(int width, int height)
		{
			this.width = width; this.height = height;
			m_Pixels = new Color[Math.Max(0, width * height)];
			m_Encoded = null;
			return true;
		}
		// Nothing is rendered: reading pixels leaves them as they are.
		public void ReadPixels(Rect source, int destX, int destY) { }
		public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps) { }
		// The image bytes are kept as given; the size comes from a PNG header.
		public bool LoadImage(byte[] data)
		{
			if (data == null || data.Length == 0) return false;
			if (data.Length >= 24 && data[0] == 0x89 && data[1] == (byte)'P' && data[2] == (byte)'N' && data[3] == (byte)'G')
				Resize(data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19], data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23]);
			m_Encoded = data;
			return true;
		}
		/// <summary>
		/// Loaded bytes come back unchanged, so a loaded JPG stays JPG rather than being re-encoded
		/// to PNG as Unity would; SetPixels or Resize drop them so the pixels are encoded instead.
		/// </summary>
		public byte[] EncodeToPNG() { return m_Encoded ?? PngWriter.Encode(width, height, m_Pixels); }
	}

	// A PNG of the texture's pixels (RGBA, 8 bits each, rows top first).
	static class PngWriter
	{
		static uint Crc(byte[] b)
		{
			uint c = 0xffffffff;
			foreach (byte x in b)
			{
				c ^= x;
				for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xedb88320 ^ (c >> 1) : c >> 1;
			}
			return c ^ 0xffffffff;
		}
		static byte B(float f) { return (byte)Math.Round(Mathf.Clamp01(f) * 255f); }
		static void Be(System.IO.Stream s, uint v) { s.WriteByte((byte)(v >> 24)); s.WriteByte((byte)(v >> 16)); s.WriteByte((byte)(v >> 8)); s.WriteByte((byte)v); }
		static void Chunk(System.IO.Stream s, string type, byte[] data)
		{
			byte[] buf = new byte[data.Length + 4];
			System.Text.Encoding.ASCII.GetBytes(type, 0, 4, buf, 0);
			Array.Copy(data, 0, buf, 4, data.Length);
			Be(s, (uint)data.Length); s.Write(buf, 0, buf.Length); Be(s, Crc(buf));
		}
		internal static byte[] Encode(int w, int h, Color[] px)
		{
			System.IO.MemoryStream ms = new System.IO.MemoryStream();
			ms.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);
			System.IO.MemoryStream hdr = new System.IO.MemoryStream();
			Be(hdr, (uint)w); Be(hdr, (uint)h); hdr.Write(new byte[] { 8, 6, 0, 0, 0 }, 0, 5);
			Chunk(ms, "IHDR", hdr.ToArray());
			System.IO.MemoryStream raw = new System.IO.MemoryStream();
			for (int y = h - 1; y >= 0; y--)
			{
				raw.WriteByte(0);
				for (int x = 0; x < w; x++) { Color c = px[y * w + x]; raw.WriteByte(B(c.r)); raw.WriteByte(B(c.g)); raw.WriteByte(B(c.b)); raw.WriteByte(B(c.a)); }
			}
			System.IO.MemoryStream z = new System.IO.MemoryStream();
			using (System.IO.Compression.ZLibStream zs = new System.IO.Compression.ZLibStream(z, System.IO.Compression.CompressionLevel.Fastest, true)) raw.WriteTo(zs);
			Chunk(ms, "IDAT", z.ToArray());
			Chunk(ms, "IEND", new byte[0]);
			return ms.ToArray();
		}
	}

	public class RenderTexture : Texture
	{
		public static RenderTexture active { get; set; }
		public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
		public RenderTexture(int width, int height, int depth, RenderTextureFormat format) : this(width, height, depth) { }
		/// <summary>
		/// Allocates nothing and always reports success, unlike Unity, where Create and Release
		/// manage the GPU texture.
		/// </summary>
		public bool Create() { return true; }
		public void Release() { }
	}

	public class Shader : Object
	{
		/// <summary>
		/// Any name yields a new shader of that name, unlike Unity, which returns null for a shader
		/// it can't find.
		/// </summary>
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Material : Object
	{
		readonly Dictionary<string, object> m_Props = new Dictionary<string, object>();
		int m_RenderQueue = -1;
		public Material(Shader shader) { this.shader = shader; name = shader != null ? shader.name : ""; }
		internal Material(Material source)
		{
			shader = source.shader; name = source.name; m_RenderQueue = source.m_RenderQueue;
			foreach (KeyValuePair<string, object> kv in source.m_Props) m_Props[kv.Key] = kv.Value;
		}
		public Shader shader { get; set; }
		// The shader's queue (2000, geometry) unless one is set.
		public int renderQueue { get { return m_RenderQueue >= 0 ? m_RenderQueue : 2000; } set { m_RenderQueue = value; } }
		public Texture mainTexture { get { object v; return m_Props.TryGetValue("_MainTex", out v) ? v as Texture : null; } set { SetTexture("_MainTex", value); } }
		/// <summary>
		/// True only for properties set on this material or copied from its source, unlike Unity,
		/// which asks whether the shader declares it.
		/// </summary>
		public bool HasProperty(string name) { return m_Props.ContainsKey(name); }
		public void SetColor(string name, Color value) { m_Props[name] = value; }
		public void SetFloat(string name, float value) { m_Props[name] = value; }
		public float GetFloat(string name) { object v; return m_Props.TryGetValue(name, out v) && v is float f ? f : 0f; }
		public void SetTexture(string name, Texture value) { m_Props[name] = value; }
		public void SetTextureOffset(string name, Vector2 value) { m_Props[name + "_Offset"] = value; }
	}

	public class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return Create(texture, rect, pivot, 100f); }
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
		{
			return new Sprite { texture = texture, rect = rect, name = texture != null ? texture.name : "" };
		}
	}

	public enum FontStyle { Normal = 0 }

	public class Font : Object
	{
		public void RequestCharactersInTexture(string characters, int size = 0, FontStyle style = FontStyle.Normal) { }
	}

	public class Mesh : Object
	{
		public Vector2[] uv { get; set; } = new Vector2[0];
	}

	public class MeshFilter : Component
	{
		public Mesh mesh { get; set; } = new Mesh();
	}

	public class Renderer : Component
	{
		Material[] m_Materials = new Material[0];
		bool m_Owned;
		public bool enabled { get; set; } = true;
		// A placeholder's renderer has a blank material.
		Material[] Materials
		{
			get
			{
				if (m_Materials.Length == 0 && m_GameObject != null && m_GameObject.m_Placeholder) m_Materials = new[] { new Material(Shader.Find("Standard")) };
				return m_Materials;
			}
		}
		public Material sharedMaterial { get { return Materials.Length > 0 ? m_Materials[0] : null; } set { m_Materials = value != null ? new[] { value } : new Material[0]; m_Owned = false; } }
		// Reading material/materials gives this renderer its own copies of the shared materials (once).
		void Own()
		{
			if (m_Owned) return;
			m_Owned = true;
			for (int i = 0; i < Materials.Length; i++) if (m_Materials[i] != null) m_Materials[i] = new Material(m_Materials[i]);
		}
		public Material material { get { Own(); return sharedMaterial; } set { sharedMaterial = value; m_Owned = true; } }
		public Material[] materials { get { Own(); return (Material[])m_Materials.Clone(); } set { m_Materials = value != null ? (Material[])value.Clone() : new Material[0]; m_Owned = true; } }
	}

	public class MeshRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer { }
	public class ParticleSystemRenderer : Renderer { }

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
	}

	// Orthographic mapping between world, viewport (0..1) and screen (pixels). Camera.main is the camera whose object is tagged "MainCamera".
	public class Camera : Behaviour
	{
		public static Camera main
		{
			get
			{
				foreach (Camera c in allCameras) if (c.gameObject.tag == "MainCamera") return c;
				return null;
			}
		}
		public static Camera[] allCameras { get { return Object.FindObjectsOfType<Camera>(); } }
		public float orthographicSize { get; set; } = 5f;
		public float depth { get; set; }
		public int cullingMask { get; set; } = -1;
		public RenderTexture targetTexture { get; set; }
		public int pixelWidth { get { return targetTexture != null ? targetTexture.width : Screen.width; } }
		public int pixelHeight { get { return targetTexture != null ? targetTexture.height : Screen.height; } }

		float HalfH { get { return orthographicSize; } }
		float Aspect { get { return pixelHeight > 0 ? (float)pixelWidth / pixelHeight : 1f; } }
		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			Vector3 l = transform.InverseTransformPoint(p);
			float h = HalfH, w = h * Aspect;
			return new Vector3(l.x / (2 * w) + 0.5f, l.y / (2 * h) + 0.5f, l.z);
		}
		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			float h = HalfH, w = h * Aspect;
			return transform.TransformPoint(new Vector3((v.x - 0.5f) * 2 * w, (v.y - 0.5f) * 2 * h, v.z));
		}
		public Vector3 WorldToScreenPoint(Vector3 p) { Vector3 v = WorldToViewportPoint(p); return new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z); }
		public Vector3 ScreenToViewportPoint(Vector3 s) { return new Vector3(pixelWidth != 0 ? s.x / pixelWidth : 0, pixelHeight != 0 ? s.y / pixelHeight : 0, s.z); }
		public Vector3 ScreenToWorldPoint(Vector3 s) { return ViewportToWorldPoint(ScreenToViewportPoint(s)); }
		public Ray ScreenPointToRay(Vector3 s) { return new Ray(ScreenToWorldPoint(new Vector3(s.x, s.y, 0)), transform.forward); }
	}

	public class Light : Behaviour
	{
		public float intensity { get; set; } = 1f;
	}

	public static class Gizmos
	{
		public static Color color { get; set; } = Color.white;
		public static void DrawLine(Vector3 from, Vector3 to) { }
	}

	// --- audio: nothing is heard, so nothing is ever playing ---
	public class AudioClip : Object
	{
		public float length { get { return 0f; } }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public bool loop { get; set; }
		public bool mute { get; set; }
		public bool playOnAwake { get; set; } = true;
		public float time { get; set; }
		public void Play() { }
		public void PlayOneShot(AudioClip clip) { }
		public void Stop() { time = 0; }
		public void Pause() { }
	}

	public class AudioListener : Behaviour { }

	// --- animation: nothing is animated; a clip asked for is known by name, length 0, and never keeps playing ---
	public enum WrapMode { Default = 0, Once = 1, Loop = 2 }
	public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }

	public class AnimationClip : Object
	{
		public float length { get { return 0f; } }
		public WrapMode wrapMode { get; set; }
		internal AnimationState Copy() { return (AnimationState)MemberwiseClone(); }
	}

	public class AnimationState
	{
		public AnimationClip clip { get; internal set; }
		public string name { get; internal set; }
		public bool enabled { get; set; }
		public float time { get; set; }
		public float normalizedTime { get { return length > 0 ? time / length : 1f; } set { time = value * length; } }
		public float speed { get; set; } = 1f;
		public float length { get { return clip != null ? clip.length : 0f; } }
		public WrapMode wrapMode { get; set; }
		internal AnimationState Copy() { return (AnimationState)MemberwiseClone(); }
	}

	public class Animation : Behaviour, IEnumerable
	{
		readonly List<AnimationState> m_States = new List<AnimationState>();
		public AnimationClip clip { get; set; }
		public bool playAutomatically { get; set; } = true;
		public WrapMode wrapMode { get; set; }
		// Clips have no length: one that is played plays until the next frame.
		int m_PlayedFrame = -1;
		public bool isPlaying { get { return m_PlayedFrame == Time.frameCount; } }
		public int GetClipCount() { return m_States.Count; }
		public AnimationState this[string name] { get { return State(name, true); } }
		AnimationState State(string name, bool create)
		{
			foreach (AnimationState s in m_States) if (s.name == name) return s;
			if (!create) return null;
			AnimationState n = new AnimationState { name = name, clip = new AnimationClip { name = name } };
			m_States.Add(n);
			return n;
		}
		// A placeholder's animation has a blank clip of any name that is asked for.
		public AnimationClip GetClip(string name) { AnimationState s = State(name, m_GameObject != null && m_GameObject.m_Placeholder); return s != null ? s.clip : null; }
		public void AddClip(AnimationClip clip, string newName) { State(newName, true).clip = clip; }
		/// <summary>
		/// Always false, even in the frame Play started a clip, whereas Unity reports whether that
		/// named state is playing.
		/// </summary>
		public bool IsPlaying(string name) { return false; }
		public bool Play() { if (clip == null && m_States.Count == 0) return false; m_PlayedFrame = Time.frameCount; return true; }
		public bool Play(string animation) { State(animation, true); m_PlayedFrame = Time.frameCount; return true; }
		public AnimationState PlayQueued(string animation) { return PlayQueued(animation, QueueMode.CompleteOthers); }
		public AnimationState PlayQueued(string animation, QueueMode queue) { m_PlayedFrame = Time.frameCount; return State(animation, true); }
		public void Stop() { m_PlayedFrame = -1; foreach (AnimationState s in m_States) { s.time = 0; s.enabled = false; } }
		public void Stop(string name) { AnimationState s = State(name, false); if (s != null) { s.time = 0; s.enabled = false; } }
		public void Rewind() { foreach (AnimationState s in m_States) s.time = 0; }
		public IEnumerator GetEnumerator() { return m_States.ToArray().GetEnumerator(); }
	}

	public class RuntimeAnimatorController : Object
	{
		public AnimationClip[] animationClips { get { return new AnimationClip[0]; } }
	}

	public struct AnimatorStateInfo
	{
		internal string m_Name;
		public float normalizedTime { get { return 1f; } }
		public float length { get { return 0f; } }
		public bool IsName(string name) { return m_Name == name; }
	}

	// Play sets the current state at its end (normalized time 1).
	public class Animator : Behaviour
	{
		string m_State;
		public RuntimeAnimatorController runtimeAnimatorController { get; set; }
		/// <summary>
		/// Ignores layer and normalizedTime, and Update does nothing, whereas Unity starts the
		/// state at the given time and advances it.
		/// </summary>
		public void Play(string stateName, int layer, float normalizedTime) { m_State = stateName; }
		public void Update(float deltaTime) { }
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo { m_Name = m_State }; }
	}

	// --- particles: no particles are emitted ---
	public enum ParticleSystemScalingMode { Hierarchy = 0, Local = 1 }

	public class ParticleSystem : Component
	{
		public float duration { get; set; } = 5f;
		public float startDelay { get; set; }
		public float startLifetime { get; set; } = 5f;
		public float emissionRate { get; set; } = 10f;
		bool m_Loop = true, m_Emission = true;
		float m_StartSize = 1f;
		Color m_StartColor = Color.white;
		ParticleSystemScalingMode m_ScalingMode = ParticleSystemScalingMode.Local;
		public MainModule main { get { return new MainModule(this); } }
		public EmissionModule emission { get { return new EmissionModule(this); } }
		public void Clear() { }
		/// <summary>
		/// Always false, whereas Unity's IsAlive is true while the system emits or has live
		/// particles.
		/// </summary>
		public bool IsAlive() { return false; }

		// The modules are views on their particle system: setting a copy changes the system.
		public struct MainModule
		{
			readonly ParticleSystem m_Ps;
			internal MainModule(ParticleSystem ps) { m_Ps = ps; }
			public bool loop { get { return m_Ps.m_Loop; } set { m_Ps.m_Loop = value; } }
			public float startSizeMultiplier { get { return m_Ps.m_StartSize; } set { m_Ps.m_StartSize = value; } }
			public MinMaxGradient startColor { get { return m_Ps.m_StartColor; } set { m_Ps.m_StartColor = value.m_Color; } }
			public ParticleSystemScalingMode scalingMode { get { return m_Ps.m_ScalingMode; } set { m_Ps.m_ScalingMode = value; } }
		}

		public struct EmissionModule
		{
			readonly ParticleSystem m_Ps;
			internal EmissionModule(ParticleSystem ps) { m_Ps = ps; }
			public bool enabled { get { return m_Ps.m_Emission; } set { m_Ps.m_Emission = value; } }
			public MinMaxCurve rateOverTime { get { return new MinMaxCurve { constantMax = m_Ps.emissionRate }; } set { m_Ps.emissionRate = value.constantMax; } }
		}

		public struct MinMaxCurve
		{
			public float constantMax { get; set; }
		}

		public struct MinMaxGradient
		{
			internal Color m_Color;
			public static implicit operator MinMaxGradient(Color color) { return new MinMaxGradient { m_Color = color }; }
		}
	}

	// --- physics: nothing is simulated, nothing is hit ---
	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;
		/// <summary>
		/// Scaled by lossy scale but not rotated, unlike Unity, whose bounds enclose the rotated
		/// box in world space: a unit box turned 45° about y is 1 wide here, about 1.41 in Unity.
		/// </summary>
		public override Bounds bounds { get { return new Bounds(transform.TransformPoint(center), Vector3.Scale(size, transform.LossyScale)); } }
	}

	public class Collider2D : Behaviour { }
	public class PolygonCollider2D : Collider2D { }

	public struct RaycastHit
	{
		public Collider collider { get; set; }
		public Vector3 point { get; set; }
	}

	public static class Physics
	{
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask) { hitInfo = default(RaycastHit); return false; }
	}

	public static class Physics2D
	{
		public static Collider2D[] OverlapPointAll(Vector2 point) { return new Collider2D[0]; }
	}
}
