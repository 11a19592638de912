/*
 * Drives a side-scrolling runner character on top of BaseCar. Each physics step sets horizontal
 * velocity to a fixed speed, reads ground contact from a filtered trigger, and chooses Spine
 * animations on a single track. init has to run first, because it sets the speed and creates the
 * ground trigger that updatePhysics reads. jump records single and double jumps in a state that
 * updatePhysics clears on landing. initiateDeath sets a flag that stops horizontal motion and
 * blocks jumps. The camera settings are exposed read-only.
 */
using System;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Logger;
using Spine.Unity;
using UnityEngine;
using Assets.Code.Cars.components;
using Assets.Code.Cars.events;
using Assets.Code.Utils;
using Assets.modules.module_sounds;
using JetBrains.Annotations;
using UnityEngine.Audio;

namespace Assets.Code.Cars {
    public class SolvoNorHeroCar : BaseCar {
        [SerializeField] private float jumpForce;
        [SerializeField] private float heroSpeed;
        /// <summary>
        /// Its object receives a Trigger2DStay in init, and only colliders inside _groundLayerMask
        /// count as ground.
        /// </summary>
        [SerializeField][NotNull] private Collider2D groundTrigger;
        [SerializeField] private LayerMask _groundLayerMask;
        /*Animations*/
        [SerializeField] [SpineAnimation] private string deathAnimation;
        [SerializeField] [SpineAnimation] private string runningAnim;
        [SerializeField] [SpineAnimation] private string singleJumpAnim;
        [SerializeField] [SpineAnimation] private string doubleJumpAnim;
        [SerializeField] [SpineAnimation] private string inAirAnim;
        [SerializeField] [SpineAnimation] private string idleAnim;
        [SerializeField] [NotNull] private SkeletonAnimation anim;
        [SerializeField] [NotNull] private modules.module_sounds.SoundInfo _jumpSound;
        /// <summary>
        /// Stays null until init runs, so calling updatePhysics before init throws when it reads
        /// triggerActive.
        /// </summary>
        private Trigger2DStay groundedTrigger;
        
        [SerializeField] 
        private float _cameraCeilingBound = 5f;
        [SerializeField] 
        private float _cameraYaxisLerpSpeed = 1f;
        [SerializeField] 
        private Vector3 _cameraOffset = new Vector3(20f, 12f, -15f);

        [SerializeField, AdvancedInspector.Help(AdvancedInspector.HelpType.Info, "The delay during which player can still double jump after falling from the platform.")]
        private float fallJumpDelay = 0.2f;
        private bool dead;
        private bool grounded;
        private float currentSpeed;
        private enum JumpState { None, Single, Double }
        private JumpState jumpState = JumpState.None;
        /// <summary>
        /// Every animation call here uses Spine track 1, so each SetAnimation replaces whatever was
        /// playing there.
        /// </summary>
        private const int trackIndex = 1;
        private float lastTimeGrounded;
        /// <summary>
        /// Shared reference that other code can flip; while it is true, updatePhysics zeroes
        /// horizontal velocity and the idle animation is used instead of running.
        /// </summary>
        public Ref<bool> stayInPlace = Ref.a(false);
        private bool lastFrameStayedInPlace;

        public override Option<ICarUsingLevelNumber> asCarUsingLevelNumber => F.none_;
        public override Option<IDash> asDash => F.none_;

        protected override DriveMode lastDriveMode { get; set; }

        /// <summary>
        /// Max speed.
        /// </summary>
        public override float maxSpeed { get; set; }

        /// <summary>
        /// Returns a constant 1, whatever currentSpeed is.
        /// </summary>
        public override float getCurrentSpeedRatio() => 1;

        public void init() {
            currentSpeed = heroSpeed;
            // Speed is set before base.init, and the filter keeps triggerActive false unless a
            // collider on the ground layers is touching.
            groundedTrigger = groundTrigger.gameObject.EnsureComponent<Trigger2DStay>().withFilter(collision => _groundLayerMask.isInLayerMask(collision));
            base.init(autoEmmitPhysicsPoints: true);
        }

        /// <summary>
        /// Returns false when track 1 has no entry, so callers can tell "nothing playing" apart
        /// from a named animation.
        /// </summary>
        private bool getCurrentAnim(out Spine.Animation spineAnim) {
            spineAnim = anim.state.GetCurrent(trackIndex)?.animation;
            return spineAnim != null;
        }

        private string getAnimationName(bool stay) => stay ? idleAnim : runningAnim;

        private void setAnim(string animationToSet) => anim.state.SetAnimation(trackIndex, animationToSet, loop: true);

        public override void updatePhysics(DriveMode driveMode, float tilt = 0.0f) {
            var isGrounded = groundedTrigger.triggerActive;
            var stay = stayInPlace.value;
            // Only X is overwritten each step, so gravity and jump impulses keep control of Y.
            body.velocity = body.velocity.withX(dead || stay ? 0f : currentSpeed);
            // Scales the running cycle to speed, so currentSpeed 30 plays it twice as fast and 15
            // at normal rate; other animations run at 1, while an empty track also falls to the
            // speed ratio.
            anim.timeScale = getCurrentAnim(out var currentAnimation) && currentAnimation.name != runningAnim
                ? 1
                : currentSpeed / 15f;
            // Edge detection against last step's grounded value, so landed is true only on the
            // first grounded step after being airborne.
            var landed = !grounded && isGrounded;
            var startedMoving = lastFrameStayedInPlace && !stay;
            var stoppedMoving = !lastFrameStayedInPlace && stay;
            if (landed && !dead) {
                jumpState = JumpState.None;
                if (getCurrentAnim(out var currAnim)) {
                    var wantedAnimation = getAnimationName(stay);
                    // Skips setAnim when the wanted loop is already playing, which would restart
                    // it, and lets a double-jump clip finish instead of cutting it off on landing.
                    if (wantedAnimation != currAnim.name && currAnim.name != doubleJumpAnim) setAnim(wantedAnimation);
                }
                else setAnim(getAnimationName(stay));
            }

            // These compare with last step's stay value, so each switch fires once per change,
            // whether grounded or not.
            if (startedMoving) {
                anim.state.SetAnimation(trackIndex, runningAnim, loop: true);
            } else if (stoppedMoving) {
                anim.state.SetAnimation(trackIndex, idleAnim, loop: true);
            }

            // Recorded on every grounded frame, so fallJumpDelay counts from leaving the ground.
            if (isGrounded) lastTimeGrounded = Time.time;
            // Both values are stored for the next call's edge detection, so they must be written
            // after the checks above.
            grounded = isGrounded;
            lastFrameStayedInPlace = stay;
        }

        public void jump() {
            // A third press does nothing until landing resets jumpState to None.
            if (dead || jumpState == JumpState.Double) return;
            // Clearing vertical velocity first makes the impulse give the same rise whether the
            // character was falling or rising.
            body.velocity = body.velocity.withY(0);
            body.AddForce(Vector2.up * jumpForce, ForceMode2D.Impulse);
            switch (jumpState) {
                // With fallJumpDelay 0.2, pressing 0.3 s after leaving the ground without a jump
                // counts as the double jump.
                case JumpState.None when !grounded && Time.time - lastTimeGrounded > fallJumpDelay:
                    jumpState = JumpState.Double;
                    break;
                case JumpState.Single:
                    jumpState = JumpState.Double;
                    break;
                // Covers a grounded press and a press within fallJumpDelay of leaving the ground;
                // with a delay of 0.2, a press 0.1 s after leaving still counts as a single jump.
                default:
                    jumpState = JumpState.Single;
                    break;
            }
            _jumpSound.playIfSet();
            switch (jumpState) {
                case JumpState.None:
                    break;
                case JumpState.Single:
                    anim.state.SetAnimation(trackIndex, singleJumpAnim, loop: false);
                    // Queues the looping in-air animation on the same track after the jump clip.
                    anim.state.AddAnimation(trackIndex, inAirAnim, loop: true, 0.0f);
                    break;
                case JumpState.Double:
                    anim.state.SetAnimation(trackIndex, doubleJumpAnim, loop: false);
                    anim.state.AddAnimation(trackIndex, inAirAnim, loop: true, 0.0f);
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        public void initiateDeath() {
            // Nothing in this class clears dead, so the character stays halted and cannot jump
            // from here on.
            dead = true;
            anim.state.SetAnimation(trackIndex, deathAnimation, loop:false);
        }

        /// <summary>
        /// Takes effect on the next updatePhysics call, through both the velocity and the running
        /// animation's time scale.
        /// </summary>
        public void changeSpeed(float speed) => currentSpeed = speed;

        /// <summary>
        /// Read-only access to the serialized camera settings, for use outside this class.
        /// </summary>
        public float cameraCeilingBound => _cameraCeilingBound;
        public float cameraYaxisLerpSpeed => _cameraYaxisLerpSpeed;
        public Vector3 cameraOffset => _cameraOffset;

    }
}
