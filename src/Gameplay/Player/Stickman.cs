/*
 * Drives the rider's Animator and effects through the jump cycle. OnJump marks the rider airborne
 * and shows the grabbing effect. Update then arms a trick once the Animator is in its Air state,
 * and OnLand reports the trick, spawns a landing effect and fades a landing layer by impact force.
 * Outside wait mode and death, every frame runs snow particles on the ground and shows trails in
 * the air. XBlend and ZBlend smooth lean values between calls, and OnDeath sets isDead, after
 * which jumps and landings are ignored.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


namespace Gameplay.Player
{
    public class Stickman : MonoBehaviour
    {
        [Header("lean")] 

        [SerializeField] private float xSmoothTime;
        [SerializeField] private float xMaxSpeed;
        
        [SerializeField] private float zSmoothTime;
        [SerializeField] private float zMaxSpeed;
        
        [Header("impact")]
        [SerializeField] private float maxCollisionForce;
        [SerializeField] private float minCollisionForce;
        
        [SerializeField] private List<ParticleSystem> trailParticles;
        [SerializeField] private List<AnimationClip> trickPoses;
        [SerializeField] private ParticleSystem trickGrabbingFx;
        [SerializeField] private ParticleSystem trickGrabbedFx;
        [SerializeField] private ParticleSystem trickLandingFx;

        private float xVelocity;
        private float xLastCall;

        private float zVelocity;
        private float zLastCall;

        private bool isDead;
        private bool trickyJump;
        public Action OnTrickyJumpLanded;

        private Coroutine delayedInAirCoroutine;
        private bool isInWaitMode;
        private TrailRenderer[] trailRenderers;
        private bool istrickGrabbingFxNotNull;
        private bool istrickGrabbedFxNotNull;

        private void Start()
        {
            // The null checks are cached once here; TrickyJump relies on these flags, while the
            // other methods test the fields directly.
            istrickGrabbedFxNotNull = trickGrabbedFx != null;
            istrickGrabbingFxNotNull = trickGrabbingFx != null;
        }

        private void Awake()
        {
            // Includes inactive children, so trails that SetTrails has switched off are still
            // found and can be switched on again.
            trailRenderers = this.GetComponentsInChildren<TrailRenderer>(true);
        }

        private Animator Animator
        {
            // Looked up on every access; it takes the first Animator on this object or its
            // children.
            get => this.GetComponentInChildren<Animator>();
        }

        public float XBlend
        {
            private get => Animator.GetFloat("x");
            set
            {
                // Elapsed time since the previous set, so SmoothDamp advances by real time even
                // when the setter is not called every frame. On the first call this is the time
                // since startup, and only xMaxSpeed limits the step.
                float deltaTime = Time.time - xLastCall;
                float result =
                    Mathf.SmoothDamp(XBlend, value, ref xVelocity, xSmoothTime, xMaxSpeed, deltaTime);

                // The stored value is clamped to [-1, 1], and the next call damps from that stored
                // value.
                Animator.SetFloat("x", Mathf.Clamp(result, -1, 1));
                xLastCall = Time.time;
            }
        }

        public float ZBlend
        {
            private get => Animator.GetFloat("z");
            set
            {
                // Same scheme as XBlend, with its own velocity and timestamp.
                float deltaTime = Time.time - zLastCall;
                float result =
                    Mathf.SmoothDamp(ZBlend, value, ref zVelocity, zSmoothTime, zMaxSpeed, deltaTime);

                Animator.SetFloat("z", Mathf.Clamp(result, -1, 1));
                zLastCall = Time.time;
            }
        }


        public bool InAir
        {
            get => Animator.GetBool("inAir");
            set => Animator.SetBool("inAir", value);
        }

        void Update()
        {
            AnimatorTransitionInfo animatorTransition = Animator.GetAnimatorTransitionInfo(0);
            bool isJumping = animatorTransition.IsName("Ride -> Air");

            bool isInAir = Animator.GetCurrentAnimatorStateInfo(0).IsName("Air");

            if (isJumping == false && isInAir)
            {
                TrickyJump();
            }

            if (isInWaitMode == false && isDead == false)
            {
                // Snow emits only while grounded and trails show only while airborne. Wait mode
                // and death stop this toggling, so the settings they make are kept.
                SetSnowEmission(!InAir);
                SetTrails(InAir);
            }
        }

        private void TrickyJump()
        {
            // Runs once per jump: trickyJump stays true until OnLand or the next OnJump clears it.
            if (trickyJump || InAir == false)
            {
                return;
            }

            trickyJump = true;

            if (istrickGrabbingFxNotNull)
                trickGrabbingFx.gameObject.SetActive(false);

            if (istrickGrabbedFxNotNull)
                trickGrabbedFx.gameObject.SetActive(true);
        }

        public void WaitMode()
        {
            // Emission goes off, and isInWaitMode keeps Update from turning it back on until Race
            // is called.
            SetSnowEmission(false);
            // The Wait state starts at a random normalized time between 0 and 1 instead of at its
            // beginning.
            Animator.Play("Wait", 0, UnityEngine.Random.Range(0.0f, 1.0f));
            isInWaitMode = true;
        }

        public void Race()
        {
            Animator.Play("Start", 0, 0.0f);
            isInWaitMode = false;
        }

        public void OnJump()
        {
            // A jump while already airborne or dead is ignored, so the trick state is not reset
            // mid-air.
            if (InAir || isDead)
            {
                return;
            }

            InAir = true;
            trickyJump = false;
            Animator.SetLayerWeight(1, 0);
            if (trickGrabbingFx != null)
            {
                trickGrabbingFx.gameObject.SetActive(true);
            }

            if (trickGrabbedFx != null)
            {
                trickGrabbedFx.gameObject.SetActive(false);
            }
        }

        public void OnLand(float collisionForce)
        {
            // Only a landing after a jump counts; a ground contact while InAir is already false
            // does nothing.
            if (InAir == false || isDead)
            {
                return;
            }
            
            if (trickyJump)
            {
                // Listeners are told about the trick before InAir and trickyJump are cleared
                // below.
                OnTrickyJumpLanded?.Invoke();
            }

            InAir = false;
            if (trickGrabbingFx != null)
            {
                trickGrabbingFx.gameObject.SetActive(false);
            }

            if (trickGrabbedFx != null)
            {
                trickGrabbedFx.gameObject.SetActive(false);
            }

            if (trickLandingFx != null && trickyJump)
            {
                // A new copy is spawned for each trick landing, parented two levels above the
                // template and then switched on.
                var trickyLanding = Instantiate(trickLandingFx, trickLandingFx.transform.parent.parent);
                trickyLanding.gameObject.SetActive(true);
            }

            // Cleared only after the landing-effect check above, which still needs the trick flag.
            trickyJump = false;
            TriggerLandingAnimation(collisionForce);
        }

        private void SetSnowEmission(bool isActive)
        {
            foreach (var particle in trailParticles)
            {
                particle.enableEmission = isActive;
            }
        }

        private void SetTrails(bool active)
        {
            foreach (var trailRenderer in trailRenderers)
            {
                trailRenderer.gameObject.SetActive(active);
                trailRenderer.enabled = active;
            }
        }

        private void TriggerLandingAnimation(float collisionForce)
        {
            // Impacts below minCollisionForce leave any running landing fade untouched.
            if (collisionForce < minCollisionForce)
            {
                return;
            }

            // Stops every coroutine on this component, so a new landing replaces a running fade
            // instead of running beside it.
            StopAllCoroutines();
            StartCoroutine(Land(collisionForce));
        }

        private System.Collections.IEnumerator Land(float collisionForce)
        {
            // The force is normalised between the two limits: min 2, max 10 and force 6 give 0.5.
            float ratio = Mathf.Clamp01((collisionForce - minCollisionForce) / (maxCollisionForce - minCollisionForce));
            Animator.SetLayerWeight(1, ratio);
            while (ratio > 0)
            {
                // Decays by 1 per second: a ratio of 0.5 reaches zero after about half a second.
                ratio -= 1 * Time.deltaTime;
                Animator.SetLayerWeight(1, ratio);
                yield return null;
            }

            // The loop can end slightly below zero, so the weight is set to exactly 0.
            Animator.SetLayerWeight(1, 0);
        }

        public void OnDeath()
        {
            // With isDead set, Update stops toggling effects and OnJump and OnLand return early;
            // trails are left visible.
            this.Animator.enabled = false;
            this.InAir = false;
            this.isDead = true;

            this.SetSnowEmission(false);
            this.SetTrails(true);
        }

        public void OnUpgrade()
        {
            Animator.Play("Upgrade", 0, 0.0f);
        }

        public void Die()
        {
            if (trickGrabbingFx != null)
            {
                trickGrabbingFx.gameObject.SetActive(false);
            }

            if (trickGrabbedFx != null)
            {
                trickGrabbedFx.gameObject.SetActive(false);
            }

            // Hides all three effect objects; copies already spawned by OnLand are separate
            // objects and are not touched.
            if (trickLandingFx != null)
            {
                trickLandingFx.gameObject.SetActive(false);
            }
        }

        public void OnFellOnHead()
        {
            Animator.Play("Fall");
        }
    }
}
