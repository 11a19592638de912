/*
 * Publishes global fog settings that shaders read: the fog start distance and range width as
 * floats, plus two 100-by-1 gradient textures, one for normal blending and one for multiplying.
 * OnEnable claims a single static instance, creates the textures, binds them as globals, sets the
 * vertex or pixel keyword and fills them. In the editor, Update refills everything every frame so
 * inspector edits show at once, and builds a preview texture combining both gradients. OnDisable
 * unbinds the textures, clears both keywords and destroys the textures it created.
 */
using AdvancedInspector;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Logger;
using UnityEngine;
using static com.beltelor.LORVARELLib.Logger.Log;

namespace com.beltelor.Shaders {
  [ExecuteInEditMode]
  public class LORVARELFog : MonoBehaviour {
    const string GROUP_EDITOR = "Editor only";

    // Shader properties set from editor
    [SerializeField] float min;
    [SerializeField] float max = 1200;

    [SerializeField] bool useNormal = true;
    [SerializeField] Gradient normal = new Gradient();
    [SerializeField] bool useMultiply = true;
    [SerializeField] Gradient multiply = new Gradient();

    [Inspect, Group(GROUP_EDITOR, Expandable = false), Help(HelpType.Info, HelpPosition.Top,
     "Use this to check if all assets in the scene have correct shader")]
    bool forceRed;

    [Inspect, Group(GROUP_EDITOR), Help(HelpType.Info, HelpPosition.Top,
     "Use this to calculate fog per pixel instead of per vertex. " +
     "Use this to display sample texture more accurately in the scene")]
    bool perPixelFog;

    /// <summary>
    /// Shared by all components so only the first enabled one drives global shader state; OnEnable
    /// rejects any later one.
    /// </summary>
    static LORVARELFog instance;

    class GradientTexture {
      public readonly Texture2D texture;
      public readonly Color[] colors;

      /// <summary>
      /// Gradient sample count; index j samples the gradient at j/99, so index 0 is its start and
      /// 99 its end.
      /// </summary>
      public const int TEXTURE_SIZE = 100;

      public GradientTexture() {
        texture = new Texture2D(TEXTURE_SIZE, 1, TextureFormat.RGBA32, false) { wrapMode = TextureWrapMode.Clamp };
        colors = new Color[TEXTURE_SIZE];
      }

      public void fillTexture(Color color) {
        for (var j = 0; j < TEXTURE_SIZE; j++) {
          colors[j] = color;
        }
        applyTexture();
      }

      public void fillTexture(Gradient gradient) {
        for (var j = 0; j < TEXTURE_SIZE; j++) {
          // Dividing by 99 rather than 100 reaches the gradient end exactly, e.g. j = 50 samples
          // at about 0.505.
          colors[j] = gradient.Evaluate(j/(TEXTURE_SIZE - 1f));
        }
        applyTexture();
      }
      
      public void applyTexture() {
        texture.SetPixels(colors);
        texture.Apply();
      }
    }

    Option<GradientTexture> normalGTOpt, multiplyGTOpt, editorPreviewOpt;
    Option<MeshRenderer> editorPreviewMesh;

    // Global properties
    const string LORVAREL_FOG_VERTEX_KEYWORD = "LORVAREL_FOG_VERTEX";
    const string LORVAREL_FOG_PIXEL_KEYWORD = "LORVAREL_FOG_PIXEL";

    const string LORVAREL_FOG_GRADIENT_NORMAL = "_LORVAREL_Fog_Gradient_Normal";
    const string LORVAREL_FOG_GRADIENT_MULTIPLY = "_LORVAREL_Fog_Gradient_Multiply";

    void OnEnable() {
      // A second enabled component disables itself before touching the globals owned by the first.
      if (instance) {
        d.error($"Multiple {nameof(LORVARELFog)} instances can not be active. Behaviour disabled automatically.", this);
        enabled = false;
        return;
      }
      instance = this;

      var normalGT = new GradientTexture();
      var multiplyGT = new GradientTexture();

      Shader.SetGlobalTexture(LORVAREL_FOG_GRADIENT_NORMAL, normalGT.texture);
      Shader.SetGlobalTexture(LORVAREL_FOG_GRADIENT_MULTIPLY, multiplyGT.texture);

      setupKeywords();

      normalGTOpt = normalGT.some();
      multiplyGTOpt = multiplyGT.some();

      update(normalGT, multiplyGT);
    }

    void setupKeywords() {
      disableKeywords();
      Shader.EnableKeyword(perPixelFog ? LORVAREL_FOG_PIXEL_KEYWORD : LORVAREL_FOG_VERTEX_KEYWORD);
    }

    static void disableKeywords() {
      Shader.DisableKeyword(LORVAREL_FOG_VERTEX_KEYWORD);
      Shader.DisableKeyword(LORVAREL_FOG_PIXEL_KEYWORD);
    }

    void OnDisable() {
      // A rejected duplicate also passes through OnDisable, and this check keeps it from clearing
      // the active instance's globals and textures.
      if (instance == this) {
        instance = null;

        disableKeywords();

        Shader.SetGlobalTexture(LORVAREL_FOG_GRADIENT_NORMAL, null);
        Shader.SetGlobalTexture(LORVAREL_FOG_GRADIENT_MULTIPLY, null);

        foreach (var gt in normalGTOpt) destroy(gt.texture);
        foreach (var gt in multiplyGTOpt) destroy(gt.texture);
        foreach (var gt in editorPreviewOpt) destroy(gt.texture);

        normalGTOpt = normalGTOpt.none;
        multiplyGTOpt = multiplyGTOpt.none;
        editorPreviewOpt = editorPreviewOpt.none;
      }
    }

    static void destroy(Object obj) {
      // Destroy is deferred and meant for play mode, so edit mode, where ExecuteInEditMode also
      // runs this code, uses DestroyImmediate instead.
      if (Application.isPlaying) Destroy(obj); else DestroyImmediate(obj);
    }

    void Update() {
      // OnEnable sets and OnDisable clears both texture options together, so checking
      // multiplyGTOpt alone means both are present before get is called.
      if (Application.isEditor && multiplyGTOpt.isSome) {
        setupKeywords();
        update(normalGTOpt.get, multiplyGTOpt.get);
      }
    }

    void update(GradientTexture normalGT, GradientTexture multiplyGT) {
      Shader.SetGlobalFloat("_LORVAREL_Fog_Min", min);
      // Shaders receive the fog start and width rather than the end, e.g. min 0 and max 1200 give
      // size 1200.
      Shader.SetGlobalFloat("_LORVAREL_Fog_Size", max - min);

      if (useNormal) {
        normalGT.fillTexture(normal);
      }
      else {
        normalGT.fillTexture(new Color(0, 0, 0, 0));
      }
      // forceRed overwrites whatever was just filled, painting the whole normal texture opaque
      // red.
      if (forceRed) normalGT.fillTexture(Color.red);

      if (useMultiply) {
        multiplyGT.fillTexture(multiply);
      }
      else {
        // Mid grey is doubled to white in the preview below, so a disabled multiply gradient
        // leaves the preview colour unchanged.
        multiplyGT.fillTexture(new Color(.5f, .5f, .5f));
      }

      if (Application.isEditor) {
        if (editorPreviewOpt.isNone) {
          editorPreviewOpt = new GradientTexture().some();
        }

        var epGT = editorPreviewOpt.get;
        for (var j = 0; j < GradientTexture.TEXTURE_SIZE; j++) {
          // Each preview pixel lerps the doubled multiply colour toward the normal colour by the
          // normal alpha, so with normal off (alpha 0) a grey multiply yields white.
          epGT.colors[j] = Color.Lerp(multiplyGT.colors[j] * 2, normalGT.colors[j], normalGT.colors[j].a);
        }

        epGT.applyTexture();
      }
    }
  }
}
