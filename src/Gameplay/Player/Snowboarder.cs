/*
 * Runs one rider, either the player or a bot. Awake leaves it kinematic and waiting, with the
 * controller that matches IsBot enabled, and Race turns physics on. While racing, each frame
 * clamps forward speed between limits shifted by decaying booster and malus bonuses. It also
 * updates the stickman's pose blends, ground state and facing. Collisions apply boosters and kill
 * on obstacles, and a bot that touches the player dies and freezes time. Death throws out a
 * ragdoll and the board, destroys the object 3 seconds later and raises "snowboarder_death" from
 * OnDestroy.
 */
using System;
using System.Linq;
using FX;
using JetBrains.Annotations;
using AlreNor.Services.DevTools.EventListener;
using UI.InGame;
using UnityEngine;

namespace Gameplay.Player
{
    [SelectionBase]
    public class Snowboarder : MonoBehaviour
    {
        /// <summary>
        /// IsBot picks in Awake which controller drives the rider, and it separates FindPlayer from
        /// FindContenders.
        /// </summary>
        [Header("config")]
        [SerializeField]
        public bool IsBot;

        [SerializeField]
        private float aerialSmoothing;

        [SerializeField]
        private int deathEjectionForce;

        /// <summary>
        /// The two bounds of the z speed clamp in GoForward; HiveMind rewrites both for bots.
        /// </summary>
        [Header("speed")]
        [SerializeField]
        internal float ForwardMinimumSpeed;

        [SerializeField]
        public float ForwardMaximumSpeed;

        [Header("boost")]
        [SerializeField]
        private float boosterSpeedBoost;

        /// <summary>
        /// Subtracted from both clamp bounds after a head fall, decaying over malusDuration, and
        /// also applied once as a backward impulse in OnFellOnHead.
        /// </summary>
        [SerializeField] private float malusSpeedBoost;

        [SerializeField] internal float BoosterDuration;
        [SerializeField] internal float malusDuration;

        /// <summary>
        /// Largest lateral speed: a MoveX input of 1 maps to TurningForce, and OnPressed and XBlend
        /// divide by it.
        /// </summary>
        [SerializeField]
        internal float TurningForce = 25f;

        /// <summary>
        /// minDistanceFromGround is the length of the downward ground ray.
        /// </summary>
        [Header("internal")]
        [SerializeField]
        private float minDistanceFromGround;

        [SerializeField]
        private GameObject ragdollRoot;

        [SerializeField]
        private GameObject board;

        [SerializeField]
        private ParticleSystem frontSnow;

        [SerializeField]
        private ParticleSystem impactFxPrefab;

        [SerializeField]
        private GameObject fxTrailBoost;

        [SerializeField]
        private Animator fxFlipFail;

        [Header("debug")]
        [JetBrains.Annotations.UsedImplicitly]
        [SerializeField]
        private float velocity;

        [JetBrains.Annotations.UsedImplicitly]
        [Range(-1f, 1f)]
        [SerializeField]
        private float xVelocityNormalized;

        public bool IsRacing;
        public bool IsInAir { get; private set; }
        public bool IsDead { get; private set; }
        public int LastCollisionLayer { get; private set; }

        /// <summary>
        /// Body and Stickman search for their component again on every access.
        /// </summary>
        internal Rigidbody Body => GetComponent<Rigidbody>();
        internal Stickman Stickman => GetComponentInChildren<Stickman>();

        private float lastBoosterTriggerTime;
        private float lastMalusTriggerTime;

        private Vector3 CurrentDirection => Body != null ? Body.velocity.normalized : Vector3.zero;

        internal float XVelocity
        {
            get => Body.velocity.x;
            private set
            {
                Vector3 velocity = Body.velocity;
                // A NaN value passes through the clamp unchanged, so it is dropped and the body
                // keeps its current velocity.
                velocity.x = Mathf.Clamp(value, -TurningForce, TurningForce);
                if (!float.IsNaN(velocity.x))
                {
                    Body.velocity = velocity;
                }
            }
        }

        public float ZVelocity
        {
            get => Body.velocity.z;
            private set
            {
                Vector3 newVelocity = Body.velocity;
                newVelocity.z = value;
                Body.velocity = newVelocity;
            }
        }

        public Vector3 Forward => Stickman.transform.forward;

        private void Awake()
        {
            // Backdating the timestamps makes both bonuses start at 0: elapsed time equals the
            // duration, the ratio clamps to 1 and the decay factor becomes 0.
            lastBoosterTriggerTime = Time.time - BoosterDuration;
            lastMalusTriggerTime = Time.time - malusDuration;
            
            SnowBoardController controller = GetComponent<SnowBoardController>();

            if (controller != null)
            {
                controller.enabled = !IsBot;
            }

            // Every Snowboarder needs an IAController on the same object, while
            // SnowBoardController is optional.
            GetComponent<IAController>().enabled = IsBot;

            ragdollRoot.SetActive(false);
            board.GetComponent<Collider>().enabled = false;

            // Physics stays off until Race turns it on.
            Body.useGravity = false;
            Body.isKinematic = true;

            if (frontSnow != null)
            {
                frontSnow.enableEmission = false;
            }

            Stickman.WaitMode();

            EventListenerCenter.Default.SubscribeUntilDestroy<bool>("victory", gameObject, b => IsRacing = false);
        }

        /// <summary>
        /// HiveMind calls this at game start and for each respawned bot.
        /// </summary>
        [ContextMenu("StartRace")]
        public void Race()
        {
            Body.useGravity = true;
            Body.isKinematic = false;
            Stickman.Race();
            IsRacing = true;

            if (frontSnow != null)
            {
                frontSnow.enableEmission = true;
            }
        }

        private void Update()
        {
            if (!IsRacing)
            {
                return;
            }

            GoForward();
            UpdateSnowboarderPose();
            UpdateLandedState();
            UpdateSnowboarderRotation();
        }

        public void OnUpgrade()
        {
            Stickman.OnUpgrade();
        }

        public void MoveX(float lateralForce)
        {
            XVelocity = lateralForce * TurningForce;
        }

        private void UpdateLandedState()
        {
            // s'il détecte un objet sous ses pied
            // il est posé sinon il est en l'air
            bool isAboveGround = Physics.Raycast(transform.position, Vector3.down, out RaycastHit hit, minDistanceFromGround,
                LayerMask.GetMask("Default"), QueryTriggerInteraction.Ignore);
            bool isInAir;
            if (isAboveGround)
            {
                // The ray is limited to minDistanceFromGround, so a hit is never farther than that
                // and this is false whenever ground is found.
                isInAir = hit.distance > minDistanceFromGround;
            }
            else
            {
                isInAir = true;
            }

            if (isInAir)
            {
                // Runs every frame while airborne, and OnLand(0) runs every frame on the ground.
                Stickman.OnJump();
            }
            else
            {
                Stickman.OnLand(0);
            }

            // IsInAir is true exactly when no ground was found below the rider.
            IsInAir = isInAir;
        }

        private void GoForward()
        {
            // Example: minimum 10, maximum 30 and a bonus of 5 clamp z speed to the range 15 to
            // 35; a negative bonus after a head fall lowers both ends.
            ZVelocity = Mathf.Clamp(ZVelocity, ForwardMinimumSpeed + GetBoosterBonusSpeed(), ForwardMaximumSpeed + GetBoosterBonusSpeed());
            velocity = ZVelocity;
        }

        private float GetBoosterBonusSpeed()
        {
            float timeSinceLastBooster = Time.time - lastBoosterTriggerTime;
            // Linear decay: a boost of 20 over 2 s gives, 0.5 s after triggering, 1 - 0.25 = 0.75
            // of the boost, which is 15.
            float decreasePercentage = 1f - Mathf.Clamp01(timeSinceLastBooster / BoosterDuration);
            float boostSpeed = boosterSpeedBoost * decreasePercentage;

            timeSinceLastBooster = Time.time - lastMalusTriggerTime;
            decreasePercentage = 1f - Mathf.Clamp01(timeSinceLastBooster / malusDuration);
            float malusSpeed = malusSpeedBoost * decreasePercentage;

            return boostSpeed - malusSpeed;
        }

        private Vector3 previousVelocity = Vector3.zero;

        private void UpdateSnowboarderPose()
        {
            // Skipped on the first racing frame, when there is no previous velocity yet;
            // deltaVelocity is the change per second.
            if (previousVelocity != Vector3.zero)
            {
                Vector3 deltaVelocity = (Body.velocity - previousVelocity) / Time.deltaTime;
                float boostSpeed = GetBoosterBonusSpeed();
                // Forward blend relative to maximum speed: at maximum with no bonus it equals 1.
                Stickman.ZBlend = (ZVelocity + boostSpeed) / ForwardMaximumSpeed;

                boosterFxDuration = 1.5f;
                // The trail shows for 1.5 s after the last booster.
                bool isVisible = Time.time - lastBoosterTriggerTime < boosterFxDuration;
                if (fxTrailBoost)
                {
                    fxTrailBoost.SetActive(isVisible);
                }

                // Lateral acceleration scaled by the turning force.
                Stickman.XBlend = deltaVelocity.x / TurningForce;
            }

            previousVelocity = Body.velocity;
        }

        private float aerialVelocity;

        private void UpdateSnowboarderRotation()
        {
            // Facing follows the velocity; only in the air is pitch eased by aerialSmoothing,
            // while on the ground it snaps.
            Vector3 newRotation = Quaternion.LookRotation(Body.velocity).eulerAngles;
            Vector3 currentRotation = Stickman.transform.rotation.eulerAngles;
            if (IsInAir)
            {
                newRotation.x = Mathf.SmoothDampAngle(currentRotation.x, newRotation.x, ref aerialVelocity, aerialSmoothing,
                    Mathf.Infinity, Time.deltaTime);
            }

            Stickman.transform.rotation = Quaternion.Euler(newRotation);
        }

        /// <summary>
        /// Applies a booster impulse and scales the maximum speed by the factor for the rest of the
        /// rider's life.
        /// </summary>
        public void Cheat(float speedMultiplier)
        {
            TriggerBooster();

            ForwardMaximumSpeed *= speedMultiplier;
            Debug.LogError("HiveMind Cheat ForwardMaximumSpeed = " + ForwardMaximumSpeed);
        }

        public static Snowboarder FindPlayer()
        {
            // Returns the first active non-bot rider, or null when there is none;
            // FindObjectsOfType skips inactive objects.
            return FindObjectsOfType<Snowboarder>().ToList().Find(s => !s.IsBot);
        }

        public static System.Collections.Generic.List<Snowboarder> FindContenders()
        {
            return FindObjectsOfType<Snowboarder>().ToList().FindAll(s => s.IsBot);
        }

        // Draw direction in editor
        private void OnDrawGizmosSelected()
        {
            Gizmos.color = Color.green;
            Vector3 origin = transform.position;
            if (CurrentDirection != Vector3.zero)
            {
                Gizmos.DrawLine(origin, origin + CurrentDirection * 10);
            }

            Gizmos.DrawCube(origin + Vector3.down * minDistanceFromGround, Vector3.one / 2f);
        }

        private void OnCollisionEnter(Collision other)
        {
            // Recorded on every contact, before any early return.
            LastCollisionLayer = other.gameObject.layer;

            // Spawned at the first contact point for every collision.
            Instantiate(impactFxPrefab, other.contacts[0].point, Quaternion.identity);

            if (other.gameObject.CompareTag("Booster"))
            {
                TriggerBooster();
            }

            // HiveMind sets IsInvincible only for bots. A player death also raises the loss and a
            // cause text such as "killed by:<pattern>:<object>", with "unknown_pattern" used when
            // the obstacle has no LevelDesign.Pattern parent.
            if (other.gameObject.CompareTag("Obstacle") && !IsInvincible)
            {
                Die();
                if (!IsBot)
                {
                    EventListenerCenter.Default.Trigger<bool>("victory", false);
                    LevelDesign.Pattern pattern = other.gameObject.GetComponentInParent<LevelDesign.Pattern>();
                    string patternName = pattern != null ? pattern.name : "unknown_pattern";
                    EventListenerCenter.Default.Trigger<string>("death_cause", $"killed by:{patternName}:{other.gameObject.name}");
                }
            }

            // Bots return in every case below, so the landing calls at the end run only for the
            // player; a living, racing bot touching the player raises "contender_hit", dies and
            // freezes time.
            if (IsBot)
            {
                if (IsDead || !IsRacing)
                {
                    return;
                }

                var otherSnowboarder = other.gameObject.GetComponent<Snowboarder>();
                if (otherSnowboarder == null || otherSnowboarder.IsBot)
                {
                    return;
                }

                EventListenerCenter.TriggerEvent("contender_hit", true);
                Die();
                TimeStopper stopper = FindObjectOfType<TimeStopper>();
                stopper.Freeze();
                return;
            }

            // The argument is true when more than 1 s has passed since the last head fall.
            OnLand?.Invoke(Time.time - lastHeadCollisionTime > 1);
            Stickman.OnLand(other.relativeVelocity.magnitude);
        }

        /// <summary>
        /// Repeated calls, and calls before Race, do nothing.
        /// </summary>
        [ContextMenu("Die")]
        internal void Die()
        {
            if (IsDead || !IsRacing)
            {
                return;
            }

            Debug.Log($"{gameObject.name} falls !");

            // Disabling the component stops Update, so speed and pose are no longer driven.
            enabled = false;
            Stickman.OnDeath();
            GetComponent<Collider>().enabled = false;

            Body.constraints = RigidbodyConstraints.FreezeAll;
            CameraTarget cameraTarget = GetComponentInChildren<CameraTarget>();
            Transform cameraTransform = cameraTarget.transform;
            // The camera target moves under the ragdoll's first child so it follows the falling
            // body.
            cameraTransform.SetParent(ragdollRoot.transform.GetChild(0));
            cameraTransform.localPosition = Vector3.zero;
            ragdollRoot.SetActive(true);
            board.GetComponent<Collider>().enabled = true;

            Rigidbody boardBody = board.GetComponent<Rigidbody>();
            boardBody.interpolation = RigidbodyInterpolation.Interpolate;
            boardBody.isKinematic = false;
            // Example: a deathEjectionForce of 10 gives the board a velocity change of (0, 10,
            // 10), and each ragdoll body gets (0, 5, 5) plus a random part up to 5 long.
            var force = Vector3.up * deathEjectionForce + Vector3.forward * deathEjectionForce;
            boardBody.AddForce(force, ForceMode.VelocityChange);
            boardBody.AddTorque(UnityEngine.Random.onUnitSphere * deathEjectionForce);

            ragdollRoot.GetComponentsInChildren<Rigidbody>().ToList().ForEach(r =>
                r.AddForce(force / 2 + UnityEngine.Random.insideUnitSphere * deathEjectionForce / 2f, ForceMode.VelocityChange));

            IsDead = true;

            Stickman.Die();
            
            // After 3 s the object is destroyed, OnDestroy runs and HiveMind may spawn a
            // replacement.
            Destroy(gameObject, 3);
            GetComponent<Collider>().enabled = false;
        }

        private void OnDestroy()
        {
            // Raised on any destruction of the object, not only after Die.
            EventListenerCenter.Default.Trigger<Snowboarder>("snowboarder_death", this);
        }

        private void OnTriggerEnter(Collider other)
        {
            // Triggers, including the finish line, are ignored for 1 s after a head fall.
            if (Time.time - lastHeadCollisionTime < 1)
            {
                return;
            }

            if (other.CompareTag("Booster"))
            {
                TriggerBooster();
            }

            if (other.CompareTag("Finish"))
            {
                // The player wins only while alive; a bot raises "finished" instead.
                if (!IsBot)
                {
                    if (!IsDead)
                    {
                        EventListenerCenter.Default.Trigger<bool>("victory", true);
                    }
                }
                else
                {
                    EventListenerCenter.Default.Trigger<Snowboarder>("finished", this);
                }
            }
        }

        /// <summary>
        /// Adds a velocity impulse along the rider's forward and restarts the decaying speed bonus.
        /// </summary>
        internal void TriggerBooster()
        {
            Body.AddForce(transform.forward * boosterSpeedBoost, ForceMode.VelocityChange);
            lastBoosterTriggerTime = Time.time;

            if (fxTrailBoost != null)
            {
                fxTrailBoost.GetComponentInChildren<ParticleSystem>().Play(true);
            }
        }

        [SerializeField]
        private float boosterFxDuration;

        public void OnFellOnHead()
        {
            fxFlipFail.gameObject.SetActive(true);
            fxFlipFail.Play("FailFlip");
            Stickman.OnFellOnHead();
            // This timestamp gates OnTriggerEnter and the OnLand argument.
            lastHeadCollisionTime = Time.time;

            // The backward impulse and the restarted malus timer both slow the rider.
            Body.AddForce(transform.forward * -malusSpeedBoost, ForceMode.VelocityChange);
            lastMalusTriggerTime = Time.time;
        }

        private float lastHeadCollisionTime;

        /// <summary>
        /// Receives true for a landing that isn't within 1 s of a head fall.
        /// </summary>
        public Action<bool> OnLand;
        /// <summary>
        /// While true, obstacle hits don't kill; HiveMind sets it every frame for living bots.
        /// </summary>
        public bool IsInvincible;
    }
}
