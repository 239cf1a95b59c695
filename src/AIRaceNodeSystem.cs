using UnityEngine;

/// <summary>
/// Closed loop of waypoints; the last node links back to the first.
/// </summary>
public class AIRaceNodeSystem : MonoBehaviour {
    public AIRaceNode[] AllNodes;

	// Use this for initialization
	void Start () {
        //orient and objectify all nodes
        for (int i = 0; i < AllNodes.Length; i++)
        {
            int pointA = i;
            // The modulo wraps the last node to node 0 and closes the loop.
            int pointB = (i + 1) % AllNodes.Length;

            // GetNextNodeIfRequired depends on this ID matching the array index.
            AllNodes[i].nodeID = i;

            Vector3 offset = AllNodes[pointB].transform.position - AllNodes[pointA].transform.position;

            offset.Normalize();

            // Each node faces the next node; two nodes at the same position give a zero direction
            // vector.
            Quaternion rot = Quaternion.LookRotation(offset);

            AllNodes[i].transform.rotation = rot;
        }
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    /// <summary>
    /// Returns the first node for a null node, the next node once within 30 units, otherwise the
    /// same node.
    /// </summary>
    public AIRaceNode GetNextNodeIfRequired(AIRaceNode node, Vector3 currentPosition)
    {
        //if we dont provide a node, assign one
        if(node == null)
        {
            return AllNodes[0];
        }
        //once we are close enough
        else if ((currentPosition - node.transform.position).magnitude < 30.0f)
        {
            //get the next one
            int nextNodeId = (node.nodeID + 1) % AllNodes.Length;
            return AllNodes[nextNodeId];
        }

        //default condition
        return node;
    }

    void OnDrawGizmos()
    {
        Color col = Color.magenta;
        col.a = 0.3f;
        Gizmos.color = col;
        if (AllNodes != null)
        {
            for (int i = 0; i < AllNodes.Length; i++)
            {
                int pointA = i;
                int pointB = (i + 1) % AllNodes.Length;
                Gizmos.DrawLine(AllNodes[pointA].transform.position, AllNodes[pointB].transform.position);
                // The 30-unit sphere shows the reach radius used in GetNextNodeIfRequired.
                Gizmos.DrawSphere(AllNodes[pointA].transform.position, 30.0f);
            }
        }
    }
}
