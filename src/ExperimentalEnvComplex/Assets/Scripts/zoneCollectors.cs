using UnityEngine;

//<summary>
//This script generates the positions to dump targets
//as the robot runs over them during a mission. The positions
//are calculated according to the center of an imaginary
//rectangle assignable within the method Start()
//</summary>

public class zoneCollectors : MonoBehaviour
{
    float xLim1, xLim2;
    float yLim1, yLim2;
    float zLim1, zLim2;
    float xCnt, yCnt, zCnt;
    float xInterval, yInterval, zInterval;
    Vector3 scaleVector;
    string thisCollectionType;
    public int targetsCollected;

    // Start is called before the first frame update
    void Start()
    {
        xLim1 = zLim1 = xCnt = zCnt = -0.2f;
        xLim2 = zLim2 = 0.2f;
        yLim1 = yCnt = 600;
        targetsCollected = 0;
        xInterval = zInterval = 0.05f;
        yInterval = 2000;
        scaleVector = new Vector3(0.02f, 0.02f, 0.02f);
        if (this.tag == "CollectionPointOuter1")
        {
            thisCollectionType = "Treasure-1";
        }
        else if (this.tag == "CollectionPointOuter2")
        {
            thisCollectionType = "Treasure-2";
        }
        else if (this.tag == "CollectionPointOuter3")
        {
            thisCollectionType = "Treasure-3";
        }
        else if (this.tag == "CollectionPointOuter4")
        {
            thisCollectionType = "Treasure-4";
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Picked-" + thisCollectionType)
        {
            // Passing false skips keeping the world position, so the scale and position set next
            // are in this collector's local space.
            other.gameObject.transform.SetParent(this.gameObject.transform, false);
            other.gameObject.transform.localScale = scaleVector;
            // Targets fill a grid. X steps 0.05 from -0.2 until it passes 0.2, then resets and z
            // steps. When z also passes 0.2, z resets and y rises by 2000 to start a new layer.
            other.gameObject.transform.localPosition = new Vector3(xCnt, yCnt, zCnt);
            xCnt += xInterval;
            if (xCnt > xLim2)
            {
                zCnt += zInterval;
                if (zCnt > zLim2)
                {
                    zCnt = zLim1;
                    yCnt += yInterval;
                }
                xCnt = xLim1;
            }
            targetsCollected += 1;
        }
    }
}
