// Stand-in for Unity's rendering assets and renderers: Texture, Texture2D, Sprite, Shader, Material,
// Renderer, SpriteRenderer, MeshRenderer, LineRenderer. Nothing is drawn; every value set is kept.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
  /// <summary>
  /// A new texture here starts with every pixel at default colour (all channels 0); mipChain is
  /// never read, so no mip levels are kept.
  /// </summary>
  public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, DXT1 = 10, DXT5 = 12, BGRA32 = 14 }
  public enum TextureWrapMode { Repeat = 0, Clamp = 1, Mirror = 2, MirrorOnce = 3 }
  public enum FilterMode { Point = 0, Bilinear = 1, Trilinear = 2 }

  public class Texture : Object {
    [SerializeField] internal int _width, _height;

    public virtual int width { get => _width; set => _width = value; }
    public virtual int height { get => _height; set => _height = value; }
    public TextureWrapMode wrapMode { get; set; }
    public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
  }

  public class Texture2D : Texture {
    [SerializeField] Color[] pixels;

    public TextureFormat format { get; private set; }

    /// <summary>A blank 1x1 texture, as missing art stands.</summary>
    internal Texture2D() : this(1, 1) {}
    public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) {}

    public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) {
      _width = Math.Max(1, width);
      _height = Math.Max(1, height);
      format = textureFormat;
      pixels = new Color[_width * _height];
    }

    public Color GetPixel(int x, int y) => pixels[index(x, y)];
    public void SetPixel(int x, int y, Color color) => pixels[index(x, y)] = color;
    public Color[] GetPixels() => (Color[]) pixels.Clone();

    public void SetPixels(Color[] colors) {
      if (colors.Length != pixels.Length)
        throw new ArgumentException($"Texture2D.SetPixels: {colors.Length} colours given for {pixels.Length} pixels");
      Array.Copy(colors, pixels, pixels.Length);
    }

    /// <summary>Uploads to the GPU in Unity; the pixels here are already where they are read from.</summary>
    public void Apply() {}
    public void Apply(bool updateMipmaps, bool makeNoLongerReadable = false) {}

    public bool Resize(int width, int height) {
      _width = Math.Max(1, width);
      _height = Math.Max(1, height);
      pixels = new Color[_width * _height];
      return true;
    }

    int index(int x, int y) {
      // Only Clamp clamps; Mirror and MirrorOnce fall to the repeating branch, so x = -1 on a
      // width of 4 gives ((-1 % 4) + 4) % 4 = 3, the last column.
      x = wrapMode == TextureWrapMode.Clamp ? Mathf.Clamp(x, 0, _width - 1) : ((x % _width) + _width) % _width;
      y = wrapMode == TextureWrapMode.Clamp ? Mathf.Clamp(y, 0, _height - 1) : ((y % _height) + _height) % _height;
      return y * _width + x;
    }
  }

  public sealed class Sprite : Object {
    [SerializeField] Texture2D _texture;
    [SerializeField] Rect _rect;
    [SerializeField] Vector2 _pivot;
    [SerializeField] float _pixelsPerUnit = 100;

    /// <summary>A blank sprite with no texture, as missing art stands.</summary>
    internal Sprite() {}

    public Texture2D texture => _texture;
    public Rect rect => _rect;
    public Rect textureRect => _rect;
    /// <summary>In pixels from the rect's bottom-left corner.</summary>
    public Vector2 pivot => _pivot;
    public float pixelsPerUnit => _pixelsPerUnit;

    public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100) =>
      new Sprite {
        _texture = texture, _rect = rect, _pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height),
        _pixelsPerUnit = pixelsPerUnit, name = texture ? texture.name : ""
      };
  }

  public sealed class Shader : Object {
    static readonly Dictionary<string, Shader> byName = new Dictionary<string, Shader>();
    static readonly Dictionary<string, int> ids = new Dictionary<string, int>();
    static readonly List<string> idNames = new List<string>();
    static readonly Dictionary<string, object> globals = new Dictionary<string, object>();
    static readonly HashSet<string> globalKeywords = new HashSet<string>();

    Shader(string name) { this.name = name; }

    /// <summary>Shaders are compiled into the player; here each name gets one shader object.</summary>
    public static Shader Find(string name) {
      if (string.IsNullOrEmpty(name)) return null;
      if (!byName.TryGetValue(name, out var s) || !s) byName[name] = s = new Shader(name);
      return s;
    }

    /// <summary>
    /// Ids count up from 1 in the order names are first asked for, so the first name gets 1 and the
    /// second gets 2, and the same name always gets the same id.
    /// </summary>
    public static int PropertyToID(string name) {
      if (ids.TryGetValue(name, out var id)) return id;
      idNames.Add(name);
      return ids[name] = idNames.Count;
    }

    /// <summary>
    /// An int that PropertyToID did not hand out throws here, while Unity takes any int as a
    /// property id.
    /// </summary>
    internal static string propertyName(int id) =>
      id >= 1 && id <= idNames.Count ? idNames[id - 1] : throw new ArgumentException($"No shader property has id {id}");

    public static void SetGlobalTexture(string name, Texture value) => globals[name] = value;
    public static void SetGlobalTexture(int nameID, Texture value) => SetGlobalTexture(propertyName(nameID), value);
    public static Texture GetGlobalTexture(string name) => globals.TryGetValue(name, out var v) ? v as Texture : null;
    public static void SetGlobalFloat(string name, float value) => globals[name] = value;
    public static void SetGlobalFloat(int nameID, float value) => SetGlobalFloat(propertyName(nameID), value);
    public static float GetGlobalFloat(string name) => globals.TryGetValue(name, out var v) && v is float f ? f : 0;
    public static void SetGlobalColor(string name, Color value) => globals[name] = value;
    public static Color GetGlobalColor(string name) => globals.TryGetValue(name, out var v) && v is Color c ? c : Color.clear;

    public static void EnableKeyword(string keyword) => globalKeywords.Add(keyword);
    public static void DisableKeyword(string keyword) => globalKeywords.Remove(keyword);
    public static bool IsKeywordEnabled(string keyword) => globalKeywords.Contains(keyword);

    static Shader() {
      PlayerLoop.resetHooks += () => {
        globals.Clear();
        globalKeywords.Clear();
      };
    }
  }

  /// <summary>Named shader properties (colours, floats, textures and their offsets and scales) and keywords.</summary>
  public class Material : Object {
    [Serializable]
    class Property {
      public string name;
      public Color color;
      public float number;
      public Texture texture;
      public Vector2 offset, scale = Vector2.one;
    }

    [SerializeField] Shader _shader;
    [SerializeField] List<Property> properties = new List<Property>();
    [SerializeField] List<string> keywords = new List<string>();

    internal Material() : this((Shader) null) {}

    public Material(Shader shader) {
      _shader = shader;
      name = shader ? shader.name : "";
      SetColor("_Color", Color.white);
    }

    public Material(Material source) {
      _shader = source._shader;
      name = source.name;
      CopyPropertiesFromMaterial(source);
    }

    public Shader shader { get => _shader; set => _shader = value; }
    public int renderQueue { get; set; } = -1;

    public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
    public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
    public Vector2 mainTextureOffset { get => GetTextureOffset("_MainTex"); set => SetTextureOffset("_MainTex", value); }
    public Vector2 mainTextureScale { get => GetTextureScale("_MainTex"); set => SetTextureScale("_MainTex", value); }

    Property find(string n) => properties.FirstOrDefault(p => p.name == n);

    Property findOrAdd(string n) {
      var p = find(n);
      if (p == null) properties.Add(p = new Property { name = n });
      return p;
    }

    /// <summary>
    /// Unity asks the material's shader whether it has the property; here it is true only once the
    /// property has been set on this material or copied into it, so "_Color" is there from the
    /// constructor.
    /// </summary>
    public bool HasProperty(string name) => find(name) != null;
    public bool HasProperty(int nameID) => HasProperty(Shader.propertyName(nameID));

    public void SetColor(string name, Color value) => findOrAdd(name).color = value;
    public void SetColor(int nameID, Color value) => SetColor(Shader.propertyName(nameID), value);
    public Color GetColor(string name) => find(name)?.color ?? Color.clear;
    public Color GetColor(int nameID) => GetColor(Shader.propertyName(nameID));

    public void SetFloat(string name, float value) => findOrAdd(name).number = value;
    public void SetFloat(int nameID, float value) => SetFloat(Shader.propertyName(nameID), value);
    public float GetFloat(string name) => find(name)?.number ?? 0;
    public float GetFloat(int nameID) => GetFloat(Shader.propertyName(nameID));

    public void SetInt(string name, int value) => SetFloat(name, value);
    public void SetInt(int nameID, int value) => SetFloat(nameID, value);
    public int GetInt(string name) => (int) GetFloat(name);
    public int GetInt(int nameID) => (int) GetFloat(nameID);

    public void SetTexture(string name, Texture value) => findOrAdd(name).texture = value;
    public void SetTexture(int nameID, Texture value) => SetTexture(Shader.propertyName(nameID), value);
    public Texture GetTexture(string name) => find(name)?.texture;
    public Texture GetTexture(int nameID) => GetTexture(Shader.propertyName(nameID));

    public void SetTextureOffset(string name, Vector2 value) => findOrAdd(name).offset = value;
    public Vector2 GetTextureOffset(string name) => find(name)?.offset ?? Vector2.zero;
    public void SetTextureScale(string name, Vector2 value) => findOrAdd(name).scale = value;
    public Vector2 GetTextureScale(string name) => find(name)?.scale ?? Vector2.one;

    public void EnableKeyword(string keyword) {
      if (!keywords.Contains(keyword)) keywords.Add(keyword);
    }

    public void DisableKeyword(string keyword) => keywords.Remove(keyword);
    public bool IsKeywordEnabled(string keyword) => keywords.Contains(keyword);
    public string[] shaderKeywords { get => keywords.ToArray(); set => keywords = value.ToList(); }

    public void CopyPropertiesFromMaterial(Material source) {
      properties = source.properties.Select(p => new Property {
        name = p.name, color = p.color, number = p.number, texture = p.texture, offset = p.offset, scale = p.scale
      }).ToList();
      keywords = source.keywords.ToList();
      renderQueue = source.renderQueue;
    }
  }

  /// <summary>
  /// A renderer draws with its shared materials. Reading <c>material</c> or <c>materials</c> gives
  /// this renderer its own copies first, as Unity does, so that changes don't reach other renderers.
  /// </summary>
  public class Renderer : Component {
    [SerializeField] bool _enabled = true;
    [SerializeField] Material[] _sharedMaterials;
    bool ownsMaterials;

    public bool enabled { get => _enabled; set => _enabled = value; }
    /// <summary>
    /// Unity's isVisible means some camera sees the renderer; here it only combines enabled with
    /// the object being active.
    /// </summary>
    public bool isVisible => _enabled && gameObject.activeInHierarchy;
    public int sortingOrder { get; set; }
    public int sortingLayerID { get; set; }
    public string sortingLayerName { get; set; } = "Default";

    /// <summary>Unity gives every renderer a default material; a missing one here is a blank material.</summary>
    Material[] shared => _sharedMaterials ??= new[] { new Material((Shader) null) { name = "Default-Material" } };

    public Material sharedMaterial {
      get => shared.FirstOrDefault();
      set {
        _sharedMaterials = new[] { value };
        ownsMaterials = false;
      }
    }

    public Material[] sharedMaterials {
      get => (Material[]) shared.Clone();
      set {
        _sharedMaterials = (Material[]) value.Clone();
        ownsMaterials = false;
      }
    }

    public Material material {
      get => materials.FirstOrDefault();
      set => sharedMaterial = value;
    }

    public Material[] materials {
      get {
        if (!ownsMaterials) {
          _sharedMaterials = shared.Select(m => m ? new Material(m) { name = m.name + " (Instance)" } : m).ToArray();
          ownsMaterials = true;
        }
        return (Material[]) _sharedMaterials.Clone();
      }
      set => sharedMaterials = value;
    }
  }

  public enum SpriteDrawMode { Simple = 0, Sliced = 1, Tiled = 2 }

  public sealed class SpriteRenderer : Renderer {
    [SerializeField] Sprite _sprite;
    [SerializeField] Color _color = Color.white;

    public Sprite sprite { get => _sprite; set => _sprite = value; }
    /// <summary>Tints the sprite's vertices; the material is not touched.</summary>
    public Color color { get => _color; set => _color = value; }
    public bool flipX { get; set; }
    public bool flipY { get; set; }
    public SpriteDrawMode drawMode { get; set; }
    public Vector2 size { get; set; } = Vector2.one;
  }

  public sealed class MeshRenderer : Renderer {}

  public sealed class LineRenderer : Renderer {
    [SerializeField] List<Vector3> positions = new List<Vector3> { Vector3.zero, new Vector3(0, 0, 1) };

    public bool useWorldSpace { get; set; } = true;
    public bool loop { get; set; }
    public float startWidth { get; set; } = 1;
    public float endWidth { get; set; } = 1;
    public float widthMultiplier { get; set; } = 1;
    public Color startColor { get; set; } = Color.white;
    public Color endColor { get; set; } = Color.white;

    public int positionCount {
      get => positions.Count;
      set {
        while (positions.Count > value) positions.RemoveAt(positions.Count - 1);
        while (positions.Count < value) positions.Add(Vector3.zero);
      }
    }

    public void SetPosition(int index, Vector3 position) => positions[index] = position;
    public Vector3 GetPosition(int index) => positions[index];

    public void SetPositions(Vector3[] newPositions) {
      for (var i = 0; i < newPositions.Length && i < positions.Count; i++) positions[i] = newPositions[i];
    }
  }
}
