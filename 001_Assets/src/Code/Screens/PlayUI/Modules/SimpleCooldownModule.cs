/*
 * Plugs a fixed cooldown length and an event stream into the cooldown base: the base's fire hook
 * becomes a unit pushed to onClick subscribers, and its length query returns the duration given to
 * the constructor.
 */
using System;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using InControl;
using static Assets.Code.Screens.PlayUI.Modules.CooldownModule;

namespace Assets.Code.Screens.PlayUI.Modules {
  using com.beltelor.LORVARELLib.Reactive;
  public class SimpleCooldownModule : CooldownModule.Init {
    public IObservable<Unit> onClick { get => _onClick; }
    private readonly Subject<Unit> _onClick = new Subject<Unit>();

    private readonly Duration cooldown;

    public SimpleCooldownModule(
      CooldownModule backing,
      IRxVal<bool> actionsActive,
      PlayerAction controllerAction,
      Duration cooldown,
      bool filledOnStart = false
    ) : base(backing, actionsActive, controllerAction, filledOnStart) {
      this.cooldown = cooldown;
    }

    /// <summary>
    /// Each fire pushes one unit to onClick, so subscribers get no payload.
    /// </summary>
    protected override void fire() => _onClick.push(F.unit);

    protected override float getCooldown() => cooldown.seconds;
  }
}
