using UnityEngine;
using InControl;

/// <summary>
/// The player's actions with their keyboard, mouse and gamepad bindings. Move and RotateCamera are
/// built from the single directions, so rebinding those rebinds the axes too.
/// </summary>
public class ControlBindings : PlayerActionSet
{
    public PlayerAction Left;
    public PlayerAction Right;
    public PlayerAction Up;
    public PlayerAction Down;
    public PlayerTwoAxisAction Move;

    public PlayerAction Run;
    public PlayerAction Interact;
    public PlayerAction Pause;

    public PlayerAction CameraLeft;
    public PlayerAction CameraRight;
    public PlayerOneAxisAction RotateCamera;
    public PlayerAction CamRotationTrigger;

    public ControlBindings()
    {
        // The names are the keys of the saved bindings.
        Left = CreatePlayerAction("Move Left");
        Right = CreatePlayerAction("Move Right");
        Up = CreatePlayerAction("Move Up");
        Down = CreatePlayerAction("Move Down");
        Move = CreateTwoAxisPlayerAction(Left, Right, Down, Up);

        Run = CreatePlayerAction("Run");
        Interact = CreatePlayerAction("Interact");
        Pause = CreatePlayerAction("Pause");

        CameraLeft = CreatePlayerAction("Camera Left");
        CameraRight = CreatePlayerAction("Camera Right");
        RotateCamera = CreateOneAxisPlayerAction(CameraLeft, CameraRight);
        CamRotationTrigger = CreatePlayerAction("Camera Rotation Trigger");
    }

    /// <summary>
    /// Keyboard, mouse and gamepad defaults. The Assign_ methods of the menus add the same gamepad
    /// bindings back after a rebind.
    /// </summary>
    public static ControlBindings DefaultControlBindings()
    {
        ControlBindings bindings = new ControlBindings();

        bindings.Left.AddDefaultBinding(KeyCode.A);
        bindings.Left.AddDefaultBinding(KeyCode.LeftArrow);
        bindings.Left.AddDefaultBinding(InputControlType.LeftStickLeft);

        bindings.Right.AddDefaultBinding(KeyCode.D);
        bindings.Right.AddDefaultBinding(KeyCode.RightArrow);
        bindings.Right.AddDefaultBinding(InputControlType.LeftStickRight);

        bindings.Up.AddDefaultBinding(KeyCode.W);
        bindings.Up.AddDefaultBinding(KeyCode.UpArrow);
        bindings.Up.AddDefaultBinding(InputControlType.LeftStickUp);

        bindings.Down.AddDefaultBinding(KeyCode.S);
        bindings.Down.AddDefaultBinding(KeyCode.DownArrow);
        bindings.Down.AddDefaultBinding(InputControlType.LeftStickDown);

        bindings.Run.AddDefaultBinding(KeyCode.LeftShift);
        bindings.Run.AddDefaultBinding(InputControlType.LeftTrigger);
        bindings.Run.AddDefaultBinding(InputControlType.RightTrigger);

        bindings.Interact.AddDefaultBinding(KeyCode.E);
        bindings.Interact.AddDefaultBinding(InputControlType.Action1);
        bindings.Interact.AddDefaultBinding(InputControlType.Action2);
        bindings.Interact.AddDefaultBinding(InputControlType.Action3);
        bindings.Interact.AddDefaultBinding(InputControlType.Action4);

        bindings.Pause.AddDefaultBinding(KeyCode.Escape);
        bindings.Pause.AddDefaultBinding(InputControlType.Command);

        // Mouse X and the right stick; the invert camera option swaps these two.
        bindings.CameraLeft.AddDefaultBinding(Mouse.NegativeX);
        bindings.CameraLeft.AddDefaultBinding(InputControlType.RightStickLeft);
        bindings.CameraRight.AddDefaultBinding(Mouse.PositiveX);
        bindings.CameraRight.AddDefaultBinding(InputControlType.RightStickRight);

        bindings.CamRotationTrigger.AddDefaultBinding(Mouse.RightButton);

        return bindings;
    }
}
