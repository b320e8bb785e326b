using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

//One trial as the launcher stand-in and the example's scene run it, in this process: the
//pipe is GameManagerPipe + this process's first argument, as GameManager names it.
public sealed class Trial : IDisposable
{
    /// <summary>
    /// Read fresh for each trial from the trial1.cfg beside the test assembly.
    /// </summary>
    public readonly string[] config = File.ReadAllLines(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "trial1.cfg"));
    public readonly Launcher launcher = new Launcher(Environment.GetCommandLineArgs()[1]);
    public readonly string ready;
    public readonly Scene scene;
    public readonly GameManager gm;
    public readonly string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
    public bool quit;

    //Edits the example's config (its 25 lines, from 0), then runs the hand-shake.
    public Trial(Action<string[]> edit = null)
    {
        // Recording is off unless a test turns it on; data goes to a fresh temp folder, which
        // Dispose deletes.
        config[20] = "False";
        config[21] = folder;
        if (edit != null)
        {
            edit(config);
        }
        // Start blocks until the sim connects in Awake, so it runs on another task; Result then
        // waits for the ready line.
        Task<string> started = Task.Run(() => launcher.Start(config));
        // Resets the process-wide state a previous trial may have left behind.
        Time.timeScale = 1f;
        GameManager.instance = null;
        Application.quitting += Quit;
        scene = new Scene();
        gm = scene.gameManager;
        scene.Send("Awake");
        ready = started.Result;
    }

    void Quit()
    {
        quit = true;
    }

    public void Steps(int count)
    {
        for (int i = 0; i < count; i++)
        {
            scene.Frame();
        }
    }

    //Sends a line from the launcher and waits until the sim has taken it.
    public void Say(string line, Func<bool> taken)
    {
        launcher.Send(line);
        Assert.True(SpinWait.SpinUntil(taken, 5000), line);
    }

    public void Dispose()
    {
        // A trial still running is told to quit, then given the GameManager Update that carries
        // the quit out.
        if (!quit)
        {
            Say("Quit", () => gm.appQuitF);
            scene.gameManager_obj.SendMessage("Update");
        }
        scene.Send("OnApplicationQuit");
        // Unsubscribed so a later trial's quit does not set this trial's flag.
        Application.quitting -= Quit;
        launcher.Close();
        Directory.Delete(folder, true);
    }
}
