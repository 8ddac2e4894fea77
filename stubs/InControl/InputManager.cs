// A replacement for InControl: the manager, the input manager with the host's gamepad, devices and the UI input module.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace InControl
{
    public enum InputControlType
    {
        LeftStickUp,
        LeftStickDown,
        LeftStickLeft,
        LeftStickRight,
        RightStickLeft,
        RightStickRight,
        LeftTrigger,
        RightTrigger,
        Action1,
        Action2,
        Action3,
        Action4,
        Command
    }

    public enum Mouse
    {
        NegativeX,
        PositiveX,
        RightButton
    }

    // A gamepad: each control holds a value from 0 to 1 (stick directions as separate controls).
    public class InputDevice
    {
        readonly Dictionary<InputControlType, float> controls = new Dictionary<InputControlType, float>();

        public void SetControl(InputControlType control, float value)
        {
            controls[control] = value;
        }

        public float ControlValue(InputControlType control)
        {
            float value;
            controls.TryGetValue(control, out value);
            return value;
        }
    }

    public static class InputManager
    {
        // The host's gamepad, read by device bindings.
        public static InputDevice Gamepad = new InputDevice();

        // Keyboard keys only: no mouse or joystick buttons.
        internal static readonly KeyCode[] Keys = Array.FindAll((KeyCode[])Enum.GetValues(typeof(KeyCode)), k =>
            k != KeyCode.None && !k.ToString().StartsWith("Mouse") && !k.ToString().StartsWith("Joystick"));

        public static bool AnyKeyIsPressed
        {
            get { return Array.Exists(Keys, Input.GetKey); }
        }

        public static void ResetForHost()
        {
            Gamepad = new InputDevice();
            PlayerActionSet.live.Clear();
            InControlManager.updater = null;
        }
    }

    // Updates every live action set once a frame, before other scripts.
    [DefaultExecutionOrder(-10000)]
    public class InControlManager : MonoBehaviour
    {
        public bool dontDestroyOnLoad;
        internal static InControlManager updater;

        void Start()
        {
            if (dontDestroyOnLoad)
            {
                DontDestroyOnLoad(gameObject);
            }
        }

        void Update()
        {
            // With several managers only one does the work.
            if (updater == null)
            {
                updater = this;
            }
            if (updater == this)
            {
                foreach (PlayerActionSet set in PlayerActionSet.live.ToArray())
                {
                    set.Update();
                }
            }
        }
    }

    public class InControlInputModule : BaseInputModule
    {
        public bool allowMouseInput = true;
    }
}
