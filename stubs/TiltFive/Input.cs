// Stand-in for the TiltFive wand SDK (a device). The host sets the wand's state with SetButton,
// SetTrigger and SetStickTilt; down and up edges hold for one frame, as for the keyboard.
using System.Collections.Generic;
using UnityEngine;

namespace TiltFive
{
    /// <summary>
    /// Setters stage pending state; NextFrame publishes it to the getters and keeps the prior frame
    /// for edge checks.
    /// </summary>
    public enum ControllerIndex { Primary = 0 }

    public static class Input
    {
        public enum WandButton { VIRTUAL_LEFT, VIRTUAL_DOWN, VIRTUAL_RIGHT, VIRTUAL_UP, BUMPER_RIGHT, BUMPER_LEFT, CENTER, STICK_CLICK, Z, One, Two }

        static readonly HashSet<WandButton> s_pending = new HashSet<WandButton>(), s_now = new HashSet<WandButton>(), s_before = new HashSet<WandButton>();
        static float s_pendingTrigger, s_trigger;
        static Vector2 s_pendingStick, s_stick;

        public static void SetButton(WandButton button, bool down) { if (down) s_pending.Add(button); else s_pending.Remove(button); }
        public static void SetTrigger(float value) => s_pendingTrigger = value;
        public static void SetStickTilt(Vector2 tilt) => s_pendingStick = tilt;

        /// <summary>
        /// The controller index is ignored: every query reads one wand, unlike the SDK.
        /// </summary>
        public static bool GetButton(WandButton button, ControllerIndex controllerIndex = ControllerIndex.Primary) => s_now.Contains(button);
        public static bool GetButtonDown(WandButton button, ControllerIndex controllerIndex = ControllerIndex.Primary) => s_now.Contains(button) && !s_before.Contains(button);
        public static bool GetButtonUp(WandButton button, ControllerIndex controllerIndex = ControllerIndex.Primary) => !s_now.Contains(button) && s_before.Contains(button);
        public static float GetTrigger(ControllerIndex controllerIndex = ControllerIndex.Primary) => s_trigger;
        public static Vector2 GetStickTilt(ControllerIndex controllerIndex = ControllerIndex.Primary) => s_stick;

        internal static void NextFrame()
        {
            s_before.Clear();
            s_before.UnionWith(s_now);
            s_now.Clear();
            s_now.UnionWith(s_pending);
            s_trigger = s_pendingTrigger;
            s_stick = s_pendingStick;
        }

        internal static void Reset()
        {
            s_pending.Clear(); s_now.Clear(); s_before.Clear();
            s_pendingTrigger = s_trigger = 0;
            s_pendingStick = s_stick = Vector2.zero;
        }
    }
}

// The SDK's logging namespace, which PauseGame names; nothing from it is called.
namespace TiltFive.Logging
{
    public static class Log { }
}
