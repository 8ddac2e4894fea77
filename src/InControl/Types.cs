/*
 * Declares InControl binding and device types: two small interfaces, a set of enumerations and a
 * plain log record struct. No member has a body or an explicit value, so enum integers follow
 * declaration order from zero, and a default field of each enum type reads as its first member.
 */
namespace InControl
{
    public interface BindingSourceListener
    {
        void Reset();

        BindingSource Listen(BindingListenOptions listenOptions, InputDevice device);
    }

    public enum BindingSourceRejectionType
    {
        None,
        DuplicateBindingOnAction,
        DuplicateBindingOnActionSet
    }

    /// <summary>
    /// OptionsSetter builds its key labels by comparing each binding against KeyBindingSource, so
    /// bindings of any other source type never appear in those labels.
    /// </summary>
    public enum BindingSourceType
    {
        None,
        DeviceBindingSource,
        KeyBindingSource,
        MouseBindingSource,
        UnknownDeviceBindingSource
    }

    public enum DragAxis
    {
        Both,
        Horizontal,
        Vertical
    }

    public interface InputControlSource
    {
        float GetValue(InputDevice inputDevice);

        bool GetState(InputDevice inputDevice);
    }

    public enum InputDeviceClass
    {
        Unknown,
        Keyboard,
        Mouse,
        Controller,
        Remote,
        FlightStick
    }

    public enum InputDeviceStyle
    {
        Unknown,
        Xbox360,
        XboxOne,
        PlayStation2,
        PlayStation3,
        PlayStation4,
        PlayStationVita,
        PlayStationMove,
        Ouya,
        Steam,
        AppleMFi,
        AmazonFireTV,
        NVIDIAShield,
        NintendoWii,
        NintendoWiiU,
        NintendoSwitch,
        Vive,
        Oculus
    }

    /// <summary>
    /// None is member zero, so an InputRangeType field that is never assigned reads as None.
    /// </summary>
    public enum InputRangeType
    {
        None,
        MinusOneToOne,
        OneToMinusOne,
        ZeroToOne,
        ZeroToMinusOne,
        OneToZero,
        MinusOneToZero,
        ZeroToNegativeInfinity,
        ZeroToPositiveInfinity,
        Everything
    }

    public enum LockAxis
    {
        None,
        Horizontal,
        Vertical
    }

    /// <summary>
    /// A default LogMessage has null text and type Info, because Info is the first and therefore
    /// zero member of LogMessageType.
    /// </summary>
    public struct LogMessage
    {
        public string text;
        public LogMessageType type;
    }

    public enum LogMessageType
    {
        Info,
        Warning,
        Error
    }
}
