/*
 * Scrolls an obstacle along -z while the finale's _Scroll flag is set and moves it 800 units ahead
 * once it passes z -200. It kills the GameCharacter when they are close in the xz plane. With
 * canKill false it never kills, always recycles and keeps its x.
 */
using UnityEngine;

public class LegsRavine : MonoBehaviour {

	Vector3 initialPosition;
	GameCharacter character;
	private LegsFinaleLogic _Manager;
	private LevelLogic _Logic;
	public bool canKill = true;

	// Use this for initialization
	void Start () {
		character = FindObjectOfType<GameCharacter> ();
		initialPosition = transform.position;

		_Manager = FindObjectOfType<LegsFinaleLogic> ();

		_Logic = FindObjectOfType<LevelLogic>();
	}

	public void Reset()
	{
		Debug.Log ("resetting");
		transform.position = initialPosition;
	}

	// Update is called once per frame
	void Update () {
		if (_Logic.IsInputLocked ()) {
			return;
		}

		Vector3 moveVelocity = new Vector3(0, 0, -2);

		// A near-zero frame time counts as paused, so the step is zeroed.
		if(Time.deltaTime < 0.001f)
		{
			moveVelocity *= 0;
		}

		Vector3 pos = transform.position;
		if (pos.z <= -200) {
			if (_Manager._Respawn || (!canKill)) {
				Vector3 targetPos = transform.position;

				Vector3 target = new Vector3(targetPos.x, transform.position.y, transform.position.z + 800);
				if(canKill) {
					// Respawned hazards get a new x across the board's ±45 range.
					target.x = Random.Range(-45f, 45f);
				}
				transform.position = target;
			}
		}

		if (_Manager._Scroll) {
			transform.position = transform.position + moveVelocity * (Time.deltaTime * 60);
		}

		Vector3 sub = character.transform.position - transform.position;
		sub.y = 0;
		// The kill radius is ten times the x scale, measured without height.
		if (sub.magnitude < transform.localScale.x *10 && (canKill)) {
			character.Kill ();
		}
	}
}
