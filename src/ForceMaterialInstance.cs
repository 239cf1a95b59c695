using UnityEngine;

public class ForceMaterialInstance : MonoBehaviour
{
	// Use this for initialization
	void Start()
	{
        // Reading .material creates a per-renderer instance; assigning it back makes later changes
        // skip the shared material.
        MeshRenderer rend = GetComponent<MeshRenderer>();
        rend.material = rend.material;
	}

	// Update is called once per frame
	void Update()
	{
		
	}
}
