/*
 * Shows collected or uncollected by swapping the MeshRenderer's shared material: unCollectMat at
 * start, then whichever material SetCollected picks.
 */
using UnityEngine;

public class HUDToken : MonoBehaviour {

    public Material unCollectMat;
    public Material collectMat;

	// Use this for initialization
	void Start () {
        MeshRenderer r = GetComponent<MeshRenderer>();
        r.sharedMaterial = unCollectMat;	
	}
	
	// Update is called once per frame
	void Update () {
	}

    public void SetCollected(bool collected) {
        MeshRenderer r = GetComponent<MeshRenderer>();
        if (collected) {
            r.sharedMaterial = collectMat;
        }
        else {
            r.sharedMaterial = unCollectMat;
        }
    }
}
