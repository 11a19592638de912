/*
 * Wraps a scene reference so the screen controller can compare its scene name when deciding
 * whether the scene is still in use or can be unloaded.
 */
using com.beltelor.LORVARELLib.Data;

namespace Assets.modules.screen_controller {
  /// <summary>The scene that a screen's scene reference names.</summary>
  public sealed class ScreenAssociatedScene : IScreenAssociatedScene {
    public readonly RuntimeSceneRef sceneRef;

    public ScreenAssociatedScene(RuntimeSceneRef sceneRef) { this.sceneRef = sceneRef; }

    public string sceneName => sceneRef.sceneName;

    public override string ToString() => $"{nameof(ScreenAssociatedScene)}({sceneName})";
  }
}
