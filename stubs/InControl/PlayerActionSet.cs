// A replacement for InControl: action sets, actions, their bindings and the listeners that capture new ones.
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace InControl
{
    public class BindingListenOptions
    {
        public bool IncludeControllers = true;
    }

    public class PlayerActionSet
    {
        internal static readonly List<PlayerActionSet> live = new List<PlayerActionSet>();
        readonly List<PlayerAction> actions = new List<PlayerAction>();
        readonly List<PlayerOneAxisAction> oneAxis = new List<PlayerOneAxisAction>();
        readonly List<PlayerTwoAxisAction> twoAxis = new List<PlayerTwoAxisAction>();
        readonly BindingSourceListener keyListener = new KeyBindingSourceListener();
        readonly BindingSourceListener deviceListener = new DeviceBindingSourceListener();
        internal PlayerAction listening;

        public BindingListenOptions ListenOptions = new BindingListenOptions();
        public BindingSourceType LastInputType { get; internal set; }

        public IReadOnlyList<PlayerAction> Actions
        {
            get { return actions; }
        }

        protected PlayerActionSet()
        {
            live.Add(this);
        }

        protected PlayerAction CreatePlayerAction(string name)
        {
            PlayerAction action = new PlayerAction(name, this);
            actions.Add(action);
            return action;
        }

        protected PlayerOneAxisAction CreateOneAxisPlayerAction(PlayerAction negative, PlayerAction positive)
        {
            PlayerOneAxisAction action = new PlayerOneAxisAction(negative, positive);
            oneAxis.Add(action);
            return action;
        }

        protected PlayerTwoAxisAction CreateTwoAxisPlayerAction(PlayerAction negativeX, PlayerAction positiveX, PlayerAction negativeY, PlayerAction positiveY)
        {
            PlayerTwoAxisAction action = new PlayerTwoAxisAction(negativeX, positiveX, negativeY, positiveY);
            twoAxis.Add(action);
            return action;
        }

        internal void StartListening(PlayerAction action)
        {
            listening = action;
            keyListener.Reset();
            deviceListener.Reset();
        }

        internal void Update()
        {
            if (listening != null)
            {
                // Only keyboard and gamepad are listened for; InControl also has a mouse listener,
                // so a mouse binding can be captured there but not here.
                BindingSource found = keyListener.Listen(ListenOptions, InputManager.Gamepad);
                if (found == null && ListenOptions.IncludeControllers)
                {
                    found = deviceListener.Listen(ListenOptions, InputManager.Gamepad);
                }
                if (found != null)
                {
                    // The binding is added at once, skipped only if this action already has the
                    // same one; InControl's listen options can also cap the bindings per action
                    // and reject or unset duplicates elsewhere in the set.
                    listening.AddBinding(found);
                    listening = null;
                }
            }
            foreach (PlayerAction action in actions)
            {
                action.Update(InputManager.Gamepad);
            }
            foreach (PlayerOneAxisAction action in oneAxis)
            {
                action.Update();
            }
            foreach (PlayerTwoAxisAction action in twoAxis)
            {
                action.Update();
            }
        }

        // Bindings back to the defaults.
        public void Reset()
        {
            listening = null;
            foreach (PlayerAction action in actions)
            {
                action.ResetBindings();
            }
        }

        public void Destroy()
        {
            live.Remove(this);
        }

        // One line per action: "Name=Type:Value,Type:Value".
        public string Save()
        {
            // The text is readable lines, where InControl's Save gives base64-encoded binary, so
            // saved strings do not carry over between the two.
            StringBuilder text = new StringBuilder();
            foreach (PlayerAction action in actions)
            {
                List<string> entries = new List<string>();
                foreach (BindingSource binding in action.Bindings)
                {
                    entries.Add(binding.BindingSourceType + ":" + binding.Name);
                }
                text.Append(action.Name).Append('=').Append(string.Join(",", entries)).Append('\n');
            }
            return text.ToString();
        }

        // Actions named in the text get exactly the saved bindings; others keep theirs.
        public void Load(string data)
        {
            // A null string or a bad type or value name throws out of here, after earlier lines
            // have already changed their actions; InControl catches load errors and logs them.
            foreach (string line in data.Split('\n'))
            {
                int split = line.IndexOf('=');
                PlayerAction action = split < 0 ? null : actions.Find(a => a.Name == line.Substring(0, split));
                if (action == null)
                {
                    continue;
                }
                action.ClearBindings();
                foreach (string entry in line.Substring(split + 1).Split(',', StringSplitOptions.RemoveEmptyEntries))
                {
                    string[] parts = entry.Split(':');
                    switch (Enum.Parse<BindingSourceType>(parts[0]))
                    {
                        case BindingSourceType.KeyBindingSource:
                            action.AddBinding(new KeyBindingSource(Enum.Parse<KeyCode>(parts[1])));
                            break;
                        case BindingSourceType.MouseBindingSource:
                            action.AddBinding(new MouseBindingSource(Enum.Parse<Mouse>(parts[1])));
                            break;
                        case BindingSourceType.DeviceBindingSource:
                            action.AddBinding(new DeviceBindingSource(Enum.Parse<InputControlType>(parts[1])));
                            break;
                    }
                }
            }
        }
    }

    public class PlayerAction
    {
        readonly PlayerActionSet owner;
        readonly List<BindingSource> bindings = new List<BindingSource>();
        readonly List<BindingSource> defaults = new List<BindingSource>();

        public string Name { get; }
        public float Value { get; private set; }
        public bool IsPressed { get; private set; }
        public bool WasPressed { get; private set; }
        public bool WasReleased { get; private set; }
        public bool HasChanged { get; private set; }

        public IReadOnlyList<BindingSource> Bindings
        {
            get { return bindings; }
        }

        public bool IsListeningForBinding
        {
            get { return owner.listening == this; }
        }

        internal PlayerAction(string name, PlayerActionSet owner)
        {
            Name = name;
            this.owner = owner;
        }

        public void AddDefaultBinding(KeyCode key)
        {
            AddDefault(new KeyBindingSource(key));
        }

        public void AddDefaultBinding(Mouse control)
        {
            AddDefault(new MouseBindingSource(control));
        }

        public void AddDefaultBinding(InputControlType control)
        {
            AddDefault(new DeviceBindingSource(control));
        }

        void AddDefault(BindingSource binding)
        {
            if (!defaults.Exists(binding.SameAs))
            {
                defaults.Add(binding);
            }
            AddBinding(binding);
        }

        internal void AddBinding(BindingSource binding)
        {
            if (!bindings.Exists(binding.SameAs))
            {
                bindings.Add(binding);
            }
        }

        internal void ResetBindings()
        {
            bindings.Clear();
            bindings.AddRange(defaults);
        }

        public void ClearBindings()
        {
            bindings.Clear();
        }

        // The next key pressed and released becomes a binding of this action.
        public void ListenForBinding()
        {
            owner.StartListening(this);
        }

        // Value is the strongest binding; the set's last input type follows the binding that gave it.
        internal void Update(InputDevice device)
        {
            float value = 0f;
            BindingSource source = null;
            foreach (BindingSource binding in bindings)
            {
                float v = binding.GetValue(device);
                if (Math.Abs(v) > Math.Abs(value))
                {
                    value = v;
                    source = binding;
                }
            }
            if (source != null)
            {
                owner.LastInputType = source.BindingSourceType;
            }
            bool wasPressed = IsPressed;
            HasChanged = value != Value;
            Value = value;
            IsPressed = value >= 0.5f;
            WasPressed = IsPressed && !wasPressed;
            WasReleased = !IsPressed && wasPressed;
        }
    }

    public class PlayerOneAxisAction
    {
        readonly PlayerAction negative, positive;

        public float Value { get; private set; }
        public bool HasChanged { get; private set; }

        internal PlayerOneAxisAction(PlayerAction negative, PlayerAction positive)
        {
            this.negative = negative;
            this.positive = positive;
        }

        internal void Update()
        {
            float value = positive.Value - negative.Value;
            HasChanged = value != Value;
            Value = value;
        }

        public static implicit operator float(PlayerOneAxisAction action)
        {
            return action.Value;
        }
    }

    public class PlayerTwoAxisAction
    {
        readonly PlayerAction negativeX, positiveX, negativeY, positiveY;

        public float X { get; private set; }
        public float Y { get; private set; }
        public bool HasChanged { get; private set; }

        internal PlayerTwoAxisAction(PlayerAction negativeX, PlayerAction positiveX, PlayerAction negativeY, PlayerAction positiveY)
        {
            this.negativeX = negativeX;
            this.positiveX = positiveX;
            this.negativeY = negativeY;
            this.positiveY = positiveY;
        }

        internal void Update()
        {
            float x = positiveX.Value - negativeX.Value;
            float y = positiveY.Value - negativeY.Value;
            HasChanged = x != X || y != Y;
            X = x;
            Y = y;
        }
    }
}
