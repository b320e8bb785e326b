/*
 * Tests zoneCollectors and GUIHandler on bare GameObjects, without a Trial or the pipe. Each test
 * sends Start or calls the method itself, then delivers OnTriggerEnter through SendMessage as the
 * scene's physics would.
 */
using System.Linq;
using UnityEngine;
using Xunit;

//The engine's Time and the trial's pipe name are process-wide.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class SceneTests
{
    static void At(GameObject target, float x, float y, float z)
    {
        Vector3 position = target.transform.localPosition;
        Assert.Equal(x, position.x, 4);
        Assert.Equal(y, position.y, 4);
        Assert.Equal(z, position.z, 4);
    }

    [Fact]
    public void ZoneTakesItsPickedTargetsAndStacksThemXThenZThenY()
    {
        // The zone must be tagged for its colour and receive Start before any trigger, since only
        // Picked-Treasure-2 targets are taken here.
        GameObject zone = new GameObject();
        zone.tag = "CollectionPointOuter2";
        zoneCollectors collector = zone.AddComponent<zoneCollectors>();
        zone.SendMessage("Start");
        // Spacing is 0.05 from -0.2 to 0.2, nine places per row: target 8 ends the first row at x
        // 0.2, target 9 starts z -0.15, target 80 fills the 81-place layer, and target 81 opens a
        // new layer 2000 higher.
        GameObject[] targets = Enumerable.Range(0, 82).Select(i => new GameObject()).ToArray();
        foreach (GameObject target in targets)
        {
            target.tag = "Picked-Treasure-2";
            zone.SendMessage("OnTriggerEnter", target.AddComponent<Collider>());
        }

        Assert.Equal(82, collector.targetsCollected);
        Assert.All(targets, target => Assert.Same(zone.transform, target.transform.parent));
        At(targets[0], -0.2f, 600, -0.2f);
        Assert.Equal(0.02f, targets[0].transform.localScale.x);
        At(targets[1], -0.15f, 600, -0.2f);
        At(targets[8], 0.2f, 600, -0.2f);
        At(targets[9], -0.2f, 600, -0.15f);
        At(targets[80], 0.2f, 600, 0.2f);
        At(targets[81], -0.2f, 2600, -0.2f);
    }

    [Theory]
    [InlineData("Treasure-1")]
    [InlineData("Picked-Treasure-2")]
    public void ZoneLeavesUnpickedAndOtherColoursAlone(string tag)
    {
        GameObject zone = new GameObject();
        zone.tag = "CollectionPointOuter1";
        zoneCollectors collector = zone.AddComponent<zoneCollectors>();
        zone.SendMessage("Start");
        // An unpicked target of the zone's colour and a picked one of another colour must both
        // stay unparented at their default scale of 1.
        GameObject target = new GameObject();
        target.tag = tag;
        zone.SendMessage("OnTriggerEnter", target.AddComponent<Collider>());

        Assert.Equal(0, collector.targetsCollected);
        Assert.Null(target.transform.parent);
        Assert.Equal(1f, target.transform.localScale.x);
    }

    [Fact]
    public void CameraViewShowsOneCamera()
    {
        GUIHandler gui = new GameObject().AddComponent<GUIHandler>();
        gui.cam1 = new GameObject();
        gui.cam2 = new GameObject();
        // CameraView is called without Awake or Start; view 1 shows cam2 alone and view 0 cam1
        // alone.
        gui.CameraView(1);
        Assert.False(gui.cam1.activeSelf);
        Assert.True(gui.cam2.activeSelf);
        gui.CameraView(0);
        Assert.True(gui.cam1.activeSelf);
        Assert.False(gui.cam2.activeSelf);
    }
}
