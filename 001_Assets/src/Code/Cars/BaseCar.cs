using com.beltelor.LORVARELLib.Components.Interfaces;
using com.beltelor.LORVARELLib.Functional;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Code.Cars {
  /// <summary>
  /// A car on a level: its body and how it drives. Once initialised to do so, it reads its input on
  /// every physics step and drives by it.
  /// </summary>
  public abstract class BaseCar : MonoBehaviour, IMB_FixedUpdate {
    public enum DriveMode : byte { Nothing, Forward, Backward }
    public enum WheelieState : byte { NONE, BACK, FRONT }

    /// <summary>What the player's car has that others lack: its look, spawned on the body.</summary>
    public struct PlayerCarSpecificInitData {
      public readonly CarSprites sprites;

      public PlayerCarSpecificInitData(CarSprites sprites) { this.sprites = sprites; }
    }

    [SerializeField, NotNull] Rigidbody2D _body;
    public Rigidbody2D body => _body;

    /// <summary>Read on every physics step; the car stands still until the play UI gives its own.</summary>
    public System.Fn<CarInput> input = () => new CarInput(DriveMode.Nothing, 0);

    public Option<PlayerCarSpecificInitData> maybePlayerCar { get; protected set; } = F.none_;

    bool autoEmmitPhysicsPoints;

    public abstract Option<ICarUsingLevelNumber> asCarUsingLevelNumber { get; }
    public abstract Option<IDash> asDash { get; }
    protected abstract DriveMode lastDriveMode { get; set; }
    public abstract float maxSpeed { get; set; }
    public abstract float getCurrentSpeedRatio();
    public abstract void updatePhysics(DriveMode driveMode, float tilt = 0.0f);

    /// <summary>Without autoEmmitPhysicsPoints the car drives only when its owner calls updatePhysics.</summary>
    protected void init(bool autoEmmitPhysicsPoints) => this.autoEmmitPhysicsPoints = autoEmmitPhysicsPoints;

    public void FixedUpdate() {
      if (!autoEmmitPhysicsPoints) return;
      var current = input();
      updatePhysics(current.driveMode, current.tilt);
      lastDriveMode = current.driveMode;
    }
  }
}
