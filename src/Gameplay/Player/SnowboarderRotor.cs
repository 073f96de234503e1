/*
 * Lets the player flip the rider during jumps that leave from chosen collision layers, and turns
 * whole flips into a boost on landing. Each LateUpdate first decides whether a looping jump is
 * under way and clears the counters on its first frame. Holding the mouse button then spins the
 * rotor, and releasing it eases the rotor back. The Snowboarder's OnLand event, subscribed in
 * Start, reads the accumulated angle and resets it.
 */
using UnityEngine;

namespace Gameplay.Player
{
    [RequireComponent(typeof(Snowboarder))]
    public class SnowboarderRotor : MonoBehaviour
    {
        [SerializeField] private float rotationSpeed;
        [SerializeField] private float smoothTime;
        [SerializeField] private LayerMask layersForRotation;
        [SerializeField] private Animator flipBoostFx;

        [SerializeField] private Transform rotor;
        private float totalRotation;
        private float velocity;
        private bool isLooping;
        private bool isStartingLooping;

        private Snowboarder Snowboarder
        {
            get => GetComponent<Snowboarder>();
        }

        private void Start()
        {
            Snowboarder.OnLand += OnLand;
        }

        private void OnLand(bool isSuccessfulLanding)
        {
            // Turns are rounded, not truncated: 200 degrees gives 0.56 and counts as one flip,
            // while 170 gives 0.47 and counts as none.
            int roundedRotation = Mathf.Abs(Mathf.RoundToInt((totalRotation / 360)));
            if (roundedRotation >= 1)
            {
                if (isSuccessfulLanding)
                {
                    Snowboarder.TriggerBooster();
                    
                    flipBoostFx.gameObject.SetActive(true);
                    flipBoostFx.GetComponentInChildren<UnityEngine.UI.Text>().text = $"翻转助推 x{roundedRotation}";
                    flipBoostFx.Play("OnBoost", 0, 0);
                    
                    
                    AlreNor.Services.DevTools.EventListener.EventListenerCenter.Default.Trigger("flip", roundedRotation);
                }
            }

            // Cleared on every landing, boosted or not, so the next jump counts from zero.
            totalRotation = 0;
            velocity = 0;
        }


        private void LateUpdate()
        {
            UpdateState();
            if (isStartingLooping)
            {
                velocity = 0;
                totalRotation = 0;
            }

            if (isLooping)
            {
                HandlePlayerRotation();
            }
            else
            {
                rotor.transform.localRotation = Quaternion.identity;
            }
        }

        private void UpdateState()
        {
            bool isAllowedToLoop = IsInLoopingJump();
            // Read before isLooping is overwritten, so this is true only on the frame the rider
            // enters a looping jump.
            isStartingLooping = isLooping ? false : isAllowedToLoop;
            isLooping = isAllowedToLoop;
        }

        private void HandlePlayerRotation()
        {
            Snowboarder.Stickman.InAir = Input.GetMouseButton(0);
            if (Input.GetMouseButton(0)) //Hold
            {
                float delta = rotationSpeed * Time.deltaTime;
                rotor.transform.Rotate(Vector3.right, delta, Space.Self);
                totalRotation += delta;
                velocity = 0f;
            }
            else //Lerp Back
            {
                // SmoothDampAngle heads for the nearest equivalent of 0, which is the nearest
                // whole turn: released at 700 degrees it settles towards 720, so two flips still
                // count on landing.
                totalRotation = Mathf.SmoothDampAngle(totalRotation, 0, ref velocity, smoothTime);
                rotor.localRotation = Quaternion.Euler(totalRotation, 0, 0);
            }
        }

        private bool IsInLoopingJump()
        {
            // The layer's bit is already in the mask when OR-ing leaves the mask unchanged: mask
            // 0b0101 with layer 2 gives 1 << 2 = 0b0100, and the OR is still 0b0101.
            return Snowboarder.IsInAir &&
                   layersForRotation == (layersForRotation | (1 << Snowboarder.LastCollisionLayer));
        }
    }
}
