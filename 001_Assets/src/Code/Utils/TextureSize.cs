using System.Linq;
using com.beltelor.LORVARELLib.Components.DebugConsole;
using com.beltelor.LORVARELLib.Logger;
using UnityEngine;

namespace Assets.Code.Utils {
  /// <summary>The debug console's view of the textures in memory and how much they take.</summary>
  public static class TextureSize {
    /// <summary>Bytes of an uncompressed texture of four bytes a pixel.</summary>
    public static long bytes(Texture t) => (long) t.width * t.height * 4;

    public static void registerTextureConsole() {
      DConsole.instance.onShow += dc => {
        var r = dc.registrarFor(nameof(TextureSize));
        r.register("Log textures", () => {
          var textures = Object.FindObjectsOfType<Texture>().OrderByDescending(bytes).ToArray();
          foreach (var t in textures) Log.d.info($"[{nameof(TextureSize)}] {t.name}: {t.width}x{t.height}, {bytes(t) / 1024}KB");
          Log.d.info($"[{nameof(TextureSize)}] {textures.Length} textures, {textures.Sum(bytes) / 1024}KB");
        });
      };
    }
  }
}
