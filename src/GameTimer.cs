/*
 * Counts time while the level's input is unlocked, and shows the whole seconds after a localised
 * label on the attached TextMesh.
 */
using UnityEngine;

public class GameTimer : MonoBehaviour
{
	public float timer;

	private TextMesh mesh;

	private LevelLogic _logic;

	private int _prevSimpleValue = -1;

	// Use this for initialization
	void Start()
	{
		mesh = GetComponent<TextMesh>();
		timer = 0.0F;

		_logic = FindObjectOfType<LevelLogic>();

	}
	
	// Update is called once per frame
	void Update()
	{
		if(!_logic.IsInputLocked())
		{
			timer+=Time.deltaTime;
		}

		if(mesh)
		{
			int simpleValue = Mathf.FloorToInt(timer);

			// Rebuilds the text only when the whole second changes; the starting value of -1 makes
			// the first frame draw 0.
			if(_prevSimpleValue != simpleValue)
			{
				_prevSimpleValue = simpleValue;
				mesh.text = LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.Time) +
					simpleValue;
			}
		}
	}
}
