// Stand-in for InControl (the parts that src/InControl doesn't hold): action sets read keys
// through UnityEngine.Input and controls from their Device, which the host's part presses; the
// input manager updates its device managers each frame, before the scripts' Update.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using UnityEngine;

namespace InControl
{
    public enum Key { None, A, S, D, W, LeftArrow, RightArrow, UpArrow, DownArrow, Escape, Return, Space }

    public enum InputControlType
    {
        None, LeftStickUp, LeftStickDown, LeftStickLeft, LeftStickRight,
        DPadUp, DPadDown, DPadLeft, DPadRight, Action1, Start, Menu
    }

    public class InputDevice
    {
        public string Name { get; protected set; } = "";
        /// <summary>Presses a control from the next frame on, held for the given seconds (host's part).</summary>
        public void Press(InputControlType _control, float _hold = 0f) => UnityEngine.Input.Queue((this, _control), _hold);
    }

    public abstract class InputDeviceManager
    {
        protected List<InputDevice> devices = new List<InputDevice>();
        public abstract void Update(ulong updateTick, float deltaTime);
    }

    public class OuyaEverywhereDevice : InputDevice
    {
        static readonly bool[] plugged = new bool[4];
        readonly int index;

        public OuyaEverywhereDevice(int _index) { index = _index; }
        /// <summary>Plugs controller _index in or out, as the OUYA plugin would report it (host's part).</summary>
        public static void Plug(int _index, bool _connected) => plugged[_index] = _connected;
        public bool IsConnected => plugged[index];
        public void BeforeAttach() => Name = "OUYA Controller " + (index + 1);
    }

    public static class InputManager
    {
        static readonly List<InputDevice> devices = new List<InputDevice>();
        static readonly List<InputDeviceManager> managers = new List<InputDeviceManager>();
        static ulong updateTick;
        public static ReadOnlyCollection<InputDevice> Devices => devices.AsReadOnly();
        /// <summary>Registers a device manager of the type, once.</summary>
        public static void AddDeviceManager<T>() where T : InputDeviceManager, new()
        {
            if (!managers.OfType<T>().Any()) managers.Add(new T());
        }
        internal static void Update()
        {
            updateTick++;
            foreach (var manager in managers) manager.Update(updateTick, Time.unscaledDeltaTime);
        }
        public static void AttachDevice(InputDevice _device)
        {
            if (devices.Contains(_device)) return;
            devices.Add(_device);
            UnityEngine.Debug.Print("device attached: " + _device.Name);
        }
        public static void DetachDevice(InputDevice _device)
        {
            if (devices.Remove(_device)) UnityEngine.Debug.Print("device detached: " + _device.Name);
        }
    }

    public class BindingListenOptions
    {
        public bool IncludeControllers;
        public uint MaxAllowedBindings;
    }

    public class PlayerActionSet
    {
        public InputDevice Device { get; set; }
        public BindingListenOptions ListenOptions { get; } = new BindingListenOptions();
        protected PlayerAction CreatePlayerAction(string _name) => new PlayerAction(_name, this);
        protected PlayerTwoAxisAction CreateTwoAxisPlayerAction(PlayerAction _negativeX, PlayerAction _positiveX, PlayerAction _negativeY, PlayerAction _positiveY) =>
            new PlayerTwoAxisAction(_negativeX, _positiveX, _negativeY, _positiveY);
    }

    public class PlayerAction
    {
        readonly List<object> bindings = new List<object>();
        readonly PlayerActionSet owner;
        public string Name { get; }

        internal PlayerAction(string _name, PlayerActionSet _owner) { Name = _name; owner = _owner; }
        public void AddDefaultBinding(Key _key) => bindings.Add(Enum.Parse<KeyCode>(_key.ToString()));
        public void AddDefaultBinding(InputControlType _control) => bindings.Add(_control);

        IEnumerable<object> buttons() => bindings.Where(b => b is KeyCode || owner.Device != null)
            .Select(b => b is InputControlType c ? (object)(owner.Device, c) : b);
        public bool IsPressed => buttons().Any(UnityEngine.Input.Held);
        public bool WasPressed => buttons().Any(UnityEngine.Input.Down);
        public float Value => IsPressed ? 1f : 0f;
    }

    public class PlayerTwoAxisAction
    {
        readonly PlayerAction negativeX, positiveX, negativeY, positiveY;
        internal PlayerTwoAxisAction(PlayerAction _negativeX, PlayerAction _positiveX, PlayerAction _negativeY, PlayerAction _positiveY)
        {
            negativeX = _negativeX; positiveX = _positiveX; negativeY = _negativeY; positiveY = _positiveY;
        }
        public float X => positiveX.Value - negativeX.Value;
        public float Y => positiveY.Value - negativeY.Value;
        public Vector2 Value => new Vector2(X, Y);
    }
}
