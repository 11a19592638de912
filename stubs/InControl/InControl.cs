// Stand-in for the InControl Unity package: named player actions bound to controller inputs. No
// controller is connected here, so no action is ever pressed.
using System.Collections.Generic;

namespace InControl {
  /// <summary>An input control's value (0..1) and whether it is pressed, now and on the last update.</summary>
  public abstract class OneAxisInputControl {
    public float Value { get; protected set; }
    public float LastValue { get; protected set; }
    public float LowerDeadZone { get; set; }
    public float UpperDeadZone { get; set; } = 1;
    public float StateThreshold { get; set; } = 0.5f;

    public bool IsPressed => Value > StateThreshold;
    public bool WasPressed => IsPressed && !(LastValue > StateThreshold);
    public bool WasReleased => !IsPressed && LastValue > StateThreshold;
    public bool HasChanged => Value != LastValue;

    public static implicit operator bool(OneAxisInputControl control) => control != null && control.IsPressed;
    public static implicit operator float(OneAxisInputControl control) => control?.Value ?? 0;
  }

  public class PlayerActionSet {
    readonly List<PlayerAction> actions = new List<PlayerAction>();

    public IList<PlayerAction> Actions => actions.AsReadOnly();
    public bool Enabled { get; set; } = true;

    public PlayerAction CreatePlayerAction(string name) => new PlayerAction(name, this);

    internal void add(PlayerAction action) => actions.Add(action);

    public PlayerAction this[string actionName] => actions.Find(a => a.Name == actionName);
  }

  public class PlayerAction : OneAxisInputControl {
    public PlayerAction(string name, PlayerActionSet owner) {
      Name = name;
      Owner = owner;
      owner.add(this);
    }

    public string Name { get; }
    public PlayerActionSet Owner { get; }
    public bool Enabled { get; set; } = true;
  }

  /// <summary>The connected controllers: none here.</summary>
  public static class InputManager {
    public static IList<InputDevice> Devices { get; } = new List<InputDevice>().AsReadOnly();
  }

  public class InputDevice {}
}
