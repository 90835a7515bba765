// Stands in for Unity's inert graphics: renderers, materials, textures, meshes, sprites, fonts, TextMesh, Gizmos, GUI, ColorUtility (values kept; nothing is drawn).
using System.Collections.Generic;

namespace UnityEngine.Rendering
{
	/// <summary>
	/// Keeps graphics state as plain values. Shader.Find returns a new shader for any name, whereas
	/// Unity returns null for an unknown one. GUI.Button always returns false, whereas Unity
	/// returns true on the frame it is clicked.
	/// </summary>
	public enum ShadowCastingMode { Off, On, TwoSided, ShadowsOnly }
}

namespace UnityEngine
{
	public class Renderer : Component
	{
		[field: SerializeField] public bool enabled { get; set; } = true;
		[field: SerializeField] public Material sharedMaterial { get; set; }
		[field: SerializeField] public bool receiveShadows { get; set; } = true;
		[field: SerializeField] public Rendering.ShadowCastingMode shadowCastingMode { get; set; } = Rendering.ShadowCastingMode.On;
		[NoClone] Material instance;

		// World-space box of the mesh under this transform; an empty box at the position without a mesh.
		public Bounds bounds
		{
			get
			{
				MeshFilter filter = GetComponent<MeshFilter>();
				// A SpriteRenderer also gets this empty box here, whereas Unity sizes its bounds
				// from the sprite.
				if (filter == null || filter.sharedMesh == null) return new Bounds(transform.position, Vector3.zero);
				Bounds local = filter.sharedMesh.bounds;
				Vector3 min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue), max = -min;
				for (int i = 0; i < 8; i++)
				{
					Vector3 corner = local.center + Vector3.Scale(local.extents, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1));
					Vector3 p = transform.TransformPoint(corner);
					min = Vector3.Min(min, p);
					max = Vector3.Max(max, p);
				}
				return new Bounds((min + max) * 0.5f, max - min);
			}
		}

		// Reading material gives this renderer its own copy of the shared material, as Unity does.
		public Material material
		{
			get
			{
				if (sharedMaterial != null && sharedMaterial != instance)
				{
					instance = new Material(sharedMaterial);
					instance.name = sharedMaterial.name + " (Instance)";
					sharedMaterial = instance;
				}
				return sharedMaterial;
			}
			set { sharedMaterial = instance = value; }
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public sealed class SpriteRenderer : Renderer
	{
		[field: SerializeField] public Sprite sprite { get; set; }
		[field: SerializeField] public Color color { get; set; } = Color.white;
	}

	public sealed class MeshFilter : Component
	{
		[field: SerializeField] public Mesh sharedMesh { get; set; }
		[NoClone] Mesh instance;

		public Mesh mesh
		{
			get
			{
				if (sharedMesh == null) sharedMesh = instance = new Mesh();
				else if (sharedMesh != instance) sharedMesh = instance = new Mesh { bounds = sharedMesh.bounds, name = sharedMesh.name + " Instance" };
				return sharedMesh;
			}
			set { sharedMesh = instance = value; }
		}
	}

	public sealed class Mesh : Object
	{
		public Bounds bounds { get; set; }
	}

	public sealed class TextMesh : Component
	{
		[field: SerializeField] public string text { get; set; }
	}

	public sealed class Shader : Object
	{
		public static Shader Find(string name) => new Shader { name = name };
	}

	public class Material : Object
	{
		readonly Dictionary<string, float> floats = new Dictionary<string, float>();

		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source)
		{
			name = source.name;
			shader = source.shader;
			mainTexture = source.mainTexture;
			mainTextureOffset = source.mainTextureOffset;
			mainTextureScale = source.mainTextureScale;
			floats = new Dictionary<string, float>(source.floats);
		}

		public Shader shader { get; set; }
		public Texture mainTexture { get; set; }
		public Vector2 mainTextureOffset { get; set; }
		public Vector2 mainTextureScale { get; set; } = new Vector2(1f, 1f);
		public void SetFloat(string name, float value) => floats[name] = value;
		public float GetFloat(string name) => floats.TryGetValue(name, out float v) ? v : 0f;
	}

	public enum TextureFormat { ARGB32 = 5 }
	public enum RenderTextureFormat { ARGB32 = 0 }

	public class Texture : Object
	{
		public int width { get; protected set; }
		public int height { get; protected set; }
	}

	public sealed class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height) { }

		// The screen is blank, so the pixels read stay transparent black.
		public void ReadPixels(Rect source, int destX, int destY) { }
		public void Apply() { }
		public byte[] EncodeToPNG() => Png.Blank(width, height);
	}

	public sealed class RenderTexture : Texture
	{
		public static RenderTexture active { get; set; }
		public RenderTexture(int width, int height, int depth, RenderTextureFormat format) { this.width = width; this.height = height; }
	}

	public sealed class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, rect = rect };
	}

	public sealed class Font : Object
	{
		public Font() { }
		public Font(string name) { this.name = name; }
		public void RequestCharactersInTexture(string characters, int size = 0, FontStyle style = FontStyle.Normal) { }
	}

	public static class ColorUtility
	{
		public static string ToHtmlStringRGBA(Color color)
		{
			Color32 c = color;
			return c.r.ToString("X2") + c.g.ToString("X2") + c.b.ToString("X2") + c.a.ToString("X2");
		}
	}

	public static class Gizmos
	{
		public static Color color { get; set; } = Color.white;
		public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawCube(Vector3 center, Vector3 size) { }
	}

	[System.Serializable]
	public sealed class GUIStyle
	{
		[field: SerializeField] public int fontSize { get; set; }
	}

	public sealed class GUISkin : ScriptableObject
	{
		public GUIStyle button { get; set; } = new GUIStyle();
	}

	public class GUI
	{
		public static GUISkin skin { get; set; } = ScriptableObject.CreateInstance<GUISkin>();
		public static bool Button(Rect position, string text) => false;
		public static void Box(Rect position, string text, GUIStyle style) { }
	}
}
