/*
 * Gathers per-step statistics for the robot simulation, shows them on TextMeshPro labels and logs
 * them to a CSV file. Start finds the four collection zones and the TrialManager, writes the CSV
 * header and, when recording is enabled, starts a background writer thread. Each FixedUpdate
 * counts collected targets and sums state and knowledge counters over robotList. It then refreshes
 * the labels and, every tenth step, appends a row to a shared string buffer. DataWriter drains
 * that buffer to the file under dataWriteLock, and the volatile dataAvailable flag signals pending
 * rows. TargetCount can also end the run by setting the GameManager quit flag.
 */
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using System;
using TMPro;
using System.Threading;

public class DataCollection : MonoBehaviour {
    /// <summary>
    /// Collection points 1 to 4. TargetCount pairs them with the red, green, yellow and blue target
    /// totals in that order, and Start reads each one's zoneCollectors component into the matching
    /// cP*ZC field.
    /// </summary>
    public GameObject cP1Obj, cP2Obj, cP3Obj, cP4Obj;
    public zoneCollectors cP1ZC, cP2ZC, cP3ZC, cP4ZC;
    public GameObject cP1Txt, cP2Txt, cP3Txt, cP4Txt;
    public GameObject redPercTxt, greenPercTxt, bluePercTxt, yellowPercTxt;
    public int countRed, countGreen, countBlue, countYellow;
    public System.Collections.Generic.List<GameObject> robotList;
    /// <summary>
    /// TargetCount turns each point's targetsCollected into text, and the same strings feed both
    /// the labels and the CSV row.
    /// </summary>
    public string cP1Data, cP2Data, cP3Data, cP4Data;
    /// <summary>
    /// Number of robots whose matching state flag is set at this step, recomputed from zero in
    /// RobotStateCount.
    /// </summary>
    public int learnRequestsCntCur, teachingResponseCntCur, randomStateCntCur, targetCarryStateCntCur;
    /// <summary>
    /// Sums of each robot's own lifetime counters. They are rebuilt from zero every step, so any
    /// growth comes from the robots' counters, not from accumulation here.
    /// </summary>
    public int learnRequestsCntCum, teachingResponseCntCum, directLearnCum, bufferLearnCum, passiveLearnCum, targetsCarriedCum;
    /// <summary>
    /// Robots whose KnownConditions contains the Treasure-1, Treasure-2, Treasure-3 or Treasure-4
    /// tag condition respectively.
    /// </summary>
    public int knownCondRedCnt, knownCondGreenCnt, knownCondYellowCnt, knownCondBlueCnt;
    /// <summary>
    /// Robots holding exactly 0, 1, 2, 3 or 4 known conditions.
    /// </summary>
    public int knownCond0TypeCnt, knownCond1TypeCnt, knownCond2TypeCnt, knownCond3TypeCnt, knownCond4TypeCnt;
    public int knownConditionsCumCnt, knownConditionsAvgCnt, iterationNumber;
    /// <summary>
    /// Robots knowing every tag in the named set. The sets overlap, so a robot knowing all four
    /// tags adds one to each pair, each triple and RGYB.
    /// </summary>
    public int knownCondRGCnt, knownCondRYCnt, knownCondRBCnt, knownCondGYCnt, knownCondGBCnt, knownCondYBCnt, knownCondRGYCnt, knownCondRGBCnt, knownCondRYBCnt, knownCondGYBCnt, knownCondRGYBCnt;
    public string path, fileName;
    public string cmdArgsStr = "";
    /// <summary>
    /// Pending CSV rows, built on the main thread and consumed by DataWriter; only touch it while
    /// holding dataWriteLock.
    /// </summary>
    public string dataWrite;
    public GameObject trialManagerObj;
    public TrialManager trialManagerThis;
    /// <summary>
    /// Collection percentage per colour, rounded up by TargetCount and compared against the trial's
    /// target percentage.
    /// </summary>
    public double ntRP, ntGP, ntYP, ntBP;
    public GameObject trialTxt, trialDuraTxt, trialPercLimTxt, fileNameTxt, simModeTxt;
    public GameObject ignoRobotsTxt;
    public GameObject multiRobotsTxt;
    public GameObject redRobotsTxt;
    public GameObject greenRobotsTxt;
    public GameObject yellowRobotsTxt;
    public GameObject blueRobotsTxt;
    public GameObject redTargetsPTxt;
    public GameObject greenTargetsPTxt;
    public GameObject yellowTargetsPTxt;
    public GameObject blueTargetsPTxt;
    public GameObject redRobotsDTxt;
    public GameObject greenRobotsDTxt;
    public GameObject yellowRobotsDTxt;
    public GameObject blueRobotsDTxt;
    public GameObject kcNoneTxt;
    public GameObject kc1Txt;
    public GameObject kc2Txt;
    public GameObject kc3Txt;
    public GameObject kc4Txt;
    public GameObject iterTxt;
    public GameObject timeLapseTxt;
    public GameObject randomWalkStateTxt;
    public GameObject treasureCollectStateTxt;
    public GameObject queryStateTxt;
    public GameObject teachStateTxt;
    public GameObject cmdArgsTxt;
    /// <summary>
    /// Set by FileDataPrepare and cleared by DataWriter. It is volatile so the writer thread's
    /// unlocked check in its loop sees the main thread's update.
    /// </summary>
    public volatile bool dataAvailable;
    private Thread dataWriteThread;
    private object dataWriteLock = new object();


    void Start() {
        dataAvailable = false;

        // Each collection point object must carry a zoneCollectors component, since TargetCount
        // reads it every step.
        cP1ZC = cP1Obj.GetComponent<zoneCollectors>();
        cP2ZC = cP2Obj.GetComponent<zoneCollectors>();
        cP3ZC = cP3Obj.GetComponent<zoneCollectors>();
        cP4ZC = cP4Obj.GetComponent<zoneCollectors>();

        trialManagerThis = trialManagerObj.GetComponent<TrialManager>();
        // The output location comes from TrialManager; the CSV is path combined with fileName plus
        // ".csv".
        path = trialManagerThis.savePath;
        fileName = trialManagerThis.saveFileName;

        string[] allArgs = trialManagerThis.gameManagerThis.commandArgs;
        foreach (string str in allArgs) {
            cmdArgsStr = cmdArgsStr + str + "\n ";
        }
        // Element 0 of the command line is the program itself, so index 1 is the first real
        // argument, the same one GameManager uses as the trial id. With no extra arguments the
        // label reads "No cmd args".
        if (allArgs.Length > 1) {
            cmdArgsTxt.GetComponent<TextMeshProUGUI>().text = allArgs[1];
        } else if(allArgs.Length <= 1) {
            cmdArgsTxt.GetComponent<TextMeshProUGUI>().text = "No cmd args";
        } else {
            cmdArgsTxt.GetComponent<TextMeshProUGUI>().text = "Null cmd args";
        }


        // Configuration labels are written once here, since their values do not change during the
        // run.
        UpdateGUIParameters();

        // CreateText creates or truncates the file, so a rerun with the same name replaces earlier
        // data. The header is written and the file closed before the writer thread reopens it in
        // append mode. Its 35 columns must stay in the same order as the values in
        // FileDataPrepare.
        using (StreamWriter sw = File.CreateText(Path.Combine(path, fileName + ".csv"))) {
            sw.WriteLine("Iteration," + 
                "T-Red Collected," +
                "T- Green Collected," +
                "T- Yellow Collected," +
                "T- Blue Collected," +
                "Cur. Lrn Req.," +
                "Cur. Teach Resp.," +
                "Cur. RandomWalk States," +
                "Cur. Target Carry States," +
                "Cum. Lrn. Req.," +
                "Cum. Teach. Resp.," +
                "Direct Learn Cum," +
                "Buf Learn Cum.," + 
                "Cum. Pass Learn," +
                "Cum Targets Carried," +
                "Cur. Known St. Red," +
                "Cur. Known St. Green," +
                "Cur. Known St. Yellow," +
                "Cur. Known St. Blue," +
                "Cur. 0 Cond. Known," +
                "Cur. 1 Cond. Known," +
                "Cur. 2 Cond. Known," +
                "Cur. 3 Cond. Known," +
                "Cur. 4 Cond. Known, Known St. RG, Known St. RY, Known St. RB, Known St. GY, Known St. GB, Known St. YB, Known St. RGY, Known St. RGB, Known St. RYB, Known St. GYB, Known St. RGYB");
        }


        // Recording needs the exact string "True"; otherwise no writer thread is started and
        // nothing beyond the header reaches the file.
        if (trialManagerThis.gameManagerThis.recData == "True") {
            dataWriteThread = new Thread(DataWriter);
            dataWriteThread.Start();
        }


    }

    /// <summary>
    /// Runs once per physics step. Counting must come before UpdateGUI so the labels show this
    /// step's values, and before FileDataPrepare so logged rows match them.
    /// </summary>
    private void FixedUpdate() {
        iterationNumber++;

        TargetCount();
        RobotStateCount();
        UpdateGUI();
        
        // Rows are logged at iterations 10, 20, 30 and so on, one row per ten physics steps.
        if (iterationNumber % 10 == 0) {
            FileDataPrepare();
        }

        // A timeScale of 0 halts further FixedUpdate calls, which freezes the counters; DataWriter
        // then exits once no row is pending.
        if (trialManagerThis.simStopF) {
            Time.timeScale = 0f;
        }

    }

    /// <summary>
    /// Shows the run configuration received by GameManager plus the per-colour target totals from
    /// TrialManager; called once from Start.
    /// </summary>
    private void UpdateGUIParameters() {
        trialTxt.GetComponent<TextMeshProUGUI>().text = trialManagerThis.gameManagerThis.assignedTrial;
        trialDuraTxt.GetComponent<TextMeshProUGUI>().text = trialManagerThis.gameManagerThis.iterDura;
        trialPercLimTxt.GetComponent<TextMeshProUGUI>().text = trialManagerThis.gameManagerThis.targetPerc;
        fileNameTxt.GetComponent<TextMeshProUGUI>().text = fileName + ".csv";
        
        string simModeStr = trialManagerThis.gameManagerThis.selectedScenario;
        string simMode;
        // Scenario codes EL, NL, RL, PLB and PL map to display names. Any other code, including
        // null, leaves the label empty.
        if (simModeStr == "EL") {
            simMode = "Ephemeral Learning";
        } else if (simModeStr == "NL") {
            simMode = "No Learning";
        } else if (simModeStr == "RL") {
            simMode = "Regular Learning";
        } else if (simModeStr == "PLB") {
            simMode = "Passive Learning (With Buffer)";
        } else if (simModeStr == "PL") {
            simMode = "Passive Learning (Without Buffer)";
        } else {
            simMode = "";
        }
        simModeTxt.GetComponent<TextMeshProUGUI>().text = simMode;
        ignoRobotsTxt.GetComponent<TextMeshProUGUI>().text = trialManagerThis.gameManagerThis.IgnoredRobots;
        multiRobotsTxt.GetComponent<TextMeshProUGUI>().text = trialManagerThis.gameManagerThis.MultiRobots;
        redRobotsTxt.GetComponent<TextMeshProUGUI>().text = trialManagerThis.gameManagerThis.RedRobots;
        greenRobotsTxt.GetComponent<TextMeshProUGUI>().text = trialManagerThis.gameManagerThis.GreenRobots;
        yellowRobotsTxt.GetComponent<TextMeshProUGUI>().text = trialManagerThis.gameManagerThis.YellowRobots;
        blueRobotsTxt.GetComponent<TextMeshProUGUI>().text = trialManagerThis.gameManagerThis.BlueRobots;

        redTargetsPTxt.GetComponent<TextMeshProUGUI>().text = trialManagerThis.RedTargetCount.ToString();
        greenTargetsPTxt.GetComponent<TextMeshProUGUI>().text = trialManagerThis.GreenTargetCount.ToString();
        yellowTargetsPTxt.GetComponent<TextMeshProUGUI>().text = trialManagerThis.YellowTargetCount.ToString();
        blueTargetsPTxt.GetComponent<TextMeshProUGUI>().text = trialManagerThis.BlueTargetCount.ToString();

    }

    /// <summary>
    /// Copies the values computed earlier in the same FixedUpdate onto their labels. The
    /// percentages get a "%" suffix, and the int cast truncates elapsed time to whole units.
    /// </summary>
    private void UpdateGUI() {
        cP1Txt.GetComponent<TextMeshProUGUI>().text = cP1Data;
        cP2Txt.GetComponent<TextMeshProUGUI>().text = cP2Data;
        cP3Txt.GetComponent<TextMeshProUGUI>().text = cP3Data;
        cP4Txt.GetComponent<TextMeshProUGUI>().text = cP4Data;
        
        redPercTxt.GetComponent<TextMeshProUGUI>().text = ntRP.ToString() + "%";
        greenPercTxt.GetComponent<TextMeshProUGUI>().text = ntGP.ToString() + "%";
        yellowPercTxt.GetComponent<TextMeshProUGUI>().text = ntYP.ToString() + "%";
        bluePercTxt.GetComponent<TextMeshProUGUI>().text = ntBP.ToString() + "%";

        redRobotsDTxt.GetComponent<TextMeshProUGUI>().text = knownCondRedCnt.ToString();
        greenRobotsDTxt.GetComponent<TextMeshProUGUI>().text = knownCondGreenCnt.ToString();
        yellowRobotsDTxt.GetComponent<TextMeshProUGUI>().text = knownCondYellowCnt.ToString();
        blueRobotsDTxt.GetComponent<TextMeshProUGUI>().text = knownCondBlueCnt.ToString();

        kcNoneTxt.GetComponent<TextMeshProUGUI>().text = knownCond0TypeCnt.ToString();
        kc1Txt.GetComponent<TextMeshProUGUI>().text = knownCond1TypeCnt.ToString();
        kc2Txt.GetComponent<TextMeshProUGUI>().text = knownCond2TypeCnt.ToString();
        kc3Txt.GetComponent<TextMeshProUGUI>().text = knownCond3TypeCnt.ToString();
        kc4Txt.GetComponent<TextMeshProUGUI>().text = knownCond4TypeCnt.ToString();

        iterTxt.GetComponent<TextMeshProUGUI>().text = iterationNumber.ToString();
        timeLapseTxt.GetComponent<TextMeshProUGUI>().text = ((int)trialManagerThis.timeElapsed).ToString();

        randomWalkStateTxt.GetComponent<TextMeshProUGUI>().text = randomStateCntCur.ToString();
        treasureCollectStateTxt.GetComponent<TextMeshProUGUI>().text = targetCarryStateCntCur.ToString();
        queryStateTxt.GetComponent<TextMeshProUGUI>().text = learnRequestsCntCur.ToString();
        teachStateTxt.GetComponent<TextMeshProUGUI>().text = teachingResponseCntCur.ToString();
    }

    /// <summary>
    /// Appends one CSV row to dataWrite rather than replacing it, so rows produced while the writer
    /// is busy wait for its next pass. The lock keeps DataWriter from clearing the buffer halfway
    /// through an append.
    /// </summary>
    private void FileDataPrepare() {
        lock (dataWriteLock) {
            dataWrite = dataWrite + iterationNumber.ToString() + "," +
                cP1Data + "," +
                cP2Data + "," +
                cP3Data + "," +
                cP4Data + "," +
                learnRequestsCntCur.ToString() + "," +
                teachingResponseCntCur.ToString() + "," +
                randomStateCntCur.ToString() + "," +
                targetCarryStateCntCur.ToString() + "," +
                learnRequestsCntCum.ToString() + "," +
                teachingResponseCntCum.ToString() + "," +
                directLearnCum.ToString() + "," +
                bufferLearnCum.ToString() + "," +
                passiveLearnCum.ToString() + "," +
                targetsCarriedCum.ToString() + "," +
                knownCondRedCnt.ToString() + "," +
                knownCondGreenCnt.ToString() + "," +
                knownCondYellowCnt.ToString() + "," +
                knownCondBlueCnt.ToString() + "," +
                knownCond0TypeCnt.ToString() + "," +
                knownCond1TypeCnt.ToString() + "," +
                knownCond2TypeCnt.ToString() + "," +
                knownCond3TypeCnt.ToString() + "," +
                knownCond4TypeCnt.ToString() + "," +
                knownCondRGCnt.ToString() + "," +
                knownCondRYCnt.ToString() + "," +
                knownCondRBCnt.ToString() + "," +
                knownCondGYCnt.ToString() + "," +
                knownCondGBCnt.ToString() + "," +
                knownCondYBCnt.ToString() + "," +
                knownCondRGYCnt.ToString() + "," +
                knownCondRGBCnt.ToString() + "," +
                knownCondRYBCnt.ToString() + "," +
                knownCondGYBCnt.ToString() + "," +
                knownCondRGYBCnt.ToString() + "," +
                Environment.NewLine;

            // Set inside the lock so the writer never sees the flag without the matching row.
            dataAvailable = true;
        }

    }

    /// <summary>
    /// Turns each point's collected count into a percentage of that colour's target total and
    /// checks the early-finish condition.
    /// </summary>
    private void TargetCount() {
        cP1Data = cP1ZC.targetsCollected.ToString();
        cP2Data = cP2ZC.targetsCollected.ToString();
        cP3Data = cP3ZC.targetsCollected.ToString();
        cP4Data = cP4ZC.targetsCollected.ToString();

        // Adding 0.01 makes the division non-integer and keeps the divisor above zero when a
        // colour has no targets. Example: 21 of 40 gives 21 / 40.01 * 100 = 52.49, rounded up to
        // 53, and 0 of 0 gives 0.
        ntRP = Math.Ceiling((cP1ZC.targetsCollected / (trialManagerThis.RedTargetCount + 0.01f) * 100.0f));
        ntGP = Math.Ceiling((cP2ZC.targetsCollected / (trialManagerThis.GreenTargetCount + 0.01f) * 100.0f));
        ntYP = Math.Ceiling((cP3ZC.targetsCollected / (trialManagerThis.YellowTargetCount + 0.01f) * 100.0f));
        ntBP = Math.Ceiling((cP4ZC.targetsCollected / (trialManagerThis.BlueTargetCount + 0.01f) * 100.0f));

        // With the target option set to "true" or "True", the run ends only when all four
        // percentages are strictly above targetPercent. With a limit of 50, 20 of 40 rounds to 50
        // and does not qualify, while 21 of 40 gives 53 and does. GameManager.Update acts on the
        // flag.
        if (trialManagerThis.gameManagerThis.target == "true" || trialManagerThis.gameManagerThis.target == "True") {
            if (ntRP > trialManagerThis.targetPercent && ntGP > trialManagerThis.targetPercent && ntYP > trialManagerThis.targetPercent && ntBP > trialManagerThis.targetPercent) {
                trialManagerThis.gameManagerThis.appQuitF = true;
            }
        }

    }

    /// <summary>
    /// Walks every robot once per step, reading its StateManager through the StateActionAccess
    /// component each robot must have.
    /// </summary>
    private void RobotStateCount() {
        // Everything is reset before the loop, so each value is a fresh count or sum over the
        // current robots.
        learnRequestsCntCur = teachingResponseCntCur = randomStateCntCur = targetCarryStateCntCur = learnRequestsCntCum = teachingResponseCntCum = directLearnCum = bufferLearnCum =
            passiveLearnCum = targetsCarriedCum = knownCondRedCnt = knownCondGreenCnt = knownCondYellowCnt = knownCondBlueCnt = knownCond0TypeCnt = knownCond1TypeCnt = knownCond2TypeCnt =
            knownCond3TypeCnt = knownCond4TypeCnt = knownConditionsCumCnt = knownConditionsAvgCnt = knownCondRYCnt = knownCondRBCnt = knownCondRGCnt = knownCondGYCnt = knownCondGBCnt = knownCondYBCnt = knownCondRGYCnt = knownCondRGBCnt = knownCondRYBCnt = knownCondGYBCnt = knownCondRGYBCnt = 0;

        foreach (GameObject robot in robotList) {
            StateManager tempStateManagerThis = robot.GetComponent<StateActionAccess>().stateManager_this;
            // Each boolean flag adds 1 per robot that has it set; the four flags are counted
            // independently of one another.
            learnRequestsCntCur += tempStateManagerThis._learnRequestF ? 1 : 0;
            teachingResponseCntCur += tempStateManagerThis._teachStateF ? 1 : 0;
            randomStateCntCur += tempStateManagerThis._randomWalkStateF ? 1 : 0;
            targetCarryStateCntCur += tempStateManagerThis._treasureOnBoardF ? 1 : 0;
            // Per-robot lifetime counters are added straight in, giving totals over all robots.
            learnRequestsCntCum += tempStateManagerThis.queryCounter;
            teachingResponseCntCum += tempStateManagerThis.teachResponseCount;
            directLearnCum += tempStateManagerThis.directLearntCount;
            bufferLearnCum += tempStateManagerThis.bufferLearntCount;
            passiveLearnCum += tempStateManagerThis.passiveLearntCount;
            targetsCarriedCum += tempStateManagerThis.targetsCarriedCount;
            // Knowledge is tested by exact string match on the condition text, so a condition
            // stored with different spacing or quoting would not be counted.
            knownCondRedCnt += tempStateManagerThis.KnownConditions.Contains("tsrObject.tag==\"Treasure-1\"") ? 1 : 0;
            knownCondGreenCnt += tempStateManagerThis.KnownConditions.Contains("tsrObject.tag==\"Treasure-2\"") ? 1 : 0;
            knownCondYellowCnt += tempStateManagerThis.KnownConditions.Contains("tsrObject.tag==\"Treasure-3\"") ? 1 : 0;
            knownCondBlueCnt += tempStateManagerThis.KnownConditions.Contains("tsrObject.tag==\"Treasure-4\"") ? 1 : 0;
            // Only sizes 0 through 4 are recorded; a robot with more known conditions falls into
            // none of these buckets.
            knownCond0TypeCnt += tempStateManagerThis.KnownConditions.Count == 0 ? 1 : 0;
            knownCond1TypeCnt += tempStateManagerThis.KnownConditions.Count == 1 ? 1 : 0;
            knownCond2TypeCnt += tempStateManagerThis.KnownConditions.Count == 2 ? 1 : 0;
            knownCond3TypeCnt += tempStateManagerThis.KnownConditions.Count == 3 ? 1 : 0;
            knownCond4TypeCnt += tempStateManagerThis.KnownConditions.Count == 4 ? 1 : 0;
            // Example: a robot knowing Treasure-1, Treasure-2 and Treasure-3 adds one to RG, RY,
            // GY and RGY, but not to any set that contains Treasure-4.
            knownCondRGCnt += (tempStateManagerThis.KnownConditions.Contains("tsrObject.tag==\"Treasure-1\"") &&
                tempStateManagerThis.KnownConditions.Contains("tsrObject.tag==\"Treasure-2\"")) ? 1 : 0;
            knownCondRYCnt += (tempStateManagerThis.KnownConditions.Contains("tsrObject.tag==\"Treasure-1\"") &&
                tempStateManagerThis.KnownConditions.Contains("tsrObject.tag==\"Treasure-3\"")) ? 1 : 0;
            knownCondRBCnt += (tempStateManagerThis.KnownConditions.Contains("tsrObject.tag==\"Treasure-1\"") &&
                tempStateManagerThis.KnownConditions.Contains("tsrObject.tag==\"Treasure-4\"")) ? 1 : 0;
            knownCondGYCnt += (tempStateManagerThis.KnownConditions.Contains("tsrObject.tag==\"Treasure-2\"") &&
                tempStateManagerThis.KnownConditions.Contains("tsrObject.tag==\"Treasure-3\"")) ? 1 : 0;
            knownCondGBCnt += (tempStateManagerThis.KnownConditions.Contains("tsrObject.tag==\"Treasure-2\"") &&
                tempStateManagerThis.KnownConditions.Contains("tsrObject.tag==\"Treasure-4\"")) ? 1 : 0;
            knownCondYBCnt += (tempStateManagerThis.KnownConditions.Contains("tsrObject.tag==\"Treasure-3\"") &&
                tempStateManagerThis.KnownConditions.Contains("tsrObject.tag==\"Treasure-4\"")) ? 1 : 0;
            knownCondRGYCnt += (tempStateManagerThis.KnownConditions.Contains("tsrObject.tag==\"Treasure-1\"") &&
                tempStateManagerThis.KnownConditions.Contains("tsrObject.tag==\"Treasure-2\"") && tempStateManagerThis.KnownConditions.Contains("tsrObject.tag==\"Treasure-3\"")) ? 1 : 0;
            knownCondRGBCnt += (tempStateManagerThis.KnownConditions.Contains("tsrObject.tag==\"Treasure-1\"") &&
                tempStateManagerThis.KnownConditions.Contains("tsrObject.tag==\"Treasure-2\"") && tempStateManagerThis.KnownConditions.Contains("tsrObject.tag==\"Treasure-4\"")) ? 1 : 0;
            knownCondRYBCnt += (tempStateManagerThis.KnownConditions.Contains("tsrObject.tag==\"Treasure-1\"") &&
                tempStateManagerThis.KnownConditions.Contains("tsrObject.tag==\"Treasure-3\"") && tempStateManagerThis.KnownConditions.Contains("tsrObject.tag==\"Treasure-4\"")) ? 1 : 0;
            knownCondGYBCnt += (tempStateManagerThis.KnownConditions.Contains("tsrObject.tag==\"Treasure-2\"") &&
                tempStateManagerThis.KnownConditions.Contains("tsrObject.tag==\"Treasure-3\"") && tempStateManagerThis.KnownConditions.Contains("tsrObject.tag==\"Treasure-4\"")) ? 1 : 0;
            knownCondRGYBCnt += (tempStateManagerThis.KnownConditions.Contains("tsrObject.tag==\"Treasure-1\"") && tempStateManagerThis.KnownConditions.Contains("tsrObject.tag==\"Treasure-2\"")
                && tempStateManagerThis.KnownConditions.Contains("tsrObject.tag==\"Treasure-3\"") && tempStateManagerThis.KnownConditions.Contains("tsrObject.tag==\"Treasure-4\"")) ? 1 : 0;
        }
    }

    /// <summary>
    /// Background thread body. It keeps the CSV open in append mode for the whole run and polls
    /// dataAvailable, writing and clearing the buffered rows under the lock.
    /// </summary>
    private void DataWriter() {
        using (StreamWriter sw = File.AppendText(Path.Combine(path, fileName + ".csv"))) {
            // Keeps looping after simStopF turns true until the last pending rows are written;
            // then the using block closes the file.
            while (!trialManagerThis.simStopF || dataAvailable) {
                if (dataAvailable) {
                    lock (dataWriteLock) {
                        sw.WriteLine(dataWrite);
                        dataWrite = "";
                        dataAvailable = false;
                    }
                }

            }
        }
    }
}
