/*
 * Moves the hoverboard the legs ride in the flying stage and pins the leg rig to it. In
 * FixedUpdate the board tilts to the line between the feet. It gains sideways speed from the x
 * part of that line's perpendicular, damps it, and then calls LockPosition so the body sits above
 * the board. Once the finale clears _legs, the board only moves along +z.
 */
using UnityEngine;

public class LegsFlyBoard : MonoBehaviour {

	public MrLegController _legs;
	
	private Vector3 Vel = Vector3.zero;

	public LegsFinaleLogic _manager;
	
	private LevelLogic logic;


	// Use this for initialization
	void Start () {
		logic = FindObjectOfType<LevelLogic>();
	}
	
	// Update is called once per frame
	void FixedUpdate () {
		// Converts to 60 Hz steps; a 0.02 s fixed step gives a mod of 1.2.
		float mod = Time.fixedDeltaTime * 60;

		Vector3 pos = transform.position;
		if (_legs == null) {
			pos += Vector3.forward;
			transform.position = pos;
			return;
		}

		if (!_legs.alive) {
			transform.GetComponent<MeshRenderer>().enabled = false;
		}
		else {
			TriggerParticles ();
		}

		Vector3 lFoot = _legs.lFoot.transform.position;
		Vector3 rFoot = _legs.rFoot.transform.position;

		Vector3 dir = lFoot - rFoot;
		dir.z = 0;
		dir.Normalize ();

		Vector3 fallDir = new Vector3 (-dir.y, dir.x, 0);
		fallDir.Normalize ();

		Vel += Vector3.right * fallDir.x * 0.1f * mod;

		// The damping factor blends from 1 toward 0.95 by mod clamped to 1, so at mod 1.2 speed is
		// multiplied by 0.95 each step.
		Vel *= Mathf.Lerp (1, 0.95f, Mathf.Clamp01(mod));

		if (_manager != null) {
			if(_manager._GetReady)
			{
				// After _GetReady, steering is replaced by a pull toward x = 0 taken from the
				// board's normalized position.
				Vel = -(pos.normalized) * 0.5f;
				Vel.y = 0;
				Vel.z = 0;
			}
		}

		if (logic.IsInputLocked ()) {
			Vel = Vector3.zero;
		}

		pos += Vel * mod;

		pos.x = Mathf.Clamp (pos.x, -45, 45);

		transform.position = pos;

		transform.rotation = Quaternion.LookRotation (Vector3.forward, fallDir);

		Vector3 motherBoardHeightPos = transform.position + Vector3.up * 3;
		motherBoardHeightPos.z = 0;
		float dist = motherBoardHeightPos.y - _legs.body.transform.position.y;


		{
			Vector3 posMod = lFoot; 
			float lHeight = posMod.y + dist;

			posMod = rFoot;
			float rHeight = posMod.y + dist;

			Vector3 lPos = transform.position + dir * 2.5f;
			Vector3 rPos = transform.position - dir * 2.5f;

			Debug.DrawLine(Vector3.zero, lPos);

			float lDist = lHeight - lPos.y;
			float rDist = rHeight - rPos.y;

			// lHeight and rHeight are where each foot would be if the body moved to
			// motherBoardHeightPos. The target is lowered so the higher foot ends 0.95 above its
			// end of the board.
			float dMod = Mathf.Max(lDist, rDist);

			dMod -= (0.95f);

			motherBoardHeightPos.y -= dMod;

			_legs.LockPosition (motherBoardHeightPos);
		}
	}

	void TriggerParticles()
	{
		ParticleSystem system = GetComponent<ParticleSystem> ();

		Vector3 particleDir3D = -transform.forward * 5;
		particleDir3D.x += (Random.value - 0.5f)*1.95f;
		particleDir3D.y += (Random.value - 0.5f)*1.95f;
		particleDir3D.Normalize ();
		particleDir3D *= 10;

		Color32 col = new Color32 (255, 255, 255, 255);

		// Two passes, each emitting one particle behind each side of the board, with jittered
		// position and a size from 0.25 to 0.75.
		for (int n = 0; n < 2; ++n) {
			Vector3 particleSpawn = transform.position + (transform.right*2.5f - transform.forward*5.5f);
			particleSpawn.x += (Random.value-0.5f)*0.75f;
			particleSpawn.y += (Random.value-0.5f)*0.75f;

			float size = 0.75f - Random.value*0.5f;



			system.Emit (particleSpawn, particleDir3D, size, 0.5f, col);

			particleSpawn = transform.position + (-transform.right*2.5f - transform.forward*5.5f);
			particleSpawn.x += (Random.value-0.5f)*0.75f;
			particleSpawn.y += (Random.value-0.5f)*0.75f;

			size = 0.75f - Random.value*0.5f;

			system.Emit (particleSpawn, particleDir3D, size, 0.5f, col);
		}
	}
}
