/*
 * Sets up one simulation trial from the settings held by a GameManager component, then watches for
 * the trial's end. Start copies the GameManager's string settings into numeric fields and switches
 * on only the enabled collection zones. It scatters each zone's targets and each team's robots at
 * random over the ground, and registers every robot in the DataCollection list. FixedUpdate tracks
 * wall-clock time since Start. In timed trials it raises the GameManager's quit flag once the
 * collector's iteration count reaches the configured length.
 */
using UnityEngine;

public class TrialManager : MonoBehaviour
{
    /// <summary>
    /// Set to 0 through 5 just before each team's robots are spawned, so it holds that team's index
    /// while the batch is created and is left at 5 after Start.
    /// </summary>
    public int robotType; //Team 1
    public string robotMode;

    public GameObject gameManager_obj;
    public GameObject dataCollector_obj;
    public GameObject cpR_obj;
    public GameObject cpG_obj;
    public GameObject cpY_obj;
    public GameObject BlueZoneObject;
    public GameObject obs_obj;
    public GameObject robotObj;
    public GameObject tR_Obj;
    public GameObject tG_Obj;
    public GameObject tY_Obj;
    public GameObject tB_Obj;

    public int RedTargetCount, GreenTargetCount, YellowTargetCount, BlueTargetCount;
    public int comsRange;
    public int memoryDuration;
    public int memorySize;
    public float defaultTimeScale;
    public float targetPercent;

    public DataCollection dataCollectorThis;
    public GameManager gameManagerThis;

    public string savePath;
    public string saveFileName;

    public double lastInterval;
    public double timeElapsed;

    public bool simStopF;

	// Start is called before the first frame update
	void Start()
	{
        // Only set here, so timeElapsed in FixedUpdate is the real time since Start and is not
        // affected by Time.timeScale.
        lastInterval = Time.realtimeSinceStartup;
        simStopF = false;
        defaultTimeScale = Time.timeScale;

        //Assigning local variables
        gameManagerThis = gameManager_obj.GetComponent<GameManager>();
        dataCollectorThis = dataCollector_obj.GetComponent<DataCollection>();
        savePath = gameManagerThis.dataSavePath;
        saveFileName = gameManagerThis.dataSaveName;
        // int.Parse and float.Parse throw on text that is not a number, which stops Start here and
        // leaves the zones, targets and robots unset.
        targetPercent = float.Parse(gameManagerThis.targetPerc);
        comsRange = int.Parse(gameManagerThis.comsRange);
        memoryDuration = int.Parse(gameManagerThis.memoryDuration);
        memorySize = int.Parse(gameManagerThis.memorySize);

        //Setting the target types
        cpR_obj.SetActive(false);
        cpG_obj.SetActive(false);
        cpY_obj.SetActive(false);
        BlueZoneObject.SetActive(false);
        if (gameManagerThis.redZone)
        {
            cpR_obj.SetActive(true);
            RedTargetCount = int.Parse(gameManagerThis.targ1);
            // Runs from 1 to the count inclusive, so "3" spawns three targets and a count of zero
            // or less spawns none. Each target lands at a random x and z between -2000 and 2000,
            // at height 12.
            for (int i = 1; i <= RedTargetCount; i++)
            {
                Instantiate(tR_Obj, new Vector3(Random.Range(-2000f, 2000f), 12, Random.Range(-2000f, 2000f)), Quaternion.identity);
            }
        }
        if (gameManagerThis.greenZone)
        {
            cpG_obj.SetActive(true);
            GreenTargetCount = int.Parse(gameManagerThis.targ2);
            for (int i = 1; i <= GreenTargetCount; i++)
            {
                Instantiate(tG_Obj, new Vector3(Random.Range(-2000f, 2000f), 12, Random.Range(-2000f, 2000f)), Quaternion.identity);
            }
        }
        if (gameManagerThis.yellowZone)
        {
            cpY_obj.SetActive(true);
            YellowTargetCount = int.Parse(gameManagerThis.targ3);
            for (int i = 1; i <= YellowTargetCount; i++)
            {
                Instantiate(tY_Obj, new Vector3(Random.Range(-2000f, 2000f), 12, Random.Range(-2000f, 2000f)), Quaternion.identity);
            }
        }
        if (gameManagerThis.blueZone)
        {
            BlueZoneObject.SetActive(true);
            BlueTargetCount = int.Parse(gameManagerThis.targ4);
            for (int i = 1; i <= BlueTargetCount; i++)
            {
                Instantiate(tB_Obj, new Vector3(Random.Range(-2000f, 2000f), 12, Random.Range(-2000f, 2000f)), Quaternion.identity);
            }
        }

        //Obstacles
        obs_obj.SetActive(gameManagerThis.obstaclesFlag == "True");

        //***********************SCENARIO PARAMETERINZATION STARTS HERE*************************************
        string scenario = gameManagerThis.selectedScenario;

        //Team 1
        robotType = 0;
        robotMode = scenario;
        // The limit is parsed again on each pass of the loop. Robots spawn at height 0 and are
        // appended to robotList in team order.
        for (int i = 1; i <= int.Parse(gameManagerThis.IgnoredRobots); i++)
        {
            GameObject newRob = Instantiate(robotObj, new Vector3(Random.Range(-2000f, 2000f), 0, Random.Range(-2000f, 2000f)), Quaternion.identity);
            dataCollectorThis.robotList.Add(newRob);
        }

        //Team 2
        robotType = 1;
        for (int i = 1; i <= int.Parse(gameManagerThis.MultiRobots); i++)
        {
            GameObject newRob = Instantiate(robotObj, new Vector3(Random.Range(-2000f, 2000f), 0, Random.Range(-2000f, 2000f)), Quaternion.identity);
            dataCollectorThis.robotList.Add(newRob);
        }

        //Team 3
        robotType = 2;
        for (int i = 1; i <= int.Parse(gameManagerThis.RedRobots); i++)
        {
            GameObject newRob = Instantiate(robotObj, new Vector3(Random.Range(-2000f, 2000f), 0, Random.Range(-2000f, 2000f)), Quaternion.identity);
            dataCollectorThis.robotList.Add(newRob);
        }

        //Team 4
        robotType = 3;
        for (int i = 1; i <= int.Parse(gameManagerThis.GreenRobots); i++)
        {
            GameObject newRob = Instantiate(robotObj, new Vector3(Random.Range(-2000f, 2000f), 0, Random.Range(-2000f, 2000f)), Quaternion.identity);
            dataCollectorThis.robotList.Add(newRob);
        }

        //Team 5
        robotType = 4;
        for (int i = 1; i <= int.Parse(gameManagerThis.YellowRobots); i++)
        {
            GameObject newRob = Instantiate(robotObj, new Vector3(Random.Range(-2000f, 2000f), 0, Random.Range(-2000f, 2000f)), Quaternion.identity);
            dataCollectorThis.robotList.Add(newRob);
        }

        //Team 6
        robotType = 5;
        for (int i = 1; i <= int.Parse(gameManagerThis.BlueRobots); i++)
        {
            GameObject newRob = Instantiate(robotObj, new Vector3(Random.Range(-2000f, 2000f), 0, Random.Range(-2000f, 2000f)), Quaternion.identity);
            dataCollectorThis.robotList.Add(newRob);
        }

        //***********************SCENARIO PARAMETERINZATION STOPS HERE*************************************
    }

	// Update is called once per frame
	void FixedUpdate()
    {
        double actualtime = Time.realtimeSinceStartup;
        timeElapsed = actualtime - lastInterval;

        // Untimed trials never set the quit flag here.
        if (gameManagerThis.timed == "true" || gameManagerThis.timed == "True") //time-bound
        {
            // With iterDura "500", the flag is raised at iteration 500 and set again on every
            // later fixed step; iterDura is parsed on every step.
            if (dataCollectorThis.iterationNumber >= int.Parse(gameManagerThis.iterDura))
            {
                gameManagerThis.appQuitF = true;
            }
        }
    }

    // OnApplicationQuit is called after the trial's last step, when the application quits
    void OnApplicationQuit()
    {
        // Marks the trial as stopped when the application quits.
        simStopF = true;
    }
}
