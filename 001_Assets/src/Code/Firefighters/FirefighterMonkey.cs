/*
 * Moves a physics body through three states in FixedUpdate. It runs right, stops near the cannon's
 * target to spray, then turns and heads left. Time since start is counted every step, and once it
 * passes activeTime the state becomes RETURNING from any state. Running switches to ACTIVE when
 * the cannon has a target after 0.5 seconds, and it remembers that target. Losing the target, or
 * the target changing, also leads to RETURNING. Nothing ever leaves RETURNING.
 */
using UnityEngine;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Extensions;

namespace Assets.Code.Firefighters {
  class FirefighterMonkey : MonoBehaviour {
    public float maxSpeed = 20, force = 10, activeTime = 5, brakeRatio = 1, walkDistanceFromFire = 17;
    public Rigidbody2D body;
    public FirefighterCannon cannon;
    private enum State { RUNNING, ACTIVE, RETURNING }
    private State curState = State.RUNNING;
    private float timeElapsed;
    private Collider2D cannonTarget;

    internal void Start() {
      cannon.init(body, true);
    }

    private void changeState(State nextState) {
      // The early return makes each entry action run once; without it the RETURNING flip would
      // repeat on every step after activeTime.
      if (nextState == curState) return;
      curState = nextState;
      switch(nextState) {
        case State.RUNNING:
          break;
        case State.ACTIVE:
          cannonTarget = cannon.activeTarget;
          break;
        case State.RETURNING:
          var scale = transform.localScale;
          scale.x *= -1;
          transform.localScale = scale;
          gameObject.setLayerRecursively((int) unity_setting_handles.Layers.Enemy);
          break;
      }
    }

    internal void FixedUpdate() {
      timeElapsed += Time.fixedDeltaTime;
      if (timeElapsed > activeTime) {
        changeState(State.RETURNING);
      }
      if (curState == State.RUNNING) {
        goForward();
        // A target seen at 0.3 s is ignored until the first step past 0.5 s.
        if (cannon.activeTarget && timeElapsed > 0.5f) {
          changeState(State.ACTIVE);
        }
        // This runs even on the step that just switched to ACTIVE, so the cannon first turns on
        // the next step.
        cannon.enableCannon(false);
      } else if (curState == State.ACTIVE) {
        cannon.enableCannon(true);
        if (!cannon.activeTarget || cannon.activeTarget != cannonTarget) {
          changeState(State.RETURNING);
        }
        else {
          // With the default of 17, a fire at x=30 and the monkey at x=10 gives 20, so it walks
          // on; at x=14 it gives 16, so it brakes.
          if (cannon.activeTarget.transform.position.x - transform.position.x > walkDistanceFromFire) {
            goForward();
          }
          else {
            stop();
          }
        }
      } else if (curState == State.RETURNING) {
        cannon.enableCannon(false);
        if (body.velocity.x > -maxSpeed) {
          body.AddForce(new Vector2(-force, 0));
        }
      } 
    }

    private void stop() {
      // The brake force is opposite to the current x velocity and scaled by brakeRatio.
      body.AddForce(new Vector2(-body.velocity.x * brakeRatio, 0));
    }

    private void goForward() {
      // The force is added only while speed is below maxSpeed, so one step's push can carry it
      // slightly past the cap.
      if (body.velocity.x < maxSpeed) {
        body.AddForce(new Vector2(force, 0));
      }
    }
  }
}
