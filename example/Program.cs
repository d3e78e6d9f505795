using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Globalization;
using System.Threading;
using UnityEngine;

/// <summary>
/// The start: registers the scenes, loads the one named (default Intro) and runs the frame loop in
/// real time. Each line of standard input presses a key: a KeyCode name, optionally with a hold
/// time in seconds ("Return", "D 0.5"). It ends when standard input ends.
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
                if (!Enum.TryParse(parts[0], true, out KeyCode key))
                {
                    Console.WriteLine("unknown key: " + parts[0]);
                    continue;
                }
                float hold = parts.Length > 1 ? float.Parse(parts[1], CultureInfo.InvariantCulture) : 0f;
                Host.Press(key, hold);
                released = Math.Max(released, last + hold + 0.1);
            }
            Thread.Sleep(15);
            double now = clock.Elapsed.TotalSeconds;
            Host.Step((float)(now - last));
            last = now;
        }
    }
}
