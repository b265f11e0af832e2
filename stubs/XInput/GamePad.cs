// Stand-in for XInputDotNetPure.GamePad (XInputDotNet): holds the rumble motor speeds last set per pad; no device is driven.
using UnityEngine;

namespace XInputDotNetPure
{
    public static class GamePad
    {
        static readonly float[] left = new float[4];
        static readonly float[] right = new float[4];

        static GamePad()
        {
            Engine.Resetting += () => { System.Array.Clear(left, 0, 4); System.Array.Clear(right, 0, 4); };
        }

        /// <summary>Left (heavy) and right (light) motor speeds, 0..1.</summary>
        public static void SetVibration(PlayerIndex playerIndex, float leftMotor, float rightMotor)
        {
            left[(int)playerIndex] = Mathf.Clamp01(leftMotor);
            right[(int)playerIndex] = Mathf.Clamp01(rightMotor);
        }

        /// <summary>The motor speeds last set for the pad (left, right).</summary>
        public static Vector2 GetVibration(PlayerIndex playerIndex) => new Vector2(left[(int)playerIndex], right[(int)playerIndex]);
    }
}
