// A stand-in for the experiment launcher, a separate program not in this repository: it
// serves one trial's pipe, hands the sim the trial's config and passes on what is typed.
// Run: mono Launcher.exe <trial> <config file>
using System;
using System.IO;
using System.IO.Pipes;
using System.Threading;

public class Launcher
{
    readonly NamedPipeServerStream pipe;
    readonly StreamReader reader;
    readonly StreamWriter writer;

    public Launcher(string trial)
    {
        pipe = new NamedPipeServerStream("GameManagerPipe" + trial, PipeDirection.InOut);
        reader = new StreamReader(pipe);
        writer = new StreamWriter(pipe);
    }

    // Waits for the sim and its first line (SimReady), then sends the config's lines in order.
    public string Start(string[] config)
    {
        pipe.WaitForConnection();
        writer.AutoFlush = true;
        string ready = reader.ReadLine();
        foreach (string line in config)
        {
            writer.WriteLine(line);
        }
        return ready;
    }

    // The sim's next line, or null once it has closed the pipe.
    public string Receive()
    {
        return reader.ReadLine();
    }

    public void Send(string line)
    {
        writer.WriteLine(line);
    }

    public void Close()
    {
        pipe.Dispose();
    }

    static void Main(string[] args)
    {
        Launcher launcher = new Launcher(args[0]);
        Console.WriteLine(launcher.Start(File.ReadAllLines(args[1])));
        Thread input = new Thread(() =>
        {
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                launcher.Send(line);
            }
        });
        input.IsBackground = true;
        input.Start();
        string received;
        while ((received = launcher.Receive()) != null)
        {
            Console.WriteLine(received);
        }
    }
}
