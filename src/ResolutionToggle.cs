using UnityEngine;

/// <summary>
/// Menu control that cycles through the resolutions Unity reports and applies the highlighted one
/// on Fire1.
/// </summary>
public class ResolutionToggle : BaseButton {
    public static int currentRes;//whole world state variable to track current screen aspect
    private bool gate;
    private int value;//local value on this GUI object
    private int resOptions = 1;//store the number of resolutions detected


	// Use this for initialization
	void Start () {
        
        FullScreen = UnityEngine.Screen.fullScreen;

        // Fallback index 0 when the current resolution matches no entry in the list; a later match
        // overwrites it.
        currentRes = resOptions-1;

        //loop over the resolutions to find the current one
        for (int i = 0; i < Screen.resolutions.Length; i++)
        {
            Resolution currentReso = Screen.currentResolution;
            if (currentReso.width == Screen.resolutions[i].width && currentReso.height == Screen.resolutions[i].height)
            {
                currentRes = i;
            }
        }
        // Set only after the search, so the first wrap-around in Update uses the real count.
        resOptions = Screen.resolutions.Length;
        // Stepping starts from the resolution in use, so Fire1 without moving keeps it.
        value = currentRes;
	}
	
	// Update is called once per frame
	void Update () {
        if (Selected)
        {
            //Do our local referencing
            int lastValue = value;

            //default text should show current
            if (UnityEngine.Input.GetAxis("Horizontal") < -0.1f || UnityEngine.Input.GetAxis("DPadX") < -0.1f)
            {
                // The gate lets a held stick step once; it reopens only when the stick returns
                // inside the ±0.1 dead zone.
                if (gate)
                {
                    // Left raises the index and right lowers it, wrapping at both ends, e.g. with
                    // 5 options 4 + 1 becomes 0.
                    value++;

                    //reset if too high
                    if (value >= resOptions)
                    {
                        value = 0;
                    }

                    gate = false;
                }
            }
            else if (UnityEngine.Input.GetAxis("Horizontal") > 0.1f || UnityEngine.Input.GetAxis("DPadX") > 0.1f)
            {
                if (gate)
                {
                    value--;

                    //reset if too low
                    if (value < 0)
                    {
                        value = resOptions-1;
                    }

                    gate = false;
                }
            }
            else
            {
                gate = true;
            }

            //change the resolution if we need to
            if (Input.GetButtonDown("Fire1"))
            {
                // Applies currentRes, which still holds the value from the previous frame, since
                // the assignment below runs after this check.
                Screen.SetResolution(Screen.resolutions[currentRes].width, Screen.resolutions[currentRes].height, FullScreen, 60);
            }
            //we never get permemently changed until we hit confirm, this is a soft change
            currentRes = value;            
        }
	}
    /// <summary>
    /// Shared by every instance and read from Screen.fullScreen in Start.
    /// </summary>
    public static bool FullScreen = true;
}
