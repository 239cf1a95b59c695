using UnityEngine;

public class QuitButton : BaseButton
{
    LevelLogic logic;

    // Use this for initialization
    void Start()
    {
        this.BaseInit();

        // Looked up once at start; OnPress assumes a LevelLogic exists in the scene.
        logic = GameObject.FindObjectOfType<LevelLogic>();
    }

    public override void OnPress()
    {
        base.OnPress();
        logic.QuitLevel();
    }


    // Update is called once per frame
    void Update()
    {

    }
}
