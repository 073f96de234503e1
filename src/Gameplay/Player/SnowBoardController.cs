/*
 * Turns mouse or single-touch drags into player steering. The horizontal offset from the press
 * point, scaled so that half a screen width gives full lock, becomes a target input; that target
 * is smoothed and passed to MoveX every frame.
 */
using UnityEngine;
using UnityEngine.Serialization;

namespace Gameplay.Player
{
    public class SnowBoardController : MonoBehaviour
    {
        private float maxDrag;

        [SerializeField] private float smoothOnGround = 0.15f;
        [SerializeField] private float smoothInAir = 1f;

        [SerializeField]
        [Range(-1, 1)]
        private float currentInput;

        [SerializeField]
        [Range(-1, 1)]
        private float targetInput;

        private Snowboarder snowboarder;

        private Vector3 pressedPosition = Vector3.zero;
        private Vector2 lastDrag = Vector2.zero;
        private float inputVelocity;

        private void Awake()
        {
            snowboarder = GetComponentInChildren<Snowboarder>();

            Input.multiTouchEnabled = false;
            // Dragging this many pixels from the anchor gives full input.
            maxDrag = Screen.width / 2f;
        }

        private void Update()
        {
            if (Input.GetMouseButtonDown(0))
            {
                OnPressed();
            }

            if (Input.GetMouseButton(0))
            {
                UpdateSnowboarderDirection();
            }

            SmoothInput();

            snowboarder.MoveX(currentInput);
        }

        private void OnPressed()
        {
            pressedPosition = Input.mousePosition;

            float directionCorrection = snowboarder.XVelocity / snowboarder.TurningForce;
            // Shifts the anchor by the current lateral speed, so pressing without moving keeps the
            // present turn. Example: XVelocity 12.5, TurningForce 25 and maxDrag 540 move the
            // anchor 270 px left, which gives an input of 0.5.
            pressedPosition.x -= (directionCorrection * maxDrag);
        }


        private void SmoothInput()
        {
            float smoothing = snowboarder.IsInAir ? smoothInAir : smoothOnGround;
            currentInput = Mathf.SmoothDamp(currentInput, targetInput, ref inputVelocity, smoothing);
        }

        private void UpdateSnowboarderDirection()
        {
            lastDrag = Input.mousePosition - pressedPosition;
            // The target is only written while the button is held, so after release the last value
            // keeps steering.
            targetInput = Mathf.Clamp(lastDrag.x / maxDrag, -1, 1);
        }
    }
}
