using com.beltelor.LORVARELLib.Components.Interfaces;
using Assets.Code.Cars.Customizable;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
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

    /// <summary>A car's look (its sprites in the given parts) and what it has as the player's car.</summary>
    public struct CarInitData {
      public readonly CarSprites sprites;
      public readonly PartsForSingleCar parts;
      public readonly CarMaterialFactory carMaterialFactory;
      public readonly Option<PlayerCarSpecificInitData> playerCar;

      public CarInitData(
        CarSprites sprites, PartsForSingleCar parts, CarMaterialFactory carMaterialFactory,
        Option<PlayerCarSpecificInitData> playerCar
      ) {
        this.sprites = sprites;
        this.parts = parts;
        this.carMaterialFactory = carMaterialFactory;
        this.playerCar = playerCar;
      }
    }

    [SerializeField, NotNull] Rigidbody2D _body;
    public Rigidbody2D body => _body;

    /// <summary>Read on every physics step; the car stands still until the play UI gives its own.</summary>
    public System.Fn<CarInput> input = () => new CarInput(DriveMode.Nothing, 0);

    public Option<PlayerCarSpecificInitData> maybePlayerCar { get; protected set; } = F.none_;

    bool autoEmmitPhysicsPoints;

    readonly Subject<Collision2D> _collisionEnters = new Subject<Collision2D>();
    public IObservable<Collision2D> collisionEnters => _collisionEnters;

    void OnCollisionEnter2D(Collision2D collision) => _collisionEnters.push(collision);

    public abstract Option<ICarUsingLevelNumber> asCarUsingLevelNumber { get; }
    public abstract Option<IDash> asDash { get; }
    protected abstract DriveMode lastDriveMode { get; set; }
    public abstract float maxSpeed { get; set; }
    public abstract float getCurrentSpeedRatio();
    public abstract void updatePhysics(DriveMode driveMode, float tilt = 0.0f);

    /// <summary>Without autoEmmitPhysicsPoints the car drives only when its owner calls updatePhysics.</summary>
    protected void init(bool autoEmmitPhysicsPoints) => this.autoEmmitPhysicsPoints = autoEmmitPhysicsPoints;

    /// <summary>With init data, the car's look is put on its body.</summary>
    public void init(bool autoEmmitPhysicsPoints, Option<CarInitData> data) {
      foreach (var d in data)
        Instantiate(d.sprites, body.transform, false).spawnCarParts(
          new CarSprites.LoaderArgs(d.parts, F.none<com.beltelor.LORVARELLib.Data.UnityLayer>(), d.carMaterialFactory)
        );
      maybePlayerCar = data.flatMap(d => d.playerCar);
      init(autoEmmitPhysicsPoints);
    }

    public void FixedUpdate() {
      if (!autoEmmitPhysicsPoints) return;
      var current = input();
      updatePhysics(current.driveMode, current.tilt);
      lastDriveMode = current.driveMode;
    }
  }
}
