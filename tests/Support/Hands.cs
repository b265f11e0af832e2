// The player's hands and eyes for the kitchen tests: acting through the game's own input path only.
//
// How the game reads the player (KitchenInput.Update, each frame):
// - what is looked at: KitchenInput.Raycast casts Camera.main's forward ray (cursor locked, walking) or
//   Camera.main.ScreenPointToRay(Input.mousePosition) (cursor free, e.g. at a stand), 2 m long, against
//   KitchenInput.clickableLayer; solid colliders only; on layer Default only an EmptyClickable counts, on the
//   other layers the Clickable of the hit object or of its parents. The nearest one is CurrentHovered.
// - buttons by their Input Manager names through JoyfulInput ("LeftClick", "RightClick", "AltClick", "Throw",
//   "Cancel", "Trash"...): GetButtonDown is true on the first frame a button is seen held, GetButtonUp on the
//   first frame it is seen released. Axes: "Shift" (> 0 turns a click into a hold action), "Mouse ScrollWheel"
//   (> 0 next, < 0 previous), "Mouse X"/"Mouse Y" (looking), "Horizontal"/"Vertical" (walking).
// - the throw: "Throw" held charges KitchenInput.ThrowForce while something is in the hand; releasing it throws.
// - Player.Me.ActiveMovable is what the hand holds.
//
// LookAt puts the player (its camera) 0.8 m from the target, looking at it from above at 45 degrees (as a cook
// standing at a counter does), or moves the mouse onto it when the cursor is free. Frames are stepped with
// GameStart.Step (which closes hints that pause the game), FrameTime long. Whole actions: StartInKitchen (a new
// career, tutorial skipped), ClickOn (look, click, wait for the move), PutDownAt, MoveBy (a step of the player),
// ThrowHeld (charge and release the throw).
using System;
using System.Linq;
using Example;
using UnityEngine;

namespace Game.Tests
{
    public static class Hands
    {
        public const string LeftClick = "LeftClick";
        public const string RightClick = "RightClick";
        public const string AltClick = "AltClick";
        public const string Throw = "Throw";
        public const string Cancel = "Cancel";
        public const string Scroll = "Mouse ScrollWheel";

        /// <summary>Length of each frame the helpers step (s).</summary>
        public static float FrameTime = 1f / 30f;

        /// <summary>What the hand holds (null when empty).</summary>
        public static IMovable Held => Player.Me.ActiveMovable;

        /// <summary>What the camera ray hits now (as of the last frame).</summary>
        public static Clickable Hovered => KitchenInput.Me.CurrentHovered;

        public static void Step(int frames = 1)
        {
            for (int i = 0; i < frames; i++)
                GameStart.Step(FrameTime);
        }

        /// <summary>Steps frames for this much game time.</summary>
        public static void Wait(float seconds) => Step(Mathf.Max(1, Mathf.CeilToInt(seconds / FrameTime)));

        /// <summary>Steps until the condition holds; throws after `seconds` of game time.</summary>
        public static void WaitUntil(Func<bool> done, float seconds = 10f, string what = "the kitchen")
            => GameStart.StepUntil(done, seconds, what, FrameTime);

        /// <summary>Waits until no item is moving and clicks are taken again (a pick, drop or move ended), then
        /// a moment more as a player does (an item just put down takes clicks again after 0.25 s).</summary>
        public static void WaitForMoves(float seconds = 10f)
        {
            WaitUntil(() => !ActionsManager.Me.SomethingIsMoving && KitchenInput.Me.ClickEnabled, seconds, "the move to end");
            Wait(0.3f);
        }

        /// <summary>A new career game with the tutorial skipped: the player stands in the kitchen on day one
        /// (half a second in, the kitchen's things have started).</summary>
        public static void StartInKitchen()
        {
            GameStart.NewGame();
            GameStart.SkipTutorial();
            Wait(0.5f);
        }

        // ---- looking ----

        /// <summary>Aims the camera ray at a point, from `from` (a direction from the point towards the eye;
        /// default: the player's side, 45 degrees above), then steps a frame so the game sees it.</summary>
        public static void LookAt(Vector3 point, Vector3? from = null, float distance = 0.8f)
        {
            var cam = Camera.main.transform;
            var player = Player.Me;
            if (!KitchenInput.Me.CursorLocked)
            {
                // The cursor is free (a stand has the camera): the mouse goes onto the point.
                Input.SetMousePosition(Camera.main.WorldToScreenPoint(point));
                Step();
                return;
            }
            Vector3 side = from ?? Flat(cam.position - point);
            if (from == null)
                side = (side.sqrMagnitude < 1e-6f ? -player.transform.forward : side.normalized) + Vector3.up;
            Vector3 eye = point + side.normalized * distance;
            Vector3 dir = (point - eye).normalized;
            float yaw = Mathf.Atan2(dir.x, dir.z) * Mathf.Rad2Deg;
            float pitch = -Mathf.Asin(dir.y) * Mathf.Rad2Deg;
            // Turns the player and its head as the mouse look does, and stands it where its eye is at `eye`.
            player.transform.rotation = Quaternion.Euler(0f, yaw, 0f);
            cam.localRotation = Quaternion.Euler(pitch, 0f, 0f);
            player.transform.position += eye - cam.position;
            player.m_MouseLook.Init(player.transform, cam);
            Step();
        }

        /// <summary>Looks at the target (the middle of its solid collider) and returns what is hovered then;
        /// throws when the ray hits something other than the target.</summary>
        public static Clickable LookAt(Component target, Vector3? from = null, float distance = 0.8f)
            => LookAt(target, Vector3.zero, from, distance);

        /// <summary>Looks at the target's middle moved by `offset` (e.g. at a plate's rim beside its food).</summary>
        public static Clickable LookAt(Component target, Vector3 offset, Vector3? from = null, float distance = 0.8f)
        {
            var solid = target.GetComponentsInChildren<Collider>().FirstOrDefault(c => !c.isTrigger && c.enabled);
            LookAt((solid != null ? solid.bounds.center : target.transform.position) + offset, from, distance);
            var hovered = Hovered;
            if (target is Clickable && hovered != (Clickable)target)
                throw new InvalidOperationException("Looking at " + target.name + " hovers " + (hovered == null ? "nothing" : hovered.name));
            return hovered;
        }

        // ---- buttons and axes ----

        public static void Press(string button) => Input.SetButton(button, true);

        public static void Release(string button) => Input.SetButton(button, false);

        /// <summary>Presses the button for one frame, lets it go the next.</summary>
        public static void Click(string button = LeftClick)
        {
            Press(button);
            Step();
            Release(button);
            Step();
        }

        /// <summary>Holds the button for `seconds`, then lets go (one more frame).</summary>
        public static void Hold(string button, float seconds)
        {
            Press(button);
            Wait(seconds);
            Release(button);
            Step();
        }

        /// <summary>Sets an axis for `frames` frames, then back to 0.</summary>
        public static void Axis(string axis, float value, int frames = 1)
        {
            Input.SetAxis(axis, value);
            Step(frames);
            Input.SetAxis(axis, 0f);
            Step();
        }

        /// <summary>Turns the mouse wheel by `notches` (positive: next, negative: previous).</summary>
        public static void Wheel(int notches)
        {
            for (int i = 0; i < Math.Abs(notches); i++)
                Axis(Scroll, Math.Sign(notches) * 0.1f);
        }

        // ---- whole actions ----

        /// <summary>Looks at the target, clicks it and waits until the move it started has ended.</summary>
        public static void ClickOn(Component target, string button = LeftClick) => ClickOn(target, Vector3.zero, button);

        /// <summary>As ClickOn, at the target's middle moved by `offset`.</summary>
        public static void ClickOn(Component target, Vector3 offset, string button = LeftClick)
        {
            LookAt(target, offset);
            Click(button);
            WaitForMoves();
        }

        /// <summary>Puts what the hand holds down where the player looks (a spot of a table, a container...).</summary>
        public static void PutDownAt(Vector3 point)
        {
            LookAt(point);
            Click();
            WaitForMoves();
        }

        /// <summary>The player steps by `delta` (walking there), keeping where it looks.</summary>
        public static void MoveBy(Vector3 delta)
        {
            Player.Me.transform.position += delta;
            Step();
        }

        /// <summary>Throws the held knife at a dart board's field from right in front of it (the stand-in's physics
        /// carries no flight): the tip just touching the field's face.</summary>
        public static void ThrowAtDartBoard(Collider field)
        {
            var knife = (Component)Held;
            var face = field.bounds;
            LookAt(face.center, Vector3.right, 0.6f);
            MoveBy(new Vector3(face.max.x + 0.175f, face.center.y, face.center.z) - knife.transform.position);
            ThrowHeld();
        }

        /// <summary>Holds the throw key for `seconds` (the longer, the stronger) and lets go.</summary>
        public static void ThrowHeld(float seconds = 0.5f)
        {
            Hold(Throw, seconds);
            WaitForMoves();
        }

        static Vector3 Flat(Vector3 v) => new Vector3(v.x, 0f, v.z);
    }
}
