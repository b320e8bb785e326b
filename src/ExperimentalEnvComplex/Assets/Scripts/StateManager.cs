using UnityEngine;
using System.Collections.Generic;

//<summary>
//The robot's state, with the members DataCollection reads. The robots'
//movement and learning, which set them, are not in this repository.
//</summary>

public class StateManager : MonoBehaviour {
    public bool _learnRequestF, _teachStateF, _randomWalkStateF, _treasureOnBoardF;
    public int queryCounter, teachResponseCount, directLearntCount, bufferLearntCount, passiveLearntCount, targetsCarriedCount;
    public List<string> KnownConditions = new List<string>(); //such as tsrObject.tag=="Treasure-1"
}
