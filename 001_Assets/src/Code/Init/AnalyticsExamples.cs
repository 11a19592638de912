/*
 * Defines analytics events that each carry a fixed eventName and the fields captured at
 * construction. Each event turns those fields into the shape its interfaces ask for: a GAEvent, a
 * Firebase dictionary whose values are string, long or double, and a Flurry dictionary of strings.
 * AE_UnlockedByUser is an abstract base that builds the method, success and price parameters; the
 * car and part subclasses start from the base dictionaries and chain extra keys onto them. The
 * remaining classes implement only the Firebase interface, with fixed keys.
 */
using System.Collections.Generic;
using com.beltelor.GoogleAnalytics;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.ObroVia.firebase.analytics;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Data.typeclasses;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using Assets.modules.legal_gates;
using System;

namespace Assets.Code.Init {
  public class AE_UIButtonClick : IConvertableToGAEvent, IFirebaseEvent, IFlurryEvent {
    public readonly string buttonName;
    public readonly Option<string> context;

    public string eventName { get { return "ui_button_click"; } }

    public AE_UIButtonClick(string buttonName, string context = null) {
      this.buttonName = buttonName;
      // F.opt turns a null or omitted context into an empty Option, so the optional-add calls
      // below can leave the key out instead of storing null.
      this.context = F.opt(context);
    }

    /// <summary>
    /// An absent context reaches GA as null through getOrNull, and the button name is always passed
    /// last.
    /// </summary>
    public GAEvent toGA() { return new GAEvent(eventName, context.getOrNull(), buttonName); }

    public IDictionary<string, OneOf<string, long, double>> firebaseParams() {
      return FirebaseEvent.createEmptyParams()
      .addAnd("button_name", buttonName.firebaseParam())
      .addOptAnd("context", context.map(_ => _.firebaseParam()));
    }

    public IDictionary<string, string> flurryParams() {
      return FlurryEvent.createEmptyParams().addAnd("button_name", buttonName)
      .addOptAnd("context", context);
    }
  }

  public class AE_WorldSelected : IConvertableToGAEvent, IFirebaseEvent, IFlurryEvent {
    public readonly string world;
    public readonly bool locked;

    public string eventName { get { return "world_selected"; } }

    public AE_WorldSelected(string world, bool locked) {
      this.world = world;
      this.locked = locked;
    }

    /// <summary>
    /// The lock state is folded into the second GA argument; for example, locked = true with world
    /// "w1" gives ("world_selected", "selected_locked", "w1").
    /// </summary>
    public GAEvent toGA() { return new GAEvent(eventName, locked ? "selected_locked" : "selected_unlocked", world); }

    public IDictionary<string, OneOf<string, long, double>> firebaseParams() {
      return FirebaseEvent.createEmptyParams()
      .addAnd("world", world.firebaseParam())
      .addAnd("locked", locked.ToString().firebaseParam());
    }

    public IDictionary<string, string> flurryParams() {
      return FlurryEvent.createEmptyParams()
      .addAnd("world", world)
      .addAnd("locked", locked.ToString());
    }
  }

  public class AE_CarSelected : IConvertableToGAEvent, IFirebaseEvent, IFlurryEvent {
    public readonly string car;

    public string eventName { get { return "car_selected"; } }

    public AE_CarSelected(string car) {
      this.car = car;
    }

    public GAEvent toGA() { return new GAEvent(eventName, "selected", car); }

    public IDictionary<string, OneOf<string, long, double>> firebaseParams() {
      return FirebaseEvent.createEmptyParams().addAnd("car", car.firebaseParam());
    }

    public IDictionary<string, string> flurryParams() {
      return FlurryEvent.createEmptyParams().addAnd("car", car);
    }
  }

  /// <summary>
  /// Both strings are required and go unchanged into the GA event and into both parameter
  /// dictionaries.
  /// </summary>
  public class AE_NotEnoughCoins : IConvertableToGAEvent, IFirebaseEvent, IFlurryEvent {
    public readonly string context;
    public readonly string contextItem;

    public string eventName { get { return "not_enough_coins"; } }

    public AE_NotEnoughCoins(string context, string contextItem) {
      this.context = context;
      this.contextItem = contextItem;
    }

    public GAEvent toGA() { return new GAEvent(eventName, context, contextItem); }

    public IDictionary<string, OneOf<string, long, double>> firebaseParams() {
      return FirebaseEvent.createEmptyParams()
      .addAnd("context", context.firebaseParam())
      .addAnd("context_item", contextItem.firebaseParam());
    }

    public IDictionary<string, string> flurryParams() {
      return FlurryEvent.createEmptyParams().addAnd("context", context)
      .addAnd("context_item", contextItem);
    }
  }

  /// <summary>
  /// Subclasses supply only eventName and extra keys; they override the virtual builders and chain
  /// onto base.firebaseParams() and base.flurryParams(). The name field is not written by the base
  /// builders, so each subclass adds it under its own key.
  /// </summary>
  public abstract class AE_UnlockedByUser : IConvertableToGAEvent, IFirebaseEvent, IFlurryEvent {
    public abstract string eventName { get; }

    public readonly string name;
    public enum Method : byte { Coins = 0x00, RewardedAd = 0x1 }
    public readonly Method method;
    public readonly bool successful;
    public readonly int price;

    public AE_UnlockedByUser(bool successful, int price, Method method, string name) {
      this.successful = successful;
      this.price = price;
      this.method = method;
      this.name = name;
    }

    public GAEvent toGA() {
        // For example, method RewardedAd with successful = false gives the second GA argument
        // "rewarded failure", and name as the third.
        return new GAEvent(eventName, Str.s(method, Method_.str) + " " + (successful ? "success" : "failure"), name);
    }

    public virtual IDictionary<string, OneOf<string, long, double>> firebaseParams() {
      return FirebaseEvent.createEmptyParams()
      .addAnd("method", Str.s(method, Method_.str).firebaseParam())
      .addAnd("successful", Str.s(successful).firebaseParam())
      .addAnd("price", price.toLong().firebaseParam());
    }

    public virtual IDictionary<string, string> flurryParams() {
      // Flurry takes only strings, so method, the success flag and the price all pass through
      // Str.s.
      return FlurryEvent.createEmptyParams().addAnd("method", Str.s(method, Method_.str))
      .addAnd("successful", Str.s(successful))
      .addAnd("price", Str.s(price));
    }

    /// <summary>
    /// Every builder above uses this mapping; a byte cast to Method that is neither 0 nor 1 throws
    /// ArgumentOutOfRangeException, so toGA and both parameter builders would throw as well.
    /// </summary>
    public static class Method_ {
      public static readonly Str<Method> str = new Str.LambdaStr<Method>(m => {
        switch (m) {
          case Method.Coins: return "coins";
          case Method.RewardedAd: return "rewarded";
          default: throw new ArgumentOutOfRangeException("m", m, null);
        }
      });
    }
  }

  public class AE_CarUnlockedByUser : AE_UnlockedByUser {
    public override string eventName { get { return "car_unlocked_by_user"; } }

    /// <summary>
    /// When present, Firebase receives it as milliseconds (a long) and Flurry receives the Str.s
    /// text of the Duration; when empty, the key is omitted.
    /// </summary>
    private readonly Option<Duration> timeRemaining;

    public AE_CarUnlockedByUser(
      bool successful, Option<Duration> timeRemaining, int price, Method method, string name
    ) : base(successful, price, method, name) {
      this.timeRemaining = timeRemaining;
    }

    public override IDictionary<string, OneOf<string, long, double>> firebaseParams() {
      return base.firebaseParams()
      .addAnd("car_name", name.firebaseParam())
      .addOptAnd("time_remaining", timeRemaining.map(_ => _.millis.toLong().firebaseParam()));
    }

    public override IDictionary<string, string> flurryParams() {
      return base.flurryParams().addAnd("car_name", name)
      .addOptAnd("time_remaining", timeRemaining.map(Str.s));
    }
  }

  public class AE_PartUnlockedByUser : AE_UnlockedByUser {
    public override string eventName { get { return "part_unlocked_by_user"; } }

    private readonly string partTab;
    private readonly string partTitle;

    public AE_PartUnlockedByUser(
      bool successful, int price, Method method, string name, string partTab, string partTitle
    )
    : base(successful, price, method, name) {
      this.partTab = partTab;
      this.partTitle = partTitle;
    }

    public override IDictionary<string, OneOf<string, long, double>> firebaseParams() {
      return base.firebaseParams()
      .addAnd("part_id", name.firebaseParam())
      .addAnd("part_tab", partTab.firebaseParam())
      .addAnd("part_title", partTitle.firebaseParam());
    }

    public override IDictionary<string, string> flurryParams() {
      return base.flurryParams().addAnd("part_id", name)
      .addAnd("part_tab", partTab)
      .addAnd("part_title", partTitle);
    }
  }

  public partial class AE_UserOpenedAgreement : IFirebaseEvent {
    /// <summary>
    /// The type of the agreement panel that was opened, fixed at construction.
    /// </summary>
    private readonly RalletecLegalInfoBinding.InfoPanel.PanelType agreementType;

    public string eventName { get { return "Agreement"; } }

    public AE_UserOpenedAgreement(RalletecLegalInfoBinding.InfoPanel.PanelType agreementType) {
      this.agreementType = agreementType;
    }
  }

  /// <summary>
  /// Has no state, so every instance sends the same single parameter: key "Accept" with value
  /// "Accept".
  /// </summary>
  public class AE_Ralletec_UserConsentAccept : IFirebaseEvent {
    public string eventName { get { return "UserConsent_Accept"; } }

    public IDictionary<string, OneOf<string, long, double>> firebaseParams() {
      return FirebaseEvent.createEmptyParams()
      .addAnd("Accept", "Accept".firebaseParam());
    }
  }

  public class AE_Eltanix_FTUE : IFirebaseEvent {
    private readonly string action;

    public string eventName { get { return "FTUE"; } }

    public AE_Eltanix_FTUE(string action) {
      this.action = action;
    }

    public IDictionary<string, OneOf<string, long, double>> firebaseParams() {
      // The action string given to the constructor is sent unchanged under the key FTUETap.
      return FirebaseEvent.createEmptyParams()
      .addAnd("FTUETap", this.action.firebaseParam());
    }
  }
}
