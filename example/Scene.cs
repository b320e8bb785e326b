// Unity's part for the ExperimentalEnvComplex scene: its objects, the links that the scene
// sets in the inspector, the order of the engine's messages, and what the physics and the
// camera dropdown deliver. It stands in for the scene and its prefabs; nothing is drawn.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;

public class Scene
{
    public GameObject gameManager_obj = new GameObject();
    public GameObject trialManager_obj = new GameObject();
    public GameObject dataCollector_obj = new GameObject();
    public GameObject guiHandler_obj = new GameObject();
    public GameObject obs_obj = new GameObject();
    public GameObject robotObj = new GameObject();
    /// <summary>
    /// Slot 0 stays empty, so slots 1 to 4 match the colour number in the tags.
    /// </summary>
    public GameObject[] zones = new GameObject[5]; //1 red, 2 green, 3 yellow, 4 blue
    public GameObject[] targets = new GameObject[5]; //the target prefabs, by colour
    public GameManager gameManager;
    public TrialManager trialManager;
    public DataCollection dataCollection;
    public GUIHandler guiHandler;
    readonly List<GameObject> scripted;

    public Scene()
    {
        gameManager = gameManager_obj.AddComponent<GameManager>();
        trialManager = trialManager_obj.AddComponent<TrialManager>();
        dataCollection = dataCollector_obj.AddComponent<DataCollection>();
        guiHandler = guiHandler_obj.AddComponent<GUIHandler>();
        for (int n = 1; n <= 4; n++)
        {
            zones[n] = new GameObject();
            zones[n].tag = "CollectionPointOuter" + n;
            zones[n].AddComponent<zoneCollectors>();
            targets[n] = new GameObject();
            targets[n].tag = "Treasure-" + n;
            // Drop hands this collider to the zone's OnTriggerEnter.
            targets[n].AddComponent<Collider>();
        }
        robotObj.AddComponent<StateActionAccess>().stateManager_this = robotObj.AddComponent<StateManager>();

        trialManager.gameManager_obj = gameManager_obj;
        trialManager.dataCollector_obj = dataCollector_obj;
        trialManager.cpR_obj = dataCollection.cP1Obj = zones[1];
        trialManager.cpG_obj = dataCollection.cP2Obj = zones[2];
        trialManager.cpY_obj = dataCollection.cP3Obj = zones[3];
        trialManager.BlueZoneObject = dataCollection.cP4Obj = zones[4];
        trialManager.obs_obj = obs_obj;
        trialManager.tR_Obj = targets[1];
        trialManager.tG_Obj = targets[2];
        trialManager.tY_Obj = targets[3];
        trialManager.tB_Obj = targets[4];
        trialManager.robotObj = robotObj;

        dataCollection.trialManagerObj = trialManager_obj;
        // Set here because TrialManager's Start adds every spawned robot to this list.
        dataCollection.robotList = new List<GameObject>();
        // Every public DataCollection field whose name ends in "Txt" gets its own text object;
        // Text and Hud read them back by field name.
        foreach (FieldInfo field in TextFields())
        {
            GameObject text = new GameObject();
            text.AddComponent<TextMeshProUGUI>();
            field.SetValue(dataCollection, text);
        }
        guiHandler.cam1 = new GameObject();
        guiHandler.cam2 = new GameObject();

        // Messages reach objects in this order: GameManager, TrialManager, the four zones,
        // DataCollection, then GUIHandler.
        scripted = new List<GameObject> { gameManager_obj, trialManager_obj };
        // Skips the empty slot 0.
        scripted.AddRange(zones.Skip(1));
        scripted.Add(dataCollector_obj);
        scripted.Add(guiHandler_obj);
    }

    static IEnumerable<FieldInfo> TextFields()
    {
        return typeof(DataCollection).GetFields().Where(field => field.Name.EndsWith("Txt"));
    }

    // Sends a message to every script of an active object, in the scene's order.
    public void Send(string message)
    {
        foreach (GameObject obj in scripted)
        {
            // An inactive object gets no messages, as a deactivated zone gets none in Unity.
            if (obj.activeSelf)
            {
                obj.SendMessage(message);
            }
        }
    }

    // One frame of Unity's player: the fixed step, which a time scale of 0 holds back, then Update.
    public void Frame()
    {
        if (Time.timeScale > 0f)
        {
            Send("FixedUpdate");
        }
        Send("Update");
    }

    // A robot has picked up a target of colour n and carries it into zone n.
    // Returns false when no spawned target of that colour is left.
    public bool Drop(int n)
    {
        // The prefab also carries the tag, so it is excluded; only spawned copies are dropped.
        GameObject target = GameObject.FindGameObjectsWithTag("Treasure-" + n).FirstOrDefault(obj => obj != targets[n]);
        if (target == null)
        {
            return false;
        }
        // The new tag drops this target from later searches, so each target is delivered at most
        // once.
        target.tag = "Picked-Treasure-" + n;
        // Against an inactive zone the target is still retagged and true is returned, but nothing
        // is collected.
        if (zones[n].activeSelf)
        {
            zones[n].SendMessage("OnTriggerEnter", target.GetComponent<Collider>());
        }
        return true;
    }

    public string Text(string field)
    {
        GameObject text = (GameObject)typeof(DataCollection).GetField(field).GetValue(dataCollection);
        return text.GetComponent<TextMeshProUGUI>().text;
    }

    // The HUD: each of DataCollection's text fields with its text, and the time scale.
    public string Hud()
    {
        // Gives, e.g., "cP1Txt: 5 | cP2Txt: 1 | ... | timeScale: 1".
        return string.Join(" | ", TextFields().Select(field => field.Name + ": " + Text(field.Name))) + " | timeScale: " + Time.timeScale;
    }
}
