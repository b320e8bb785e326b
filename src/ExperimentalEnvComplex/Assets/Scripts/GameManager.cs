/*
 * Reads the run configuration from a named pipe at startup, then relays pause, resume and quit
 * commands from that pipe to Unity. Awake connects to the pipe named after the command-line trial
 * id and exchanges a fixed sequence of handshake lines. It stores the answers as strings for other
 * scripts, such as DataCollection through TrialManager. A background thread keeps reading the same
 * pipe and only sets flags, which Update on the main thread turns into Time.timeScale changes or a
 * shutdown.
 */
using UnityEngine;
using System.IO.Pipes;
using System.IO;
using System.Threading;

public class GameManager : MonoBehaviour
{
    public static GameManager instance;
    public string receivedStringTest;

    private NamedPipeClientStream pipeClient, pipeClientPause, pipeGenClient;
    private StreamReader sr, srPause, srGen;
    private StreamWriter sw, swPause, swGen;
    
    public string temp;
    public string currentState;
    private Thread readThread;

    public string zones;
    public string targ1, targ2, targ3, targ4;
    public string obstaclesFlag;
    public string selectedScenario;
    public string IgnoredRobots, MultiRobots, RedRobots, GreenRobots, YellowRobots, BlueRobots;
    public string comsRange;
    public string trialsCounts;
    public string assignedTrial;
    public string timed, iterDura;
    public string target, targetPerc;
    public string recData;
    public string dataSavePath, dataSaveName;
    public string memoryDuration, memorySize;

    public string recordStatus;

    public bool redZone, greenZone, yellowZone, blueZone;

    public bool pauseF;
    public bool prevStateF;
    public bool timesStateSetF;

    /// <summary>
    /// Set by PauseHandler on "Quit" or by DataCollection when the target percentages are met;
    /// Update then shuts the application down.
    /// </summary>
    public bool appQuitF;
    private bool testMode;
    private Thread pauseHandleThread;
    public float defaultTimeScale;

    public string trialThis;
    public string[] commandArgs;
    public GameObject cmdArgsTxt;


   
    private void Awake () {
        commandArgs = System.Environment.GetCommandLineArgs();
        MakeSingleton();
        testMode = false;

        if (!testMode) {
            
            // Index 0 is the executable path, so the trial id is the first real argument; starting
            // without one throws here.
            trialThis = commandArgs[1];

            // "." means the local machine, and suffixing the trial id gives each simulation
            // instance its own pipe.
            pipeClient = new NamedPipeClientStream(".", "GameManagerPipe" + trialThis, PipeDirection.InOut);
            sr = new StreamReader(pipeClient);
            sw = new StreamWriter(pipeClient);
            // Connect without a timeout blocks until the server side of the pipe exists. AutoFlush
            // makes each handshake line reach the server immediately instead of waiting in the
            // writer's buffer.
            pipeClient.Connect();
            sw.AutoFlush = true;
            sw.WriteLine("SimReady"); //1
            
            // The 25 settings arrive one per line in exactly this order, and each ReadLine blocks
            // until its line comes, so the reads must match the sender's order.
            zones           = sr.ReadLine(); //2
            targ1           = sr.ReadLine(); //3
            targ2           = sr.ReadLine(); //4    
            targ3           = sr.ReadLine(); //5
            targ4           = sr.ReadLine(); //6
            obstaclesFlag   = sr.ReadLine(); //7
            selectedScenario= sr.ReadLine(); //8  
            IgnoredRobots   = sr.ReadLine(); //9
            MultiRobots     = sr.ReadLine(); //10
            RedRobots       = sr.ReadLine(); //11   
            GreenRobots     = sr.ReadLine(); //12
            YellowRobots    = sr.ReadLine(); //13
            BlueRobots      = sr.ReadLine(); //14
            comsRange       = sr.ReadLine(); //15
            trialsCounts    = sr.ReadLine(); //16

            assignedTrial   = sr.ReadLine(); //17
            timed           = sr.ReadLine(); //18    
            iterDura        = sr.ReadLine(); //19
            target          = sr.ReadLine(); //20
            targetPerc      = sr.ReadLine(); //21
            recData         = sr.ReadLine(); //22
            dataSavePath    = sr.ReadLine(); //23
            dataSaveName    = sr.ReadLine(); //24
            memoryDuration  = sr.ReadLine(); //25
            memorySize      = sr.ReadLine(); //26

            defaultTimeScale = Time.timeScale;

            if (zones.Contains("R")) {
                redZone = true;
            }

            if (zones.Contains("G")) {
                greenZone = true;
            }

            if (zones.Contains("Y")) {
                yellowZone = true;
            }

            // Zone letters are matched as substrings, and "O" is the letter that enables the blue
            // zone; for example, "RGYO" turns on all four.
            if (zones.Contains("O")) {
                blueZone = true;
            }

            sw.WriteLine("ConfigComplete"); //27

            // The pause thread starts only after the configuration is read, since it reads from
            // the same StreamReader and would otherwise consume handshake lines.
            pauseHandleThread = new Thread(() => PauseHandler());
            pauseHandleThread.Start();
            sw.WriteLine("PauseThreadReady"); //28

            timesStateSetF = false;
            pauseF = false;
            prevStateF = false;
            appQuitF = false;

        } else {
            redZone = true;
            greenZone = true;
            yellowZone = true;
            blueZone = true;
            targ1 = targ2 = targ3 = targ4 = "40";
            IgnoredRobots = "1";
            MultiRobots = "9";
            RedRobots = GreenRobots = YellowRobots = BlueRobots = "0";
            comsRange = "200";
            trialsCounts = "1";
            assignedTrial = "1";
            iterDura = "100000";
            targetPerc = "100";
            memoryDuration = "10000";
            memorySize = "10";
            defaultTimeScale = Time.timeScale;
            timesStateSetF = false;
            pauseF = false;
            prevStateF = false;
            appQuitF = false;
            selectedScenario = "RL";
            obstaclesFlag = "True";
        }

        
    }

    // Start is called before the first frame update
    void Start () {
        
    }

    void Update () {

        // Applies a pending pause or resume on the main thread, because PauseHandler only sets
        // flags. The request is cleared so it is applied once.
        if (timesStateSetF) {
            
            if (prevStateF) {
                Time.timeScale = 0.0f;
            } else {
                Time.timeScale = defaultTimeScale;
            }
            timesStateSetF = false;
        }

        if (appQuitF) {
            pipeClient.Close();
            pauseHandleThread.Abort();
            Application.Quit();
        }
        
    }

    private void MakeSingleton () {
        if (instance != null) {
            Destroy(gameObject);
        } else {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
    }

    /// <summary>
    /// Background loop that blocks on each pipe line. "Pause" and "UnPause" set the wanted state
    /// and raise timesStateSetF, "Quit" raises appQuitF, and any other line just copies prevStateF
    /// into pauseF.
    /// </summary>
    private void PauseHandler () {
        prevStateF = false;
        while (!appQuitF) {
            currentState = sr.ReadLine();
            if (currentState == "Pause") {
                pauseF = true;
                prevStateF = true;
                timesStateSetF = true;

            } else if (currentState == "UnPause") {
                pauseF = false;
                prevStateF = false;
                timesStateSetF = true;
            } else if (currentState == "Quit") {
                timesStateSetF = true;
                appQuitF = true;
            } else {
                pauseF = prevStateF;
            }

        }
    }
}
