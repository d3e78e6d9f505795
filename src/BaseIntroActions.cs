using InControl;

public class BaseIntroActions : InControl.PlayerActionSet 
{
    public PlayerAction Continue;

    public BaseIntroActions()
    {
        Continue = CreatePlayerAction("Continue");
    }

    public static void BindPlayerIntroKeyboardActions(BaseIntroActions actions)
    {
        actions.Continue.AddDefaultBinding(Key.Return);
        actions.Continue.AddDefaultBinding(Key.Space);
    }

    public static void BindPlayerIntroJoystickActions(BaseIntroActions actions)
    {
        actions.Continue.AddDefaultBinding(InputControlType.Action1);
        actions.Continue.AddDefaultBinding(InputControlType.Start);
    }
}
