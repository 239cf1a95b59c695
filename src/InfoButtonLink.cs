using UnityEngine;

public class InfoButtonLink : BaseButton {

    public string PrevScreen = "Init";

    // Use this for initialization
	void Start () {
        BaseInit();
	}
	
	// Update is called once per frame
	void Update () {

        // Escape, the Menu button or Fire3 all act as back.
        if (Input.GetKeyUp(KeyCode.Escape) || Input.GetButtonDown("Menu") || Input.GetButtonDown("Fire3"))
        {
            OnPressRelease();
        }
    }

    override public void OnPressRelease() {
        Application.LoadLevel(PrevScreen);
    }
}
