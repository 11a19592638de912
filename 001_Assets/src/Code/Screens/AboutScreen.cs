using Assets.Code.Screens.enums;
using Assets.Code.Screens.Events;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.dispose;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;

namespace Assets.Code.Screens {
  /// <summary>The about screen, opened from the settings; each flavor's has its own type.</summary>
  public abstract class AboutScreen : ScreenBehaviour {
    public abstract OneOf<AboutScreenFKR, AboutScreenEltanix, AboutScreenWelvetec> asSubtype { get; }

    /// <summary>Its subscriptions live in <see cref="tracker"/> until the screen is disposed; back returns to the screen before.</summary>
    public class Init : DefaultScreen, GameUsableScreen {
      readonly AboutScreen backing;
      protected readonly DisposableTracker tracker = new DisposableTracker();

      public Init(AboutScreen backing, IObserver<ScreenEvent> eventStream) : base(ScreensEnum.About) {
        this.backing = backing;
      }

      public override GameObject gameObject => backing.gameObject;
      public Option<IScreenWithCoinsView> asScreenWithCoinsView => F.none_;
      public void Dispose() => tracker.Dispose();
    }
  }

  public abstract class AboutScreenFKR : AboutScreen {}
  public abstract class AboutScreenEltanix : AboutScreen {}

  [System.Serializable] public class AboutScreenPrefab : TagPrefab<AboutScreenWelvetec> {}
}
