/*
 * Marker instances record their mode as tried in a shared static table. Other instances hide
 * themselves on start if their mode is already marked, and otherwise rock gently.
 */
using UnityEngine;

public class ShowIfNew : MonoBehaviour {
    public enum eMenuGameMode
    {
        PerfectMoon,
        MoonLife,
        StarLight,
        SportsDay,
        MoonGolf,
        GravDodge,
	    RoacketBall,
	    BalloonPop,
        MoonVolley,
		SpaceRace,

        NumMenuGameModes
    };
    public eMenuGameMode _mode;
    /// <summary>
    /// It is static, so the flags are shared by all instances and outlive scene loads; there is one
    /// slot per mode, sized by the count entry.
    /// </summary>
    public static bool[] GameModeTried = new bool[(int)eMenuGameMode.NumMenuGameModes];
    public bool Marker;

	void Awake () 
    {
        if(Marker)
        {
           GameModeTried[(int)_mode] = true; 
        }
    }

    void Start () 
    {
        if(Marker)
        {
           GameModeTried[(int)_mode] = true; 
        }
        else if(GameModeTried[(int)_mode])
        {
          this.gameObject.SetActive(false);
        }
    }
    void Update()
    {
        if (!Marker)
        {
            // Rocks at most five degrees either way, and the y position shifts the phase so
            // objects at different heights move out of step.
            transform.rotation = Quaternion.AngleAxis(Mathf.Sin(Time.time * 10 + transform.position.y) * 5.0f, Vector3.forward);   
        }
    }
}
