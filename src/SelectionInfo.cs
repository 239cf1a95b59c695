/*
 * Every frame, shows only the info object whose index equals the selector's current button index
 * and hides all the others.
 */
using UnityEngine;

public class SelectionInfo : MonoBehaviour 
{
    public MenuSelecter _Selector;
    public GameObject[] InfoObjects;
	// Use this for initialization
	void Start () 
    {
	
	}
	
	// Update is called once per frame
    void Update()
    {
        // If the selector's index is outside the array, every info object ends up hidden.
        for (int i = 0; i < InfoObjects.Length; ++i)
        {
            if (i == _Selector.GetCurrentButtonIndex())
            {
                InfoObjects[i].SetActive(true);
            }
            else
            {
                InfoObjects[i].SetActive(false);
            }
        }
    }

}
