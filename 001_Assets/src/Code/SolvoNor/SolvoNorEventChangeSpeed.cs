/*
 * Fires as an event that gives every SolvoNorHeroCar on the play screen a new speed. OnValidate
 * and Reset keep the serialized speed at zero or above.
 */
using Assets.Code.Cars;
using Assets.Code.Screens;
using Assets.modules.code_events.Events;
using com.beltelor.LORVARELLib.Components.Interfaces;
using com.beltelor.LORVARELLib.Logger;
using UnityEngine;

namespace Assets.Code.SolvoNor {
  public class SolvoNorEventChangeSpeed : CodeEvent, IMB_OnValidate {
    [SerializeField] private float speed = 0.0f;

    public override void onEvent() {
      foreach (var carInstance in PlayScreen.carInstance) {
        if (carInstance is SolvoNorHeroCar carPhysics) {
          carPhysics.changeSpeed(speed);
        }
        else {
          // A car of any other type keeps its speed, and an error is logged.
          Log.d.error($"Wrong car physics, should be {"SolvoNorHeroCar"}");
        }
      }
    }
    
    public void OnValidate() {
      resetSpeed();
    }
    
    protected override void Reset() {
      base.Reset();
      resetSpeed();
    }
    
    private void resetSpeed() {
      // A value such as -3 entered in the inspector becomes 0.
      if(speed < 0f) speed = 0f;
    }
  }
}
