using Assets.Code.Cars;
using Assets.Code.Screens.Bindings;
using Assets.Code.Screens.Factories;
using Code.Screens.PlayUI;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using com.beltelor.LORVARELLib.Utilities;
using JetBrains.Annotations;
using UnityEngine;
using static com.beltelor.ObroVia.Components.Controller.InputController;

namespace Assets.Code.Screens.PlayUI {
  public abstract class StandardPlayUIBase : PlayUI {
    public enum HealthBindingState : byte { Enabled, Disabled }
  }

  /// <summary>
  /// The play UI of a car: the gas and the brake, held to drive forward or back, the tilt buttons
  /// where the UI has them, and the car's health where the UI shows it and the car has one.
  /// </summary>
  public class StandardPlayUI : StandardPlayUIBase {
    [SerializeField, NotNull] GameObject _goButton, _goButtonImage, _brakeButton;
    [SerializeField, NotNull] DualButtonOption _tilt = new DualButtonOption();
    [SerializeField, NotNull] UnityOptionHealthBinding _health = new UnityOptionHealthBinding();

    public GameObject goButtonImageGO => _goButtonImage;

    public class Init : PlayUI.Init {
      readonly PlayUIButton go, brake;
      readonly Option<DualButtonModule.Init> tilt;
      readonly IRxRef<ButtonState>
        goOverride = RxRef.a(ButtonState.Enabled), brakeOverride = RxRef.a(ButtonState.Enabled),
        tiltOverride = RxRef.a(ButtonState.Enabled);
      readonly IRxRef<HealthBindingState> healthState = RxRef.a(HealthBindingState.Enabled);

      public Init(StandardPlayUI backing, StandardPlayUIParameters parameters) : base(
        backing, parameters.car, parameters.graphicStyle, parameters.pausePanel, parameters.actionsEnabled,
        parameters.dialogFactory
      ) {
        IRxVal<ButtonState> state(IRxVal<ButtonState> fromPlayScreen, IRxVal<ButtonState> fromOverride) =>
          RxValOps.zip(_pauseState, fromPlayScreen, fromOverride, decideButtonState);
        var goState = state(parameters.goEnabled, goOverride);
        var brakeState = state(parameters.actionsEnabled, brakeOverride);
        go = new PlayUIButton(backing, new[] { backing._goButton }, new[] { playerActions.next }, isActive: () => goState.value.isEnabled());
        brake = new PlayUIButton(
          backing, new[] { backing._brakeButton }, new[] { playerActions.previous }, isActive: () => brakeState.value.isEnabled()
        );
        tilt = createTilt(backing, backing._tilt, state(parameters.tiltEnabled, tiltOverride), () => true, backing.transform);
        foreach (var healthBinding in backing._health.value) {
          foreach (var health in parameters.healthOpt) healthBinding.init(health.currentHealth);
          healthState.subscribe(tracker, s => healthBinding.setActive(parameters.healthOpt.isSome && s == HealthBindingState.Enabled));
        }
      }

      /// <summary>Gas wins over the brake while both are held.</summary>
      public override CarInput carInput => new CarInput(
        go.isDown ? BaseCar.DriveMode.Forward : brake.isDown ? BaseCar.DriveMode.Backward : BaseCar.DriveMode.Nothing,
        tilt.fold(0f, t => t.value)
      );

      /// <summary>Sets what this play UI itself allows of the controls, on top of what the play screen allows.</summary>
      public void overrideControlsState(ButtonState go, ButtonState brake, ButtonState tilt, HealthBindingState health) {
        goOverride.value = go;
        brakeOverride.value = brake;
        tiltOverride.value = tilt;
        healthState.value = health;
      }
    }
  }

  /// <summary>What a play screen gives its play UI.</summary>
  public class StandardPlayUIParameters {
    public readonly BaseCar car;
    public readonly UnityOptionGraphicStyle graphicStyle;
    public readonly PausePanelBinding pausePanel;
    public readonly DialogFactory dialogFactory;
    /// <summary>What the play screen allows of the actions, of the gas and of the tilt.</summary>
    public readonly IRxVal<PlayUI.ButtonState> actionsEnabled, goEnabled, tiltEnabled;
    public readonly Option<HealthManager> healthOpt;

    public StandardPlayUIParameters(
      BaseCar car, UnityOptionGraphicStyle graphicStyle, PausePanelBinding pausePanel, DialogFactory dialogFactory,
      IRxVal<PlayUI.ButtonState> actionsEnabled, IRxVal<PlayUI.ButtonState> goEnabled,
      IRxVal<PlayUI.ButtonState> tiltEnabled, Option<HealthManager> healthOpt
    ) {
      this.car = car;
      this.graphicStyle = graphicStyle;
      this.pausePanel = pausePanel;
      this.dialogFactory = dialogFactory;
      this.actionsEnabled = actionsEnabled;
      this.goEnabled = goEnabled;
      this.tiltEnabled = tiltEnabled;
      this.healthOpt = healthOpt;
    }
  }
}
