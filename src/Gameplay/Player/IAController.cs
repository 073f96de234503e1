/*
 * Steers a bot sideways on each physics step. Two sphere casts aimed ahead to the left and right
 * score colliders to avoid and colliders that attract, and these scores are combined into one
 * signed steer. The steer is smoothed over time and passed to Snowboarder.MoveX. A side drawn at
 * random in Awake breaks near ties when both sides score alike.
 */
using System.Collections.Generic;
using AlreNor.Tools.Class;
using UnityEngine;
using UnityEngine.Serialization;
using Random = UnityEngine.Random;

namespace Gameplay.Player
{
    public class IAController : MonoBehaviour
    {
        /// <summary>
        /// distance is both the length of every cast and how far ahead the focus points sit.
        /// </summary>
        [Header("configuration")]
        [SerializeField]
        private float distance;

        [SerializeField]
        private float fovAngle;

        [SerializeField]
        private float upAngle;

        [SerializeField]
        private float inputSmoothing;

        [FormerlySerializedAs("avoidance")]
        [SerializeField]
        private float avoidanceForce;

        [SerializeField]
        private float sphereSize;

        [SerializeField]
        private LayerMask avoidanceMask;

        [SerializeField]
        private LayerMask attractionMask;

        /// <summary>
        /// Carries SmoothDamp's rate of change from one step to the next.
        /// </summary>
        private float inputChangeVelocity;
        private RaycastHit hitInfo;

        /// <summary>
        /// These values are rewritten on every physics step and only shown in the inspector.
        /// </summary>
        [Header("debug values")]
        [SerializeField]
        [Range(-1f, 1f)]
        private float iaInput;

        [SerializeField]
        private float left;

        [SerializeField]
        private float right;

        [SerializeField]
        private float total;

        /// <summary>
        /// Hit points of the last step, drawn by the gizmos.
        /// </summary>
        private readonly List<Vector3> hits = new List<Vector3>();
        private bool isRightHanded;
        private Ray tmpRay = new Ray();

        private Snowboarder Snowboarder => GetComponentInChildren<Snowboarder>();

        private void Awake()
        {
            // Fixed for the bot's whole life; it decides which side ComputeDecisionForce favours.
            isRightHanded = RandomUtils.RandomBool(0.5f);
        }

        private void FixedUpdate()
        {
            hits.Clear();
            float forceAhead = CheckAhead() * avoidanceForce;
            // Time.fixedDeltaTime is used because this runs in FixedUpdate; the result isn't
            // clamped here, but the XVelocity setter caps lateral speed at TurningForce.
            iaInput = Mathf.SmoothDamp(iaInput, forceAhead, ref inputChangeVelocity, inputSmoothing, float.PositiveInfinity,
                Time.fixedDeltaTime);
            Snowboarder.MoveX(iaInput);
        }

        private float CheckAhead()
        {
            left = 0;
            right = 0;

            // Attraction pulls toward its side: the right ray's pull is added, the left ray's pull
            // subtracted, the opposite of avoidance.
            left += TestAttraction(false) * 2;
            // Each cast scores 0 to 1, so left ranges from 0 to 3 and right from -3 to 0, with
            // attraction counting double.
            left += TestAvoidance(true);
            right -= TestAttraction(true) * 2;
            right -= TestAvoidance(false);

            // Example: a single left avoidance hit scoring 0.6 gives a total of 0.6; that sum is
            // below 1, so no tie-break is added, and a positive total pushes toward +x.
            total = right + left + ComputeDecisionForce();
            return total;
        }

        //abstraction pour le test des points d'intérêts
        private float TestAttraction(bool isLeft) => TestSphereCast(GetLateralFocusPosition(isLeft), attractionMask);

        private float ComputeDecisionForce()
        {
            float absRight = Mathf.Abs(right);
            float absLeft = Mathf.Abs(left);

            float absoluteForce = absLeft + absRight;
            float diff = Mathf.Abs(absLeft - absRight);
            bool obstacleAhead = absoluteForce >= 1f;
            // Example: left 0.6 and right -0.5 sum to 1.1 with a gap of 0.1, so a right-handed bot
            // adds -0.5 (total -0.4) and a left-handed one adds 0.6 (total 0.7).
            bool sameHeight = diff <= 0.25f;
            float decisionForce = 0;
            if (obstacleAhead)
            {
                if (sameHeight)
                {
                    decisionForce = !isRightHanded ? left : right;
                }
            }

            return decisionForce;
        }

        //abstraction pour le test des point a éviter
        private float TestAvoidance(bool isLeft) => TestSphereCast(GetLateralFocusPosition(isLeft), avoidanceMask);

        private float TestSphereCast(Vector3 position, LayerMask mask)
        {
            Vector3 pos = transform.position;
            tmpRay.origin = pos;
            tmpRay.direction = (position - pos).normalized;

            bool collision = Physics.SphereCast(tmpRay, sphereSize, out hitInfo, distance, mask, QueryTriggerInteraction.Ignore);
            if (!collision)
            {
                return 0;
            }

            Vector3 hitPoint = hitInfo.point;
            // A hit lying on the other side of the rider from the cast's direction scores nothing;
            // Mathf.Sign counts 0 as positive.
            bool leftRightCheatCheck = Mathf.Sign(hitPoint.x - pos.x) != Mathf.Sign(tmpRay.direction.x);
            if (leftRightCheatCheck)
            {
                return 0;
            }

            hits.Add(hitInfo.point);
            // Nearer hits score higher: a hit 25 units along a 100-unit cast scores 0.75.
            return 1 - (hitInfo.distance / distance);
        }

        //calcul du point focal d'un stash à partir du stash central
        private Vector3 GetLateralFocusPosition(bool isLeft)
        {
            Quaternion rotation = Quaternion.Euler(upAngle, isLeft ? -fovAngle : fovAngle, 0);
            // Rotates a point straight ahead by upAngle pitch and plus or minus fovAngle yaw in
            // world axes; with a forward along +z, the negative yaw for the left side turns it
            // toward -x.
            return transform.position + rotation * (Snowboarder.Forward * distance);
        }

        private void OnDrawGizmosSelected()
        {
            Gizmos.color = new Color(0, 0, 1, 0.5f);
            DrawSphereCast(GetLateralFocusPosition(true));
            DrawSphereCast(GetLateralFocusPosition(false));

            Gizmos.color = new Color(1, 0, 0, 0.5f);
            hits.ForEach(h => Gizmos.DrawSphere(h, 1));
        }

        private void DrawSphereCast(Vector3 position)
        {
            Gizmos.DrawLine(transform.position, position);
            Gizmos.DrawSphere(position, sphereSize);
        }
    }
}
