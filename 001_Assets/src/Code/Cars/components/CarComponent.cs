/*
 * Base for car parts that receive the body, computed max speed, drive mode and tilt.
 */
using UnityEngine;

namespace Assets.Code.Cars.components
{
    public abstract class CarComponent : MonoBehaviour
    {
        public abstract void fixedUpdate(Rigidbody2D body, float calculatedMaxSpeed, BaseCar.DriveMode driveMode,
            float tilt);
    }
}
