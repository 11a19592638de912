// Stand-in for the Unity asset classes that the UI components name: Sprite, Texture, Material and
// Shader, with only what the UI uses. They belong to the engine stand-in (renderers); when its own
// definitions are in, this file goes.
namespace UnityEngine {
  public class Sprite : Object {}

  public class Texture : Object {}

  public class Shader : Object {
    /// <summary>No shader assets exist: a blank shader of that name.</summary>
    public static Shader Find(string name) => new Shader { name = name };
  }

  public class Material : Object {
    public Material(Shader shader) {
      this.shader = shader;
    }

    public Shader shader { get; set; }
  }
}
