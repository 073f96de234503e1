/*
 * Assembles one rider from plain objects and components whose fields are set by name: a physics
 * body on the root, a Stickman whose Rotor carries the model, head, board and trick effects,
 * world-space labels with small Animators, and an inactive ragdoll. GameScene calls Rider once for
 * the player and once for each bot; isBot sets the tag and the IsBot field, and x and minimumSpeed
 * set the start lane and the lowest forward speed. The root, head, board and ragdoll bones share
 * the Rider layer, while rotation and the head's killedBy use the Default layer, where the track's
 * ground colliders stay.
 */
using System.Collections.Generic;
using Gameplay;
using Gameplay.Player;
using UI;
using UnityEngine;
using UnityEngine.UI;
using UnityHost;
using static Example.Build;

namespace Example
{
    public static partial class GameScene
    {
        /// <summary>
        /// A rider, player or bot: the body on the root (Snowboarder, Rigidbody, box collider, both controllers, the rotor);
        /// the Stickman with its Animator, the Rotor the flips turn, and under it the model, the head (a trigger), the
        /// crown slot, the board and the trick effects; the camera points, the coin counter, the name label, the ragdoll.
        /// </summary>
        private static Snowboarder Rider(string name, bool isBot, float x, float minimumSpeed, Color color, ParticleSystem impactFx)
        {
            var root = Obj(name);
            // At y 0.9, the bottom of the 1.8-high box rests on a ground top at y 0; all riders
            // start at z 0.
            root.transform.position = new Vector3(x, 0.9f, 0f);
            root.layer = RiderLayer;
            if (!isBot)
            {
                // Only the player is tagged; bots keep the default tag.
                root.tag = "Player";
            }
            // Physics never tips the body over; spins and flips turn the Rotor instead.
            root.AddComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeRotation;
            root.AddComponent<BoxCollider>().size = new Vector3(1f, 1.8f, 1.2f);

            var stickman = Obj("Stickman", root.transform);
            var rotor = Obj("Rotor", stickman.transform).transform;
            // Each rider gets a new material, so its colour is not shared with the others.
            Obj("Model", rotor).AddComponent<SkinnedMeshRenderer>().sharedMaterial = new Material(Shader.Find("Standard")) { color = color };
            // Upside down, the head reaches 1.4 below the centre, past minDistanceFromGround (1): a head-first landing
            // touches the ground while the rotor still turns (it snaps upright once the rider counts as landed).
            var head = At(Obj("Head", rotor), 0f, 1f, 0f);
            head.layer = RiderLayer;
            var headCollider = head.AddComponent<SphereCollider>();
            headCollider.radius = 0.4f;
            // As a trigger, the head reports overlaps instead of colliding.
            headCollider.isTrigger = true;
            Add<Head>(head, ("killedBy", LayerMask.GetMask("Default")), ("failFx", Fx("FailFx", head.transform, false)));
            // The slot sits 1.5 above the body's centre, 0.5 above the head.
            At(Obj("CrownSlot", head.transform), 0f, 0.5f, 0f).AddComponent<CrownSlot>();

            // A centre of -0.85 and a half height of 0.05 put the board's bottom at -0.9, level
            // with the bottom of the root's box.
            var board = At(Obj("Board", rotor), 0f, -0.85f, 0f);
            board.layer = RiderLayer;
            board.AddComponent<BoxCollider>().size = new Vector3(0.4f, 0.1f, 1.6f);
            // Kinematic, so the board follows the rotor and is not moved by physics.
            board.AddComponent<Rigidbody>().isKinematic = true;
            Obj("TrailLeft", board.transform).AddComponent<TrailRenderer>();
            Obj("TrailRight", board.transform).AddComponent<TrailRenderer>();
            var snow = new List<ParticleSystem> { Fx("SnowLeft", board.transform), Fx("SnowRight", board.transform) };
            var tricks = Obj("Tricks", rotor).transform;

            // Wait, listed first, is the default state.
            var animator = Anim(stickman, ("Wait", 1f), ("Start", 0.5f), ("Ride", 1f), ("Air", 0.5f), ("Fall", 0.8f), ("Upgrade", 0.8f));
            Host.AddState(animator, "Land", 0.5f, 1);
            // With a null condition, Start, Fall and Upgrade move on without a parameter, while
            // Ride and Air switch on inAir with a 0.1 blend.
            Host.AddTransition(animator, "Start", "Ride", null);
            Host.AddTransition(animator, "Ride", "Air", "inAir", 0.1f);
            Host.AddTransition(animator, "Air", "Ride", "!inAir", 0.1f);
            Host.AddTransition(animator, "Fall", "Ride", null);
            Host.AddTransition(animator, "Upgrade", "Wait", null);
            Add<Stickman>(stickman, ("xSmoothTime", 0.1f), ("xMaxSpeed", 10f), ("zSmoothTime", 0.2f), ("zMaxSpeed", 10f),
                ("maxCollisionForce", 20f), ("minCollisionForce", 2f), ("trailParticles", snow),
                ("trickPoses", new List<AnimationClip>()), ("trickGrabbingFx", Fx("TrickGrabbing", rotor, false)),
                ("trickGrabbedFx", Fx("TrickGrabbed", rotor, false)), ("trickLandingFx", Fx("TrickLanding", tricks, false)));

            At(Obj("CameraTarget", root.transform), 0f, 0.5f, 0f).AddComponent<CameraTarget>();
            // Uses the same 3.5 up, 7 back offset that GameScene uses for the camera's first
            // position.
            At(Obj("CameraAnchor", root.transform), 0f, 3.5f, -7f).AddComponent<CameraAnchor>();
            var flipFail = WorldLabel("FlipFail", root.transform, 2.5f, false);
            // Passing true lets GetComponentInChildren find the Text under the inactive label.
            flipFail.GetComponentInChildren<Text>(true).text = "Fail!";
            Anim(flipFail, ("Hidden", 1f), ("FailFlip", 1f));
            var flipBoost = WorldLabel("FlipBoost", root.transform, 2.5f, false);
            Anim(flipBoost, ("Hidden", 1f), ("OnBoost", 1f));

            var coins = Obj("MoneyCollection", root.transform);
            // The label is active, but its Animator rests in Hidden, the first state.
            var coinWon = WorldLabel("CoinWon", coins.transform, 2f, true);
            Add<MoneyCollectionFx>(coins, ("fx", Fx("CoinFx", coins.transform, false)),
                ("coinWonAnimator", Anim(coinWon, ("Hidden", 1f), ("CoinCollect", 1f))), ("minimumDelay", 0.5f));
            Add<PlayerNameLabel>(WorldLabel("NameLabel", root.transform, 1.8f, true), ("maxDisplayDistance", 80f));

            // Starts inactive; the Pelvis, Chest and Legs bones sit at y 0, 0.5 and -0.6, and each
            // gets a non-kinematic Rigidbody and a 0.5 box on the Rider layer.
            var ragdoll = Obj("Ragdoll", root.transform, false);
            foreach (var (part, y) in new[] { ("Pelvis", 0f), ("Chest", 0.5f), ("Legs", -0.6f) })
            {
                var bone = At(Obj(part, ragdoll.transform), 0f, y, 0f);
                bone.layer = RiderLayer;
                bone.AddComponent<Rigidbody>();
                bone.AddComponent<BoxCollider>().size = new Vector3(0.5f, 0.5f, 0.5f);
            }

            // fxTrailBoost stays empty: UpdateSnowboarderPose keeps that object inactive between boosters, where
            // TriggerBooster's GetComponentInChildren finds no particles and throws, which would cut a flip's boost short.
            var snowboarder = Add<Snowboarder>(root, ("IsBot", isBot), ("aerialSmoothing", 0.3f), ("deathEjectionForce", 8),
                ("ForwardMinimumSpeed", minimumSpeed), ("ForwardMaximumSpeed", 30f), ("boosterSpeedBoost", 15f),
                ("malusSpeedBoost", 10f), ("BoosterDuration", 2f), ("malusDuration", 1.5f), ("TurningForce", 12f),
                ("minDistanceFromGround", 1f), ("ragdollRoot", ragdoll), ("board", board), ("frontSnow", Fx("FrontSnow", root.transform)),
                ("impactFxPrefab", impactFx), ("fxFlipFail", flipFail.GetComponent<Animator>()), ("boosterFxDuration", 1.5f));
            // Added with no fields, on the player and the bots alike.
            root.AddComponent<SnowBoardController>();
            // The masks are built by shifting: with TriggerLayer 2, attractionMask is 1 << 2 = 4,
            // the layer of coins, boosters and the finish, while avoidance uses the rocks'
            // Obstacle layer.
            Add<IAController>(root, ("distance", 25f), ("fovAngle", 10f), ("upAngle", 0f), ("inputSmoothing", 0.2f),
                ("avoidanceForce", 1.5f), ("sphereSize", 1f), ("avoidanceMask", 1 << ObstacleLayer), ("attractionMask", 1 << TriggerLayer));
            // flipBoost goes to the rotor, while flipFail's Animator went to Snowboarder.
            Add<SnowboarderRotor>(root, ("rotationSpeed", 600f), ("smoothTime", 0.15f),
                ("layersForRotation", LayerMask.GetMask("Default")), ("flipBoostFx", flipBoost), ("rotor", rotor));
            return snowboarder;
        }

        /// <summary>A world-space canvas over the rider with a Text child "Text".</summary>
        private static GameObject WorldLabel(string name, Transform parent, float height, bool active)
        {
            // The Text starts empty; the caller fills or animates it.
            var go = At(Obj(name, parent, active), 0f, height, 0f);
            go.AddComponent<Canvas>().renderMode = RenderMode.WorldSpace;
            Label("Text", go.transform);
            return go;
        }
    }
}
