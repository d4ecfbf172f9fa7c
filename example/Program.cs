// The start: builds the game's scenes on the Unity stand-in, loads the Launcher and runs the frame
// loop in real time (about 30 frames a second). Commands typed on standard input are fed in as
// the mouse; the screen is printed whenever what it shows changes.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Threading;
using UnityEngine.SceneManagement;

static class Program
{
    static void Main()
    {
        var typed = new ConcurrentQueue<string>();
        new Thread(() =>
        {
            string line;
            while ((line = Console.ReadLine()) != null) typed.Enqueue(line);
            typed.Enqueue("quit");
        }) { IsBackground = true }.Start();

        Console.WriteLine(Commands.Help);
        Scenes.Register();
        SceneManager.LoadScene(0);
        var clock = Stopwatch.StartNew();
        double last = 0;
        string shown = null;
        while (true)
        {
            while (typed.TryDequeue(out var line))
            {
                if (line.Trim() == "quit") return;
                Commands.Add(line);
            }
            Thread.Sleep(Math.Max(0, 33 - (int)((clock.Elapsed.TotalSeconds - last) * 1000)));
            double now = clock.Elapsed.TotalSeconds;
            Commands.Frame((float)(now - last));
            last = now;
            var screen = Screen.Render();
            if (screen != shown) Console.Write("\n" + (shown = screen));
        }
    }
}
