using UnityEngine;

/// <summary>
/// The wobbler script is used to give an basic animation wobble to an
/// object for visual effect. Delta records the change in position enabling
/// other scripts to mimick the behaviour of the object and impart forces on the
/// player, for example.
/// </summary>
public class wobbler : MonoBehaviour
{
    protected Vector3 basePosition;
    private GravityCentre gravCentre;

    private Vector3 velocity = Vector3.zero;
    private Vector3 MetaPos = Vector3.zero;
    public Vector3 delta;
    public bool reOrient = true;

    public float wobbleMag = 1.0f;
    public float wobbleSpeed = 1.0f;
    public Transform from;
    public Transform to;
    private Vector3 vFrom;
    private Vector3 vTo;
    public AnimationCurve curve;
    public float MovementSpeed = 1.0f;
    private int _state;
    public float t;
    public AudioSource sound;
    protected LevelLogic _logic;

    private float prevCurvePos;

    public AnimationCurve GetCurve()
    {
        return curve;
    }
	// Use this for initialization
	void Start () 
    {
        Initialise();

        Rigidbody rb = GetComponent<Rigidbody>();

        // A platform with no Rigidbody gets a kinematic, gravity-free one so it can push the
        // player without being moved by physics.
        if (!rb)
        {
            rb = gameObject.AddComponent<Rigidbody>();
            rb.isKinematic = true;
            rb.mass = 9999;
            rb.useGravity = false;
        }

        _logic = FindObjectOfType<LevelLogic>();
	}
    /// <summary>
    /// Perform initialisation that should happen regardless of pooling
    /// </summary>
    public void Initialise()
    {
        gravCentre = FindObjectOfType<GravityCentre>();
        basePosition = this.transform.position;

        if(from != null)
        {
            vFrom = from.transform.position;
            vTo = to.transform.position;
        }
    }

	// Update only called during physics step
	void FixedUpdate () 
    {
        // Nothing moves until a LevelLogic exists and its intro has finished.
        if(!_logic || _logic.IsIntroActive())
        {
            return;
        }

        if(from != null)
        {
            // State 0 moves t up towards 1, state 1 moves it back to 0, so the platform ping-pongs
            // between from and to; t may overshoot slightly past either end for one step.
            if(_state == 0)
            {
                t += Time.fixedDeltaTime * MovementSpeed;

                if(t >= 1.0f)
                {
                    _state = 1;
                }
            }
            else
            {
                t -= Time.fixedDeltaTime * MovementSpeed;

                if(t <= 0.0f)
                {
                    _state = 0;
                }
            }
            basePosition = Vector3.Lerp(vFrom,vTo,curve.Evaluate(t)); 
        }

        Vector3 lastPosition = gameObject.transform.position;


        // MetaPos is a damped spring chasing a new random target in [-1,1] on x and y each step; z
        // never changes, so the wobble stays in the plane.
        MetaPos += velocity;
        

        Vector3 target = new Vector3(UnityEngine.Random.value - 0.5f,
                                     UnityEngine.Random.value - 0.5f,
                                     0);

        target *= 2.0f;

        Vector3 dist = target - MetaPos;

        dist *= 0.01f * wobbleSpeed;

        // The 0.99 damping keeps velocity bounded so the wobble does not grow without limit.
        velocity *= 0.99f;
        velocity += dist;

        PostWobble();

        // Wobble is added on top of the path position, scaled by wobbleMag.
        gameObject.transform.position = basePosition + wobbleMag*MetaPos;

        float curvePos = curve.Evaluate(t);
        // The sound plays once each time the curve value falls through 0.85, not while it stays
        // below.
        if (sound != null && curvePos <= 0.85f && prevCurvePos > 0.85f)
        {
            sound.Play();
        }
        prevCurvePos = curvePos;
        // Delta is the actual world movement this step, for other scripts to copy.
        delta = gameObject.transform.position - lastPosition;

        if(reOrient)
        {
            gravCentre.OrientToFloor(gameObject);
        }
	}
    /// <summary>
    /// Hook for subclasses, run after the wobble is computed but before the position is applied.
    /// </summary>
    public virtual void PostWobble()
    {
        
    }
}
