using UnityEngine;

namespace Assets.Code.Cars {
  /// <summary>Drives a car forward by itself once it is told to go.</summary>
  public class CarAutoPlay : MonoBehaviour {
    public BaseCar car;
    public bool go;

    void Start() => car.input = () => new CarInput(go ? BaseCar.DriveMode.Forward : BaseCar.DriveMode.Nothing, 0);
  }
}
