/*
 * Drives a wheel's particle effect from its ground contacts. Start gets the particle system from
 * the subclass and subscribes to collision enter and stay events on the wheel joint's object. Each
 * accepted collision stores its first contact point and raises a flag. FixedUpdate enables
 * emission only while that flag is set, scales emission rate and start speed by the joint's
 * absolute speed, places and orients the particles at the contact, picks offsets by spin
 * direction, then clears the flag. With no particles supplied, the component logs an error and
 * disables itself.
 */
using com.beltelor.LORVARELLib.Components.Interfaces;
using JetBrains.Annotations;
using UnityEngine;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Logger;
using Assets.Code.Utils;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Reactive;

namespace Assets.Code.Cars {
    abstract class WheelParticlesBase : MonoBehaviour, IMB_Start, IMB_FixedUpdate {

        [NotNull]
        [SerializeField]
        private HingeJoint2D wheelJoint;
        public LayerMask layerMask;
        public bool _withTag;
        [AdvancedInspector.TextField(AdvancedInspector.TextFieldType.Tag)]
        [AdvancedInspector.Inspect("withTag")]
        [SerializeField] string tagMask;
        public Vector3 rotationForward;
        public Vector3 rotationBack;
        public Vector3 posForward;
        public Vector3 posBack;

        [NotNull]
        [SerializeField]
        private Transform particlesParent;
        private WheelParticles particles;
        private ParticleSystem.EmissionModule emission;

        private bool emitParticles;
        private ContactPoint2D contact;

        protected struct WheelParticles {
            public readonly ParticleSystem system;
            public readonly Transform inner;

            public WheelParticles(ParticleSystem system, Transform inner) {
                this.system = system;
                this.inner = inner;
            }
        }

        /// <summary>
        /// Subclasses supply the particle system and the inner transform that is offset per
        /// direction; returning None disables the component in Start.
        /// </summary>
        protected abstract Option<WheelParticles> getWheelParticlesOpt();

        bool withTag => _withTag;

        public float emmisionRate = 1;
        public float speedRate = 1;

        public void Start() {
            var wheelParticlesOpt = getWheelParticlesOpt();
            if (wheelParticlesOpt.isSome) {
                particles = wheelParticlesOpt.get;
                wheelJoint.gameObject.EnsureComponent<Collision2DObs>().collisionEnterStay.subscribe(gameObject, onCollision);
                // The emission module is fetched once here and written to in every FixedUpdate.
                emission = particles.system.emission;
            } else {
                Log.d.error($"{nameof(wheelParticlesOpt)} is None on {name}!", this);
                enabled = false;
            }
        }

        void onCollision(Collision2D col) {
            // check layer
            if ((1 << col.gameObject.layer & layerMask) == 0
                // check tag if needed
                || withTag && !col.gameObject.CompareTag(tagMask)) return;
            // Only the first contact is kept, and a later accepted collision overwrites an earlier
            // one before the next FixedUpdate reads it.
            contact = col.contacts[0];
            emitParticles = true;
        }

        public void FixedUpdate() {
            // The flag is cleared at the end of each call, so emission stays on only while
            // collisions keep being reported.
            emission.enabled = emitParticles;
            if (!emitParticles) return;
            var wheelJointSpeed = wheelJoint.jointSpeed;
            // Spin direction is dropped here, so a joint speed of -200 with emmisionRate 0.5 gives
            // 100 particles per second.
            emission.rateOverTime = Mathf.Abs(wheelJointSpeed) * emmisionRate;
            var particleMain = particles.system.main;
            particleMain.startSpeed = Mathf.Abs(wheelJointSpeed) * speedRate;

            // Keeps this object's own z, so only the contact's x and y move the particles.
            particlesParent.position = new Vector3(contact.point.x, contact.point.y, transform.position.z);
            // Turns the parent's local up to the contact normal; flat ground with normal (0, 1)
            // gives 90 − 90 = 0 degrees.
            particlesParent.rotation =
                Quaternion.Euler(0, 0, Mathf.Atan2(contact.normal.y, contact.normal.x) * Mathf.Rad2Deg - 90);

            // Zero joint speed counts as backward and uses the back rotation and offset.
            particles.inner.localEulerAngles = wheelJointSpeed > 0 ? rotationForward : rotationBack;
            particles.inner.localPosition = wheelJointSpeed > 0 ? posForward : posBack;

            emitParticles = false;
        }
    }
}
