using Assets.Code.Screens.enums;
using Assets.modules.screen_controller;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;

namespace Assets.Code.Screens {
  /// <summary>
  /// A screen whose game object is active while it is shown. Back is left to the screen
  /// controller, the screen is recorded in the history and it shows the menu background and the
  /// back button, unless a subclass says otherwise.
  /// </summary>
  public abstract class DefaultScreen : IScreen<ScreensEnum> {
    public ScreensEnum screenType { get; }
    public string baseScreenName => screenType.ToString();
    /// <summary>Set by the screen while the screen events pushed to the controller are to be dropped.</summary>
    protected readonly IRxRef<bool> _blockScreenEvents = RxRef.a(false);
    public IRxVal<bool> blockScreenEvents => _blockScreenEvents;

    public virtual GameObject gameObject { get; protected set; }

    protected DefaultScreen(ScreensEnum screenType, GameObject gameObject = null) {
      this.screenType = screenType;
      this.gameObject = gameObject;
    }

    public virtual Option<IScreenAssociatedScene> associatedScene => F.none<IScreenAssociatedScene>();
    public virtual bool useBackground => true;
    public virtual bool backButtonEnabled => true;

    public virtual bool handleBack() => false;
    public virtual bool recordInHistory(IScreen<ScreensEnum> newScreen) => true;

    public virtual void onEnter() => gameObject.SetActive(true);
    public virtual void onLeave() => disable();
    public virtual void disable() => gameObject.SetActive(false);

    public override string ToString() => $"{GetType().Name}({baseScreenName})";
  }
}
