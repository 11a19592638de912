namespace Assets.Code.Cars {
  /// <summary>How the player drives the car at a moment: gas, brake or neither, and the tilt, -1 to 1.</summary>
  public struct CarInput {
    public readonly BaseCar.DriveMode driveMode;
    public readonly float tilt;

    public CarInput(BaseCar.DriveMode driveMode, float tilt) {
      this.driveMode = driveMode;
      this.tilt = tilt;
    }
  }
}
