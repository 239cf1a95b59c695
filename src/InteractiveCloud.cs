using UnityEngine;

public class InteractiveCloud : MonoBehaviour 
{
	private Material mat;
	
	private GameCharacter _Character;

	// Use this for initialization
	void Start () 
	{
		// Reading .material gives this renderer its own material instance, so the shader value set
		// here does not change other objects.
		mat = GetComponent<MeshRenderer>().material;
		// Looked up once. A GameCharacter must exist when Start runs, or Update fails each frame.
		_Character = GameObject.FindObjectOfType<GameCharacter>();
	}
	
	// Update is called once per frame
	void Update () 
	{
		// The shader reads the world position through the "_CharacterPos" property.
		mat.SetVector("_CharacterPos", _Character.transform.position);
	}
}
