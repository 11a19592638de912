using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using com.beltelor.LORVARELLib.validations;
using JetBrains.Annotations;
using unity_setting_handles;
using UnityEngine;

namespace Assets.Code.Cars {
  /// <summary>
  /// A car driven by its wheels' motors: gas turns them forward, the brake backward, and the tilt
  /// turns the body. It tells of wheelies (one wheel on the ground) and of full turns in the air.
  /// </summary>
  public class BaseCarWithWheels : BaseCar {
    [System.Serializable]
    public struct Wheel {
      public HingeJoint2D joint;
      public CircleCollider2D collider;
    }

    /// <summary>The back wheel first, the front wheel last.</summary>
    [SerializeField, NotNull, NonEmpty] Wheel[] _wheels;
    [SerializeField] float _maxSpeed = 1500, tiltTorque = 20;

    readonly Subject<Tpl<bool, uint>> _flipPerformed = new Subject<Tpl<bool, uint>>();
    /// <summary>Whether it was a back flip, and how many turns the car has made in this jump.</summary>
    public IObservable<Tpl<bool, uint>> flipPerformed => _flipPerformed;

    readonly IRxRef<WheelieState> _wheelieState = RxRef.a(WheelieState.NONE);
    public IRxVal<WheelieState> wheelieState => _wheelieState;

    float airRotation, lastRotation;
    uint flips;

    public override Option<ICarUsingLevelNumber> asCarUsingLevelNumber => F.none_;
    public override Option<IDash> asDash => F.none_;
    protected override DriveMode lastDriveMode { get; set; }
    public override float maxSpeed { get => _maxSpeed; set => _maxSpeed = value; }
    public override float getCurrentSpeedRatio() => Mathf.Clamp01(Mathf.Abs(_wheels[0].joint.jointSpeed) / _maxSpeed);

    public void init(bool autoEmmitPhysicsPoints, Option<PlayerCarSpecificInitData> playerCar) {
      maybePlayerCar = playerCar;
      lastRotation = body.rotation;
      init(autoEmmitPhysicsPoints);
    }

    public override void updatePhysics(DriveMode driveMode, float tilt = 0.0f) {
      foreach (var wheel in _wheels) {
        wheel.joint.useMotor = driveMode != DriveMode.Nothing;
        var motor = wheel.joint.motor;
        // Wheels roll forward, to the right, at a negative speed.
        motor.motorSpeed = driveMode == DriveMode.Forward ? -_maxSpeed : _maxSpeed;
        wheel.joint.motor = motor;
      }
      // Tilting right leans the car forward, clockwise.
      body.AddTorque(-tilt * tiltTorque);

      var back = grounded(_wheels[0]);
      var front = grounded(_wheels[_wheels.Length - 1]);
      _wheelieState.value = back == front ? WheelieState.NONE : back ? WheelieState.BACK : WheelieState.FRONT;
      var rotation = body.rotation;
      if (back || front) {
        airRotation = 0;
        flips = 0;
      }
      else {
        airRotation += Mathf.DeltaAngle(lastRotation, rotation);
        // Counter-clockwise, nose up and over, is a back flip.
        if (Mathf.Abs(airRotation) >= 360) {
          var backflip = airRotation > 0;
          airRotation -= backflip ? 360 : -360;
          _flipPerformed.push(F.t(backflip, ++flips));
        }
      }
      lastRotation = rotation;
    }

    static bool grounded(Wheel wheel) => wheel.collider.IsTouchingLayers(Layers.Terrain.mask);
  }
}
