using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Xunit;

public class DataCollectionTests
{
    [Theory]
    [InlineData("EL", "Ephemeral Learning")]
    [InlineData("NL", "No Learning")]
    [InlineData("RL", "Regular Learning")]
    [InlineData("PLB", "Passive Learning (With Buffer)")]
    [InlineData("PL", "Passive Learning (Without Buffer)")]
    [InlineData("XL", "")]
    public void HudShowsTheTrialsParameters(string scenario, string name)
    {
        using (Trial trial = new Trial(config =>
        {
            // Index 6 is selectedScenario, 2 is targ2, 15 is assignedTrial and 10 is GreenRobots,
            // in the order TrialTests lists the fields; every other value expected below comes
            // from the config file unchanged.
            config[6] = scenario;
            config[2] = "6";
            config[15] = "7";
            config[10] = "3";
        }))
        {
            trial.scene.Send("Start");
            Dictionary<string, string> shown = new Dictionary<string, string>
            {
                { "trialTxt", "7" }, { "trialDuraTxt", "1500" }, { "trialPercLimTxt", "90" }, { "fileNameTxt", "trial1.csv" },
                { "simModeTxt", name }, { "ignoRobotsTxt", "1" }, { "multiRobotsTxt", "9" }, { "redRobotsTxt", "0" },
                { "greenRobotsTxt", "3" }, { "yellowRobotsTxt", "0" }, { "blueRobotsTxt", "0" }, { "redTargetsPTxt", "5" },
                { "greenTargetsPTxt", "6" }, { "yellowTargetsPTxt", "5" }, { "blueTargetsPTxt", "5" },
                { "cmdArgsTxt", Environment.GetCommandLineArgs()[1] },
            };
            Assert.Equal(shown, shown.ToDictionary(text => text.Key, text => trial.scene.Text(text.Key)));
        }
    }

    [Fact]
    public void HudShowsNoCmdArgsForTheExecutableAlone()
    {
        using (Trial trial = new Trial())
        {
            // commandArgs is replaced after the constructor's Awake but before Start, so Start
            // sees only the executable's name and the HUD is expected to show No cmd args.
            trial.gm.commandArgs = new[] { "ExperimentalEnvComplex.exe" };
            trial.scene.Send("Start");
            Assert.Equal("No cmd args", trial.scene.Text("cmdArgsTxt"));
        }
    }

    [Fact]
    public void HudShowsEachStep()
    {
        using (Trial trial = new Trial())
        {
            trial.scene.Send("Start");
            // With the file's five targets per colour, five red drops give 5 of 5, 100%, and one
            // green drop gives 1 of 5, 20%.
            for (int i = 0; i < 5; i++)
            {
                trial.scene.Drop(1);
            }
            trial.scene.Drop(2);
            // Only this robot knows a condition, so kc1Txt is expected to be 1 and kcNoneTxt 9,
            // and iterTxt reads 3 after three frames.
            trial.scene.dataCollection.robotList[0].GetComponent<StateManager>().KnownConditions.Add("tsrObject.tag==\"Treasure-1\"");
            trial.Steps(3);

            Assert.StartsWith("cP1Txt: 5 | cP2Txt: 1 | cP3Txt: 0 | cP4Txt: 0 | redPercTxt: 100% | greenPercTxt: 20% | bluePercTxt: 0% | yellowPercTxt: 0% |",
                trial.scene.Hud());
            Assert.Equal(new[] { "1", "9", "1", "3" }, new[] { "redRobotsDTxt", "kcNoneTxt", "kc1Txt", "iterTxt" }.Select(trial.scene.Text));
        }
    }

    /// <summary>
    /// Index 18 is target and indices 1 to 4 give two targets per colour; after drops 1,1,2,2,3,3,4
    /// blue stands at 1 of 2, 50%, below the 90% shown as trialPercLimTxt, so the first frame must
    /// not quit; the last blue drop brings every zone to 100%.
    /// </summary>
    [Theory]
    [InlineData("True", true)]
    [InlineData("true", true)]
    [InlineData("False", false)]
    public void TargetTrialEndsOnceEveryZonePassesItsPercentage(string target, bool ends)
    {
        using (Trial trial = new Trial(config =>
        {
            config[18] = target;
            config[1] = config[2] = config[3] = config[4] = "2";
        }))
        {
            trial.scene.Send("Start");
            foreach (int n in new[] { 1, 1, 2, 2, 3, 3, 4 })
            {
                trial.scene.Drop(n);
            }
            trial.Steps(1);
            Assert.False(trial.gm.appQuitF);
            trial.scene.Drop(4);
            trial.Steps(1);
            Assert.Equal(ends, trial.gm.appQuitF);
        }
    }

    /// <summary>
    /// recData is index 20 and iterDura index 17; frames run until Application.quitting fires,
    /// which the test expects after 20000 frames, so with recording on the rows go 10, 20, … 20000,
    /// 2000 of them.
    /// </summary>
    [Theory]
    [InlineData("True")]
    [InlineData("False")]
    public void CsvHoldsTheHeaderAndEveryTenthStep(string recData)
    {
        using (Trial trial = new Trial(config =>
        {
            config[20] = recData;
            config[17] = "20000";
        }))
        {
            string csv = Path.Combine(trial.folder, "trial1.csv");
            trial.scene.Send("Start");
            Assert.StartsWith("Iteration,T-Red Collected,", File.ReadAllText(csv));
            trial.scene.Drop(1);
            trial.scene.Drop(3);
            trial.scene.Drop(3);
            while (!trial.quit)
            {
                trial.Steps(1);
            }
            // OnApplicationQuit is sent before joining the private writer thread, which may be
            // null with recording off; the five-second join lets the last rows reach the file.
            trial.scene.Send("OnApplicationQuit");
            Thread writer = (Thread)typeof(DataCollection).GetField("dataWriteThread", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(trial.scene.dataCollection);
            Assert.True(writer == null || writer.Join(5000));

            string[] rows = File.ReadAllLines(csv).Skip(1).Where(line => line != "").ToArray();
            Assert.Equal(recData == "True" ? Enumerable.Range(1, 2000).Select(n => (n * 10).ToString()).ToArray() : new string[0], rows.Select(row => row.Split(',')[0]));
            // One red and two yellow drops before any frame, so every row carries 1, 0, 2, 0 in
            // the four columns after Iteration.
            Assert.All(rows, row => Assert.Equal(new[] { "1", "0", "2", "0" }, row.Split(',').Skip(1).Take(4)));
            Assert.All(rows, row => Assert.Equal("10", row.Split(',')[19]));
            Assert.All(rows, row => Assert.Equal(35, row.TrimEnd(',').Split(',').Length));
        }
    }

    static void Knows(StateManager robot, params int[] colours)
    {
        robot.KnownConditions.AddRange(colours.Select(n => "tsrObject.tag==\"Treasure-" + n + "\""));
    }

    /// <summary>
    /// Cur counts robots with a flag set now: learn request and teaching robot 0, random walk robot
    /// 1, carrying robots 1 and 2; Cum sums counters, so queries are 1 + 10 = 11 and targets
    /// carried 6 + 60 = 66.
    /// </summary>
    [Fact]
    public void RobotStateCountCountsEveryRobot()
    {
        using (Trial trial = new Trial())
        {
            trial.scene.Send("Start");
            StateManager[] robots = trial.scene.dataCollection.robotList.Select(robot => robot.GetComponent<StateActionAccess>().stateManager_this).ToArray();
            robots[0]._learnRequestF = robots[0]._teachStateF = robots[1]._randomWalkStateF = robots[1]._treasureOnBoardF = robots[2]._treasureOnBoardF = true;
            robots[0].queryCounter = 1;
            robots[1].queryCounter = 10;
            robots[0].teachResponseCount = 2;
            robots[0].directLearntCount = 3;
            robots[0].bufferLearntCount = 4;
            robots[0].passiveLearntCount = 5;
            robots[0].targetsCarriedCount = 6;
            robots[1].targetsCarriedCount = 60;
            Knows(robots[0], 1);
            Knows(robots[1], 1, 2, 3, 4);
            Knows(robots[2], 2, 4);
            Knows(robots[3], 1, 3, 4);
            Knows(robots[4], 1, 3);
            trial.Steps(1);

            DataCollection data = trial.scene.dataCollection;
            Assert.Equal(new[] { 1, 1, 1, 2 }, new[] { data.learnRequestsCntCur, data.teachingResponseCntCur, data.randomStateCntCur, data.targetCarryStateCntCur });
            Assert.Equal(new[] { 11, 2, 3, 4, 5, 66 }, new[] { data.learnRequestsCntCum, data.teachingResponseCntCum, data.directLearnCum, data.bufferLearnCum, data.passiveLearnCum, data.targetsCarriedCum });
            // Red is known by robots 0, 1, 3 and 4, giving 4; green by 1 and 2; yellow by 1, 3 and
            // 4; blue by 1, 2 and 3.
            Assert.Equal(new[] { 4, 2, 3, 3 }, new[] { data.knownCondRedCnt, data.knownCondGreenCnt, data.knownCondYellowCnt, data.knownCondBlueCnt });
            // Grouped by how many colours a robot knows: robots 5 to 9 none, giving 5; robot 0
            // one; robots 2 and 4 two; robot 3 three; robot 1 four.
            Assert.Equal(new[] { 5, 1, 2, 1, 1 }, new[] { data.knownCond0TypeCnt, data.knownCond1TypeCnt, data.knownCond2TypeCnt, data.knownCond3TypeCnt, data.knownCond4TypeCnt });
            // A combination counts every robot whose set includes it, not only exact sets: RY
            // counts robots 1, 3 and 4, giving 3, and RYB robots 1 and 3.
            Assert.Equal(new[] { 1, 3, 2, 1, 2, 2, 1, 1, 2, 1, 1 }, new[] { data.knownCondRGCnt, data.knownCondRYCnt, data.knownCondRBCnt, data.knownCondGYCnt,
                data.knownCondGBCnt, data.knownCondYBCnt, data.knownCondRGYCnt, data.knownCondRGBCnt, data.knownCondRYBCnt, data.knownCondGYBCnt, data.knownCondRGYBCnt });
        }
    }
}
