/*
 * Builds an InControl action set of four directional actions merged into one two-axis Movement
 * action, plus Pause; the static binders attach default keyboard or joystick bindings to a set
 * already built by the constructor, so they rely on its fields having been created first.
 */
using InControl;

public class BasePlayerActions : InControl.PlayerActionSet 
{
    PlayerAction moveUp;
    PlayerAction moveDown;
    PlayerAction moveLeft;
    PlayerAction moveRight;

    public PlayerTwoAxisAction Movement;
    public PlayerAction Pause;

    public BasePlayerActions()
    {
        moveUp = CreatePlayerAction("Move Up");
        moveDown = CreatePlayerAction("Move Down");
        moveLeft = CreatePlayerAction("Move Left");
        moveRight = CreatePlayerAction("Move Right");

        Pause = CreatePlayerAction("Pause");

        // Arguments run negative X, positive X, negative Y, positive Y, so holding only Right
        // reads as Movement (1, 0) and only Down as (0, -1).
        Movement = CreateTwoAxisPlayerAction(moveLeft, moveRight, moveDown, moveUp);

        // These options govern runtime rebinding: controller inputs may be captured, and each
        // action can hold up to ten bindings.
        ListenOptions.IncludeControllers = true;
        ListenOptions.MaxAllowedBindings = 10;
    }

    public static void BindBasePlayerKeyboardActions(BasePlayerActions actions)
    {
        actions.moveLeft.AddDefaultBinding(Key.A);
        actions.moveDown.AddDefaultBinding(Key.S);
        actions.moveRight.AddDefaultBinding(Key.D);
        actions.moveUp.AddDefaultBinding(Key.W);

        actions.moveLeft.AddDefaultBinding(Key.LeftArrow);
        actions.moveDown.AddDefaultBinding(Key.DownArrow);
        actions.moveRight.AddDefaultBinding(Key.RightArrow);
        actions.moveUp.AddDefaultBinding(Key.UpArrow);

        actions.Pause.AddDefaultBinding(Key.Escape);
    }

    /// <summary>
    /// Stick and D-pad feed the same directions, and Pause answers to either Start or Menu.
    /// </summary>
    public static void BindBasePlayerJoystickActions(BasePlayerActions actions)
    {
        actions.moveUp.AddDefaultBinding(InputControlType.LeftStickUp);
        actions.moveDown.AddDefaultBinding(InputControlType.LeftStickDown);
        actions.moveLeft.AddDefaultBinding(InputControlType.LeftStickLeft);
        actions.moveRight.AddDefaultBinding(InputControlType.LeftStickRight);

        actions.moveUp.AddDefaultBinding(InputControlType.DPadUp);
        actions.moveDown.AddDefaultBinding(InputControlType.DPadDown);
        actions.moveLeft.AddDefaultBinding(InputControlType.DPadLeft);
        actions.moveRight.AddDefaultBinding(InputControlType.DPadRight);

        actions.Pause.AddDefaultBinding(InputControlType.Start);
        actions.Pause.AddDefaultBinding(InputControlType.Menu);
    }
}
