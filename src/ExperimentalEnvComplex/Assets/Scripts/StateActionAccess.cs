using UnityEngine;

public class StateActionAccess : MonoBehaviour {
    public StateManager stateManager_this; //this robot's own StateManager, linked in the prefab
}
