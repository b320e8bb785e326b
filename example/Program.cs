// The start of the sim: plays Unity's player for the ExperimentalEnvComplex scene.
// Run: mono ExperimentalEnvComplex.exe <trial>, after the launcher serves that trial.
// Typed lines: "drop N" carries a target of colour N into zone N, "cam N" picks view N.
using System;
using System.Diagnostics;
using System.Threading;
using UnityEngine;

static class Program
{
    static void Main()
    {
        bool quit = false;
        // The loop below checks this flag only between frames, so the frame in which the app quits
        // always finishes first.
        Application.quitting += () => quit = true;
        Scene scene = new Scene();
        scene.Send("Awake");
        scene.Send("Start");

        Thread input = new Thread(() =>
        {
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                string[] words = line.Split(' ');
                int n;
                if (words.Length != 2 || !int.TryParse(words[1], out n))
                {
                    continue;
                }
                // Frames run on the main thread and typed commands on this one; the lock keeps a
                // drop or a camera change from landing inside a frame.
                lock (scene)
                {
                    if (words[0] == "drop" && !scene.Drop(n))
                    {
                        Console.WriteLine("no target of colour " + n + " left");
                    }
                    else if (words[0] == "cam")
                    {
                        scene.guiHandler.CameraView(n);
                    }
                }
            }
        });
        // A background thread, so a ReadLine still waiting does not keep the process alive once
        // Main returns.
        input.IsBackground = true;
        input.Start();

        //A frame each fixed step of Unity's: 0.02 s
        Stopwatch clock = Stopwatch.StartNew();
        for (long step = 1; !quit; step++)
        {
            lock (scene)
            {
                scene.Frame();
            }
            if (step % 50 == 0)
            {
                Console.WriteLine(scene.Hud());
            }
            // Step n is due at n * 20 ms, e.g. step 50 at 1000 ms; a late loop skips the sleep and
            // catches up frame after frame.
            long wait = step * 20 - clock.ElapsedMilliseconds;
            if (wait > 0)
            {
                Thread.Sleep((int)wait);
            }
        }
        Console.WriteLine(scene.Hud());
        scene.Send("OnApplicationQuit");
    }
}
