using UnityEngine;

public class DiamondDisplayer : MonoBehaviour {
	public GameLevelType _type;

	TextMesh mesh;

	void Start () {
		mesh = GetComponent<TextMesh>();
	}
	
	// Update is called once per frame
	void Update () {
		// Re-queried every frame, so the count follows unlock changes.
		mesh.text = LevelUnlockLogic.NumDiamondsSoFar(_type)+" x";
	}
}
