/*
 * Counts fixed steps in which the body touches enemy or enemy-wheel layers. After collisionFrames
 * consecutive such steps it hides floaters and shows triggers, and it restores both once
 * disabledFrames steps pass and triggers touch no enemy.
 */
using unity_setting_handles;
using UnityEngine;

namespace Assets.Code.Cars {
  public class CollisionWithEnemyDisabler : MonoBehaviour {
    readonly int layerMask = Layers.Enemy_Wheel.mask | Layers.Enemy.mask;
    public Rigidbody2D body;
    public GameObject floaters;
    public Rigidbody2D triggers;
    public int collisionFrames;
    public int disabledFrames;
    bool disabled;
    int disabledFor;
    int collidingFor;

    internal void FixedUpdate() {
      if (!disabled) {
        if (body.IsTouchingLayers(layerMask)) {
          collidingFor++;
          if (collidingFor >= collisionFrames) changeState(disable: true);
        }
        else {
          // Contact must be unbroken, so a single step without contact restarts the count.
          collidingFor = 0;
        }
      }
      else {
        disabledFor++;
        if (disabledFor >= disabledFrames) {
          // After the minimum wait, the disabled state holds for as long as triggers still overlap
          // an enemy.
          if (!triggers.IsTouchingLayers(layerMask))
            changeState(disable: false);
        }
      }
    }

    void changeState(bool disable) {
      disabled = disable;
      disabledFor = 0;
      collidingFor = 0;
      floaters.SetActive(!disable);
      triggers.gameObject.SetActive(disable);
    }
  }
}
