/*
 * Tests input through simulated keys and InControl devices. It covers the intro screen's start
 * prompt, the keyboard and controller bindings of BasePlayerActions, and the attach and detach
 * events of OUYA controllers.
 */
using System.Linq;
using InControl;
using TMPro;
using UnityEngine;
using Xunit;

public class InputTests : World
{
    static string prompt => Find<TextMeshProUGUI>("Start Text").text;

    [Fact]
    public void IntroContinuesOnReturnAfterTheFirstSecondOrOnAController()
    {
        Host.Load("Intro");
        Run(0.5f);
        // Return at 0.5 s is ignored. At 1.1 s it moves the prompt from PRESS START to TV: ON.
        Host.Press(KeyCode.Return);
        Run(0.1f);
        Assert.Equal("PRESS START", prompt);
        Run(0.5f);
        Host.Press(KeyCode.Return);
        Run(0.1f);
        Assert.Equal("TV: ON", prompt);

        var pad = new InputDevice();
        InputManager.AttachDevice(pad);
        Host.Load("Intro");
        Run(1.1f);
        // Start on an attached pad moves the intro on just as Return does.
        pad.Press(InputControlType.Start);
        Run(0.1f);
        InputManager.DetachDevice(pad);
        Assert.Equal("TV: ON", prompt);
    }

    [Fact]
    public void PlayerActionsReadKeysAndController()
    {
        var actions = new BasePlayerActions();
        BasePlayerActions.BindBasePlayerKeyboardActions(actions);
        Host.Press(KeyCode.W, 0.1f);
        Host.Press(KeyCode.LeftArrow, 0.1f);
        Host.Step(0.02f);
        // W and LeftArrow held together give (-1, 1), so the two axes combine.
        Assert.Equal(new Vector2(-1f, 1f), actions.Movement.Value);
        Host.Press(KeyCode.Escape);
        Host.Step(0.02f);
        Assert.True(actions.Pause.WasPressed);

        var pad = new InputDevice();
        actions.Device = pad;
        BasePlayerActions.BindBasePlayerJoystickActions(actions);
        Run(0.2f);
        Assert.Equal(Vector2.zero, actions.Movement.Value);
        pad.Press(InputControlType.LeftStickRight, 0.1f);
        pad.Press(InputControlType.DPadDown, 0.1f);
        Host.Step(0.02f);
        // Stick right and D-pad down give (1, -1). Start and Menu each trigger Pause.
        Assert.Equal(new Vector2(1f, -1f), actions.Movement.Value);
        foreach (var button in new[] { InputControlType.Start, InputControlType.Menu })
        {
            pad.Press(button);
            Host.Step(0.02f);
            Assert.True(actions.Pause.WasPressed);
        }
    }

    [Fact]
    public void OuyaControllersAttachAndDetachOncePerChange()
    {
        // Plug takes a zero-based index, while the device name counts from 1. Each change logs
        // exactly one attach or detach line, and a detached device leaves InputManager.Devices.
        OuyaEverywhereDevice.Plug(1, true);
        Run(0.1f);
        Assert.Single(Host.Lines, "device attached: OUYA Controller 2");
        InputDevice device = InputManager.Devices.Single(d => d.Name == "OUYA Controller 2");
        OuyaEverywhereDevice.Plug(1, false);
        Run(0.1f);
        Assert.Single(Host.Lines, "device detached: OUYA Controller 2");
        Assert.DoesNotContain(device, InputManager.Devices);
    }
}
