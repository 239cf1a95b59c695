/*
 * Runs an egg as a small state machine dispatched from Update, with _timer counting seconds since
 * the last state change. DoBirth is accepted only while resting in eEgg: it shows the mesh, emits
 * a particle burst on the first birth only, and lets the egg drift along negative x for half a
 * second before settling back to eEgg. DoHatch starts a two-second wobble. After the wobble, a
 * single frame spawns babyPrefab, fires the colour particles and hides the egg's mesh.
 */
using UnityEngine;

public class HatchingEgg : MonoBehaviour {

    public GameObject babyPrefab;

    enum EggState
    {
        eBirth,
        eEgg,
        eWobble,
        eHatch,
        eHatched,
    }

    private EggState _state = EggState.eEgg;

    private float _timer;

    private Quaternion origRot;

    /// <summary>
    /// Added to the position on every eBirth frame and shrunk by 1% each time, so the steps run
    /// 0.075, 0.07425 and so on, tied to frame count rather than elapsed time.
    /// </summary>
    private Vector3 _Vel = new Vector3(-0.075f, 0, 0);		//current rate of movement

    private bool OnceOnly;

    public ParticleEffectColour colourParticles;

	// Use this for initialization
	void Start () {
        origRot = transform.rotation;
        _timer = 0;
	}
	
	// Update is called once per frame
	void Update () 
	{
        // The timer advances before the state handler runs, so each handler sees time that
        // includes this frame.
        _timer += Time.deltaTime;

        switch(_state)
        {
            case EggState.eBirth:
				UpdateBirth();
			break;

            case EggState.eEgg:															
				UpdateEgg();
			break;

            case EggState.eWobble:
				UpdateWobble();
			break;

            case EggState.eHatch:
				UpdateHatch();
				break;

            case EggState.eHatched:
				UpdateHatched();
				break;

        }

	}

    void TriggerParticles() {
        ParticleSystem pfx = GetComponent<ParticleSystem>();

        // Emits ten particles scattered up to 1.25 units from the egg on each axis. Sideways
        // velocity ranges up to ±1.25 and upward velocity from 0 to 2.5, with size 0.5 to 1 and
        // lifetime 0.5.
        for (int j = 0; j < 10; j++) {

            Vector3 v = transform.position;
            Vector3 iv = Vector3.zero;

            v.x += (Random.value - 0.5f) * 2.5f;
            v.y += (Random.value - 0.5f) * 2.5f;
            v.z += (Random.value - 0.5f) * 2.5f;

            iv.x += (Random.value - 0.5f) * 2.5f;
            iv.y += (Random.value) * 2.5f;

            float size = (1 - Random.value*0.5f);
            pfx.Emit(v, iv, size, 0.5f, Color.white);
        }

    }

    public void DoBirth() {
        // Calls made during a birth, wobble or hatch are ignored.
        if (_state == EggState.eEgg)
        {
            _timer = 0;
            _state = EggState.eBirth;
            if (!OnceOnly)
            {
                TriggerParticles();
                OnceOnly = true;
            }
        }
    }

    /// <summary>
    /// Unlike DoBirth, this has no state check, so it restarts the wobble from any state.
    /// </summary>
    public void DoHatch() {
        _timer = 0;
        _state = EggState.eWobble;

    }

    void UpdateBirth() {

        MeshRenderer r = GetComponent<MeshRenderer>();
        r.enabled = true;
        if (_timer < 0.5f)
        {
            _Vel *= 0.99f;
            transform.position = transform.position + _Vel;    //SET POSITION
        }
        else
        {
            // Returns to Egg once the half second of drift is over.
            _state = EggState.eEgg;
        }
    }

    void UpdateEgg() {
    }

    void UpdateWobble() {

        // Rocks about the z axis by up to 10 degrees, about 2.4 cycles per second. It replaces the
        // rotation outright instead of adding to origRot.
        Quaternion q = Quaternion.AngleAxis(Mathf.Sin(_timer * 15) * 10, Vector3.forward);
        transform.rotation = q;

        if (_timer > 2.0f)
        {
            _timer = 0;
            _state = EggState.eHatch;
        }

    }

    void UpdateHatch() {

        colourParticles.Trigger(transform.position);

        // Because the state becomes eHatched below, this runs once per hatch. The baby is turned
        // 180 degrees about world up, whatever the egg's own rotation.
        GameObject go = GameObject.Instantiate(babyPrefab,transform.position, Quaternion.AngleAxis(180, Vector3.up)) as GameObject;
        Debug.Log("trans:" + origRot);

        _state = EggState.eHatched;

        MeshRenderer r = GetComponent<MeshRenderer>();
        r.enabled = false;
    }

    void UpdateHatched() {

    }
}
