/*
 * Drives a results screen with one timer shared across its states: on entry a plane's alpha falls
 * from 1 to 0 over two seconds, the run state holds the timer at zero, and the exit state raises
 * the alpha back to 1 over two seconds. Separately, every frame it shows up to three diamonds by
 * comparing the final stroke count with the final par.
 */
using UnityEngine;
 
public class PostGolfCourseLogic : MonoBehaviour
{
    public GameObject fadePlane;
    public FrontEndState state;
    public GameObject DiamondA,DiamondB,DiamondC;
    private float timer;
 
    /// <summary>
    /// eFrontendExitComplete has no case in Update, so once it is reached, fading stops with the
    /// plane left fully opaque.
    /// </summary>
    public enum FrontEndState
    {
        eFrontendEnter,
        eFrontendRun,
        eFrontendExit,
        eFrontendExitComplete

    };
 
    // Use this for initialization
    void  Start ()
    {
        // The diamonds start hidden; the first Update then sets them from the scores.
        state = FrontEndState.eFrontendEnter;

        DiamondA.SetActive(false);
        DiamondB.SetActive(false);
        DiamondC.SetActive(false);

    }
 
    // Update is called once per frame
    void  Update ()
    {
 
        switch ( state )
        {
        case FrontEndState.eFrontendEnter:
            UpdateLevelStart();
            break;
        case FrontEndState.eFrontendRun:
            UpdateLevelRun();
            break;
        case FrontEndState.eFrontendExit:
            UpdateLevelEnd();
            break;
        }

        // A shows when strokes < par + 2, B when strokes <= par, and C when strokes < par; with
        // par 4, five strokes shows A only, four shows A and B, and three shows all three.
        if(GolfScoringSystem.FinalStrokeCount < GolfScoringSystem.FinalParCount+2)
        {
            DiamondA.SetActive(true);
        }
        else
        {
            DiamondA.SetActive(false);
        }
        if(GolfScoringSystem.FinalStrokeCount <= GolfScoringSystem.FinalParCount)
        {
            DiamondB.SetActive(true);
        }
        else
        {
            DiamondB.SetActive(false);
        }
        if(GolfScoringSystem.FinalStrokeCount < GolfScoringSystem.FinalParCount)
        {
            DiamondC.SetActive(true);
        }
        else
        {
            DiamondC.SetActive(false);
        }
     }

    void UpdateLevelStart()
    {

        timer += Time.deltaTime;
        fadePlane.SetActive(true);

        // Alpha is 1 - timer/2, so it is 0.5 at one second. The colour goes to sharedMaterial, so
        // every renderer using that material changes too.
        Color fadeCol = new Color(1.0f,1.0f,1.0f, 1- (timer/2.0f));
         fadePlane.GetComponent<MeshRenderer>().sharedMaterial.SetColor("_LightColour0", fadeCol );

        // Resetting the timer when the fade ends means a later exit fade starts from alpha 0.
        if ( timer >= 2.0f )
        {
            fadePlane.SetActive(false);
            state = FrontEndState.eFrontendRun;
            Debug.Log("ending start state");
            timer = 0.0f;
        }
    }
    void UpdateLevelRun()
    {

        // Holding the timer at zero here lets the exit fade begin from a fully transparent plane.
        timer = 0.0f;

    }

    void UpdateLevelEnd()
    {

        timer += Time.deltaTime;
        fadePlane.SetActive(true);

        // Alpha is timer/2, the reverse of the entry fade, reaching 1 at two seconds.
        Color fadeCol = new Color(1.0f,1.0f,1.0f, (timer/2.0f));
        fadePlane.GetComponent<MeshRenderer>().sharedMaterial.SetColor("_LightColour0", fadeCol );

        if ( timer >= 2.0f )
        {
            state = FrontEndState.eFrontendExitComplete;
            Debug.Log("ending start state");
            timer = 0.0f;
        }

    }
}
