using UnityEngine;

public class DodgeBallReset : MonoBehaviour {

    void Start()
    {
		// Runs on scene start so the next DodgeBallManager.Start rebuilds scores.
		DodgeBallManager.Reset();
        //Don't keep control scores
    }

    void Update ()
    {
    }
}
