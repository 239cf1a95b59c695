/*
 * Simulates a golf ball held to the z = 0 plane. Each Update pulls it along the GravityCentre
 * direction, damps it, settles it once slow and grounded, and raycasts along the frame's movement
 * to catch GolfSpecial and DeathSurface colliders it may have passed through. HitBall launches it
 * with a sound, particles and a trail. Collision callbacks set _onGround and reset onGroundTimer,
 * and LateUpdate clears _onGround every frame, so Update only sees contacts from the latest
 * physics step. Hitting a death surface sends the ball back to lastSafePos.
 */
using UnityEngine;

public class GolfBall : MonoBehaviour {

	private GravityCentre gravCentre;
	private SoundEffects _SoundEffects;

	/// <summary>
	/// Updated on every frame the ball is at rest; ResetShot returns the ball here.
	/// </summary>
	private Vector3 lastSafePos;
	
	public int playerID;
	[HideInInspector]
	public bool InHole;

	[HideInInspector]
	public bool AtRest = true;
	/// <summary>
	/// Bounce sounds play only while this is below 0. SetBall sets it to 0.5 and Update counts it
	/// down while positive, which silences the first bounces. HitBall sets it to -1 so bounces are
	/// heard at once.
	/// </summary>
	private float setTimer = 0.5f;
	/// <summary>
	/// Seconds since the last contact with ordinary ground; under 0.1 it triggers the extra damping
	/// in Update.
	/// </summary>
	private float onGroundTimer;

	private bool _onGround;

	/// <summary>
	/// Position at the end of the previous Update; the sweep raycast starts here.
	/// </summary>
	Vector3 _prevPos = Vector3.zero;

	void Start()
	{
		Vector3 pos = transform.position;
		pos.z = 0;
		transform.position = pos;
		gravCentre = FindObjectOfType<GravityCentre>();
		_SoundEffects = FindObjectOfType<SoundEffects>();
		lastSafePos = transform.position;
		InHole = false;
	}

	public void HitBall(Vector3 velocity)
	{
		_SoundEffects.PlaySound(SoundEffects.SoundEffect.BallHit);
		GetComponent<Rigidbody>().velocity = velocity;
		AtRest = false;
		TriggerParticles();

		TrailRenderer trail = GetComponent<TrailRenderer>();
		trail.time = 0.5f;
		// SetBall also sets setTimer to 0.5, so the -1 below must come after it.
		SetBall();
		_prevPos = transform.position;
		setTimer = -1;
	}

	public void SetBall()
	{
		setTimer = 0.5f;
		_prevPos = transform.position;
	}
	
	void Update()
	{
		// Skips everything while the game is effectively paused.
		if (Time.timeScale < 0.01f)
			return;

		Vector3 pos = transform.position;
		pos.z = 0;
		transform.position = pos;

		// A squared-speed threshold of 0.05 is a speed of about 0.22; the ball only stops if a
		// ground contact was also reported this step.
		if (GetComponent<Rigidbody>().velocity.sqrMagnitude < 0.05f && _onGround)
		{
			GetComponent<Rigidbody>().velocity = Vector3.zero;
			AtRest = true;
		}
		else
		{
			AtRest = false;
			// deltaTime * 60 is about 1 at 60 fps, so roughly one GravDir vector is subtracted per
			// frame.
			GetComponent<Rigidbody>().velocity -= gravCentre.GravDir(transform.position) * Time.deltaTime * 60;
		}

		Vector3 velocity = transform.position - _prevPos;
		RaycastHit hit;

		bool dead = false;

		// Casts from last frame's position along this frame's displacement, for exactly its
		// length, against only the two special layers.
		if (Physics.Raycast(_prevPos, velocity.normalized, out hit, velocity.magnitude,
		                    LayerMask.GetMask("GolfSpecial") | LayerMask.GetMask("DeathSurface")))
		{
			// Puts the ball 0.25 units back along its path from the hit point.
			transform.position = hit.point - velocity.normalized * 0.25f;
			if (hit.collider.gameObject.layer == LayerMask.NameToLayer("DeathSurface"))
			{
				dead = true;
			}
		}

		_prevPos = transform.position;

		// Removes 0.1% of the speed each frame.
		GetComponent<Rigidbody>().velocity = GetComponent<Rigidbody>().velocity * 0.999f;

		if (AtRest)
		{
			lastSafePos = transform.position;
		}

		if (setTimer > 0)
		{
			setTimer -= Time.deltaTime;
		}

		onGroundTimer += Time.deltaTime;

		// Within 0.1 s of touching ground, a speed under about 3.16 (squared 10) is halved every
		// frame, which kills small bounces.
		if (onGroundTimer < 0.1f)
		{
			if (GetComponent<Rigidbody>().velocity.sqrMagnitude < 10f)
			{
				GetComponent<Rigidbody>().velocity *= 0.5f;
			}
		}

		if (dead)
		{
			ResetShot();
		}
	}

	void TriggerParticles()
	{
		ParticleSystem sys = GetComponent<ParticleSystem>();
		Vector3 velocity = Vector3.zero;
		velocity.x += (Random.value - 0.5f) * 0.95f;
		velocity.y += (Random.value - 0.5f) * 0.95f;
		velocity.Normalize();
		velocity *= 1f;

		Color32 col = new Color32(255, 255, 255, 255);

		int particleCount = 5;
		for (int i = 0; i < particleCount; ++i)
		{
			Vector3 pos = transform.position;
			pos.x += Random.value * 0.75f;
			pos.y += Random.value * 0.75f;

			// Size ranges 0.5 to 1; all five particles share one random direction.
			float size = 1f - Random.value * 0.5f;
			sys.Emit(pos, velocity, size, 0.5f, col);
		}
	}

	void LateUpdate()
	{
		// Runs after Update, so the flag only survives until the next physics step sets it again.
		_onGround = false;
	}

	/// <summary>
	/// Stops the ball, clears the trail and puts it back at lastSafePos. _prevPos is moved too, so
	/// the next raycast does not sweep from the death point.
	/// </summary>
	void ResetShot()
	{	
		GetComponent<Rigidbody>().velocity = Vector3.zero;
		AtRest = true;

		TrailRenderer trail = GetComponent<TrailRenderer>();
		trail.time = 0;
		transform.position = lastSafePos;
		_prevPos = lastSafePos;
	}

	void OnCollisionEnter(Collision collisionInfo)
	{
		int deathLayer = LayerMask.NameToLayer("DeathSurface");
		if (collisionInfo.gameObject.layer == deathLayer)
		{
			// Plays the splash only if the scene has a Water object.
			if (FindObjectOfType<Water>())
				_SoundEffects.PlaySound(SoundEffects.SoundEffect.Splosh);

			ResetShot();
		}

		TriggerParticles();

		if (_SoundEffects && setTimer < 0)
			_SoundEffects.PlaySound(SoundEffects.SoundEffect.BallBounce);

		// Only surfaces outside the DeathSurface and GolfSpecial layers count as ground.
		if (collisionInfo.gameObject.layer != deathLayer &&
			collisionInfo.gameObject.layer != LayerMask.NameToLayer("GolfSpecial"))
		{
			_onGround = true;
			onGroundTimer = 0;
		}
	}

	void OnCollisionStay(Collision collisionInfo)
	{
		int deathLayer = LayerMask.NameToLayer("DeathSurface");
		if (collisionInfo.gameObject.layer != deathLayer &&
			collisionInfo.gameObject.layer != LayerMask.NameToLayer("GolfSpecial"))
		{
			_onGround = true;
			onGroundTimer = 0;
		}
	}
}
