using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Threading;
using InControl;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The start: registers the scenes, loads the one named (default Intro) and runs the frame loop in
/// real time. Each line of standard input presses a key or, on the first attached controller, a
/// control: its name, optionally with a hold time in seconds ("Return", "D 0.5", "Start"). "plug N"
/// and "unplug N" plug OUYA controller N (0 to 3) in or out; "click NAME" clicks the button on the
/// object named NAME. It ends when standard input ends.
/// </summary>
public static class Program
{
    public static void Main(string[] _args)
    {
        Scenes.Register();
        var lines = new ConcurrentQueue<string>();
        bool inputEnded = false;
        new Thread(() =>
        {
            for (string line; (line = Console.ReadLine()) != null;) lines.Enqueue(line);
            inputEnded = true;
        }) { IsBackground = true }.Start();

        Host.Load(_args.Length > 0 ? _args[0] : "Intro");
        var clock = Stopwatch.StartNew();
        double last = 0, released = 0;
        while (!inputEnded || !lines.IsEmpty || last < released)
        {
            while (lines.TryDequeue(out string line))
            {
                string[] parts = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length == 0) continue;
                float hold = parts.Length > 1 && float.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds) ? seconds : 0f;
                if (Enum.TryParse(parts[0], true, out KeyCode key)) Host.Press(key, hold);
                else if (Enum.TryParse(parts[0], true, out InputControlType control))
                {
                    if (InputManager.Devices.Count > 0) InputManager.Devices[0].Press(control, hold);
                    else Console.WriteLine("no controller attached");
                }
                else if (parts.Length == 2 && (parts[0] == "plug" || parts[0] == "unplug") && int.TryParse(parts[1], out int index) && index >= 0 && index < 4)
                    OuyaEverywhereDevice.Plug(index, parts[0] == "plug");
                else if (parts[0] == "click" && parts.Length > 1) click(string.Join(' ', parts.Skip(1)));
                else
                {
                    Console.WriteLine("unknown key: " + parts[0]);
                    continue;
                }
                released = Math.Max(released, last + hold + 0.1);
            }
            Thread.Sleep(15);
            double now = clock.Elapsed.TotalSeconds;
            Host.Step((float)(now - last));
            last = now;
        }
    }

    /// <summary>The EventSystem's part: clicks the button on the active object of that name.</summary>
    static void click(string _name)
    {
        Button button = UnityEngine.Object.FindObjectsOfType<Button>().FirstOrDefault(b => b.name == _name && b.enabled);
        if (button != null) button.onClick.Invoke();
        else Console.WriteLine("no button: " + _name);
    }
}
