/*
 * Flips the shared MultiPlayerStaticData.AutoAI flag on each Fire4 press, and rewrites this
 * object's TextMesh every frame to show its current state.
 */
using UnityEngine;

public class AIToggleDisplay : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // GetButtonDown is true only on the press frame, so holding Fire4 toggles once.
        if(Input.GetButtonDown("Fire4"))
        {
            Debug.Log("AIToggle");
            MultiPlayerStaticData.AutoAI = !MultiPlayerStaticData.AutoAI;
        }

        if(MultiPlayerStaticData.AutoAI)
        {
            GetComponent<TextMesh>().text = "Auto Add AI: On";
        }
        else
        {
            GetComponent<TextMesh>().text = "Auto Add AI: Off";
        }
    }
}
