/*
 * Tests GameManager's side of the launcher pipe within a Trial. They cover the hand-shake and
 * config parsing, the Pause, UnPause and Quit lines, the arena that Start builds from the config,
 * and the end of a timed trial. Launcher lines are sent with Trial.Say, which waits until
 * GameManager shows it took them, and a frame follows before checking time scale or quitting.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class TrialTests
{
    /// <summary>
    /// The 25 config lines in order; the hand-shake test reads GameManager's string field of each
    /// name and compares by index.
    /// </summary>
    static readonly string[] ConfigFields = { "zones", "targ1", "targ2", "targ3", "targ4", "obstaclesFlag", "selectedScenario",
        "IgnoredRobots", "MultiRobots", "RedRobots", "GreenRobots", "YellowRobots", "BlueRobots", "comsRange", "trialsCounts",
        "assignedTrial", "timed", "iterDura", "target", "targetPerc", "recData", "dataSavePath", "dataSaveName", "memoryDuration", "memorySize" };

    [Theory]
    [InlineData("RY", true, false, true, false)]
    [InlineData("GO", false, true, false, true)]
    public void HandShakeTakesTheConfigInOrder(string zones, bool red, bool green, bool yellow, bool blue)
    {
        using (Trial trial = new Trial(config =>
        {
            // Every line gets a distinct value, so a field read from the wrong line shows at once.
            for (int i = 0; i < 25; i++)
            {
                config[i] = "line" + i;
            }
            config[0] = zones;
        }))
        {
            Assert.Equal("SimReady", trial.ready);
            Assert.Equal(trial.config, ConfigFields.Select(name => (string)typeof(GameManager).GetField(name).GetValue(trial.gm)));
            Assert.Equal(new[] { red, green, yellow, blue }, new[] { trial.gm.redZone, trial.gm.greenZone, trial.gm.yellowZone, trial.gm.blueZone });
            // After SimReady and the config, the sim is expected to answer ConfigComplete and then
            // PauseThreadReady, in that order.
            Assert.Equal("ConfigComplete", trial.launcher.Receive());
            Assert.Equal("PauseThreadReady", trial.launcher.Receive());
        }
    }

    [Fact]
    public void LauncherPausesUnpausesAndQuits()
    {
        using (Trial trial = new Trial())
        {
            trial.scene.Send("Start");
            // Say waits only until the line is taken; the time scale changes on the next frame.
            trial.Say("Pause", () => trial.gm.timesStateSetF);
            trial.Steps(1);
            Assert.Equal(0f, Time.timeScale);
            // An unknown line is stored as currentState and leaves the sim paused.
            trial.Say("Other", () => trial.gm.currentState == "Other");
            trial.Steps(1);
            Assert.Equal(0f, Time.timeScale);
            trial.Say("UnPause", () => trial.gm.timesStateSetF);
            trial.Steps(1);
            Assert.Equal(1f, Time.timeScale);
            Assert.False(trial.quit);
            trial.Say("Quit", () => trial.gm.appQuitF);
            trial.Steps(1);
            Assert.True(trial.quit);
        }
    }

    static int[] Targets()
    {
        return Enumerable.Range(1, 4).Select(n => GameObject.FindGameObjectsWithTag("Treasure-" + n).Length).ToArray();
    }

    [Theory]
    [InlineData("RGY", "False")]
    [InlineData("RGYO", "True")]
    public void StartSetsUpTheArena(string zones, string obstacles)
    {
        using (Trial trial = new Trial(config =>
        {
            config[0] = zones;
            config[5] = obstacles;
            for (int i = 1; i <= 4; i++)
            {
                config[i] = (i + 1).ToString();
            }
            for (int i = 7; i <= 12; i++)
            {
                config[i] = (i - 6).ToString();
            }
        }))
        {
            // Counted before Start, since the static scene list keeps every object made in this
            // process, prefab targets and earlier trials' targets included.
            int[] before = Targets();
            trial.scene.Send("Start");

            bool blue = zones.Contains("O");
            Assert.Equal(new[] { true, true, true, blue }, trial.scene.zones.Skip(1).Select(zone => zone.activeSelf));
            Assert.Equal(new[] { 2, 3, 4, blue ? 5 : 0 }, Targets().Zip(before, (after, was) => after - was));
            Assert.Equal(obstacles == "True", trial.scene.obs_obj.activeSelf);
            var robots = trial.scene.dataCollection.robotList;
            Assert.Equal(1 + 2 + 3 + 4 + 5 + 6, robots.Distinct().Count());
            Assert.All(robots, robot => Assert.Same(robot.GetComponent<StateManager>(), robot.GetComponent<StateActionAccess>().stateManager_this));
        }
    }

    [Theory]
    [InlineData("True", true)]
    [InlineData("true", true)]
    [InlineData("False", false)]
    public void TimedTrialEndsAtItsIterations(string timed, bool ends)
    {
        using (Trial trial = new Trial(config =>
        {
            config[16] = timed;
            config[17] = "20";
        }))
        {
            trial.scene.Send("Start");
            // iterDura 20: twenty frames leave the trial running and the twenty-first ends it when
            // timed is true in either case.
            trial.Steps(20);
            Assert.False(trial.gm.appQuitF);
            trial.Steps(1);
            Assert.Equal(ends, trial.gm.appQuitF);
        }
    }
}
