/*
 * Extends the about screen with a privacy-policy link and an optional promo image, wiring both in
 * the nested Init constructor. It also runs a stored back action at most once before falling back
 * to the base back handling.
 */
using System;
using JetBrains.Annotations;
using Assets.Code.Screens.Events;
using com.beltelor.LORVARELLib.dispose;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;
using UnityEngine.UI;
using com.beltelor.LORVARELLib.Components;

namespace Assets.Code.Screens {
  using com.beltelor.LORVARELLib.Reactive;
  public class AboutScreenWelvetec : AboutScreen {
    [SerializeField, NotNull] UIClickForwarder privacyPolicy;

    [SerializeField, NotNull] Image promoImage;

    public class Init : AboutScreen.Init {
      Option<Action> backAction = Option<Action>.None;
      public Init(
        AboutScreenWelvetec backing, IObserver<ScreenEvent> eventStream, Option<Sprite> maybePromoImage
      ) : base(backing, eventStream) {
        // The image is hidden when no sprite is given. The foreach runs only for Some, so the
        // sprite is assigned only then.
        backing.promoImage.gameObject.SetActive(maybePromoImage.isSome);
        foreach (var sprite in maybePromoImage) backing.promoImage.sprite = sprite;
        // Each click pushes an open-URL event tagged with the base screen name; the subscription
        // is tied to tracker.
        backing.privacyPolicy.onClick.subscribe(tracker, _ =>
          eventStream.push(new ScreenEventOpenUrl("http://playservice.example/service/privacy.html", baseScreenName))
        );
      }

      public override bool handleBack() {
        // A stored action is consumed: it runs, is cleared, and true is returned. Later presses go
        // to base.handleBack().
        if (backAction.valueOut(out var action)) {
          action();
          backAction = Option<Action>.None;
          return true;
        }
        return base.handleBack();
      }
    }

    AboutScreenWelvetec() { }

    /// <summary>
    /// Returns itself as the third case of the subtype union.
    /// </summary>
    public override OneOf<AboutScreenFKR, AboutScreenEltanix, AboutScreenWelvetec> asSubtype => this;
  }
}
