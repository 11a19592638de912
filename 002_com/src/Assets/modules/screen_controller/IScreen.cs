using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;

namespace Assets.modules.screen_controller {
  /// <summary>A screen that the screen controller shows, hides and goes back from.</summary>
  public interface IScreen {
    /// <summary>The name of the kind of screen, the same for every screen of that kind.</summary>
    string baseScreenName { get; }
    GameObject gameObject { get; }
    /// <summary>The scene that this screen lives in, when it is not in the main scene.</summary>
    Option<IScreenAssociatedScene> associatedScene { get; }
    /// <summary>Whether the menu background shows behind this screen.</summary>
    bool useBackground { get; }
    /// <summary>Whether the on-screen back button shows on this screen.</summary>
    bool backButtonEnabled { get; }
    /// <summary>While true, the screen controller drops the screen events that come in.</summary>
    IRxVal<bool> blockScreenEvents { get; }

    /// <summary>
    /// Called on a back click. True when the screen dealt with it itself; false lets the screen
    /// controller go back to the previous screen.
    /// </summary>
    bool handleBack();
    /// <summary>Called when the screen is shown.</summary>
    void onEnter();
    /// <summary>Called when another screen is shown in its place.</summary>
    void onLeave();
  }

  public interface IScreen<ScreenEnum> : IScreen {
    ScreenEnum screenType { get; }

    /// <summary>
    /// Asked when the screen is left for <paramref name="newScreen"/>: false means back does not
    /// return to this screen, and it is disposed.
    /// </summary>
    bool recordInHistory(IScreen<ScreenEnum> newScreen);
  }

  public static class IScreenExts {
    /// <summary>The name that analytics and ads know the screen by: its base screen name.</summary>
    public static string analyticsScreenName(this IScreen screen) => screen.baseScreenName;
  }

  /// <summary>A scene that is loaded while its screen is in use and unloaded when it is not.</summary>
  public interface IScreenAssociatedScene {
    /// <summary>The name that the scene was loaded by.</summary>
    string sceneName { get; }
  }
}
