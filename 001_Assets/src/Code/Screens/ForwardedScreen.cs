using Assets.Code.Screens.enums;
using Assets.modules.screen_controller;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;

namespace Assets.Code.Screens {
  /// <summary>
  /// A screen that shows <see cref="backing"/> and behaves as it does, so one built screen can be
  /// shown as a new screen object on each visit.
  /// </summary>
  public abstract class ForwardedScreen<A> : IScreen<ScreensEnum> where A : DefaultScreen {
    protected readonly A backing;

    protected ForwardedScreen(A backing) { this.backing = backing; }

    public ScreensEnum screenType => backing.screenType;
    public string baseScreenName => backing.baseScreenName;
    public GameObject gameObject => backing.gameObject;
    public IRxVal<bool> blockScreenEvents => backing.blockScreenEvents;
    public virtual Option<IScreenAssociatedScene> associatedScene => backing.associatedScene;
    public virtual bool useBackground => backing.useBackground;
    public virtual bool backButtonEnabled => backing.backButtonEnabled;

    public virtual bool handleBack() => ((IScreen) backing).handleBack();
    public virtual bool recordInHistory(IScreen<ScreensEnum> newScreen) =>
      ((IScreen<ScreensEnum>) backing).recordInHistory(newScreen);
    public virtual void onEnter() => ((IScreen) backing).onEnter();
    public virtual void onLeave() => ((IScreen) backing).onLeave();

    public override string ToString() => $"{GetType().Name}({backing})";
  }
}
