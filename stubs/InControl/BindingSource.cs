// A replacement for InControl: binding sources (keys, mouse, gamepad) and the listeners that capture them.
using UnityEngine;

namespace InControl
{
    public abstract class BindingSource
    {
        public abstract string Name { get; }
        public abstract BindingSourceType BindingSourceType { get; }
        public abstract float GetValue(InputDevice device);

        internal bool SameAs(BindingSource other)
        {
            return other.BindingSourceType == BindingSourceType && other.Name == Name;
        }
    }

    public class KeyBindingSource : BindingSource
    {
        readonly KeyCode key;

        /// <summary>
        /// Binds one Unity KeyCode; InControl's key bindings use its own Key enum and can hold
        /// modifier combinations.
        /// </summary>
        public KeyBindingSource(KeyCode key)
        {
            this.key = key;
        }

        public override string Name
        {
            get { return key.ToString(); }
        }

        public override BindingSourceType BindingSourceType
        {
            get { return BindingSourceType.KeyBindingSource; }
        }

        public override float GetValue(InputDevice device)
        {
            return Input.GetKey(key) ? 1f : 0f;
        }
    }

    public class MouseBindingSource : BindingSource
    {
        readonly Mouse control;

        public MouseBindingSource(Mouse control)
        {
            this.control = control;
        }

        public override string Name
        {
            get { return control.ToString(); }
        }

        public override BindingSourceType BindingSourceType
        {
            get { return BindingSourceType.MouseBindingSource; }
        }

        public override float GetValue(InputDevice device)
        {
            switch (control)
            {
                case Mouse.NegativeX:
                    return Mathf.Max(0f, -Input.GetAxis("Mouse X"));
                case Mouse.PositiveX:
                    return Mathf.Max(0f, Input.GetAxis("Mouse X"));
                default:
                    return Input.GetMouseButton(1) ? 1f : 0f;
            }
        }
    }

    public class DeviceBindingSource : BindingSource
    {
        readonly InputControlType control;

        public DeviceBindingSource(InputControlType control)
        {
            this.control = control;
        }

        public override string Name
        {
            get { return control.ToString(); }
        }

        public override BindingSourceType BindingSourceType
        {
            get { return BindingSourceType.DeviceBindingSource; }
        }

        public override float GetValue(InputDevice device)
        {
            return device.ControlValue(control);
        }
    }

    // A key counts once it is pressed after listening starts and then released.
    public class KeyBindingSourceListener : BindingSourceListener
    {
        KeyCode pending;

        public void Reset()
        {
            pending = KeyCode.None;
        }

        public BindingSource Listen(BindingListenOptions listenOptions, InputDevice device)
        {
            // listenOptions is not read here; InControl's key listener returns nothing when the
            // options exclude keys.
            if (pending == KeyCode.None)
            {
                pending = System.Array.Find(InputManager.Keys, Input.GetKeyDown);
                return null;
            }
            return Input.GetKey(pending) ? null : new KeyBindingSource(pending);
        }
    }

    // A gamepad control counts once it is pushed past half and let go.
    public class DeviceBindingSourceListener : BindingSourceListener
    {
        InputControlType? pending;

        public void Reset()
        {
            pending = null;
        }

        public BindingSource Listen(BindingListenOptions listenOptions, InputDevice device)
        {
            if (pending == null)
            {
                foreach (InputControlType control in System.Enum.GetValues(typeof(InputControlType)))
                {
                    if (device.ControlValue(control) >= 0.5f)
                    {
                        pending = control;
                    }
                }
                return null;
            }
            return device.ControlValue(pending.Value) >= 0.5f ? null : new DeviceBindingSource(pending.Value);
        }
    }
}
