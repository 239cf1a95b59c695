/*
 * Moves a LevelSelecter to the next or previous level, either from a button press or from the
 * horizontal stick and d-pad axes. The type field picks the direction: on press, 0 means next and
 * any other value means previous. On the axes, only type 0 reacts to right and only type 1 reacts
 * to left.
 */
using UnityEngine;

public class LevelChangeButton : BaseButton
{
    public LevelSelecter levelSelect;
    public int type;

    bool _reset;

    MenuSoundEffects _sounds;

	// Use this for initialization
	void Start ()
    {
        BaseInit();
        _sounds = FindObjectOfType<MenuSoundEffects>();
	}

    public override void OnPress(){
        base.OnPress();

        if (type == 0)
        {
            levelSelect.Next();
        }
        else
        {
            levelSelect.Prev();
        }
    }

    void Update()
    {
        if (Input.GetAxis("Horizontal") > 0.1 || Input.GetAxis("DPadX") > 0.1f)
        {
            if (type == 0)
            {
                // _reset is a latch. It becomes true again only once both axes rest within 0.1 of
                // centre, so holding the stick moves one level rather than one level per frame.
                if (_reset == true)
                {
                    _reset = false;
                    levelSelect.Next();
                    if (_sounds)
                        _sounds.PlayNav();
                }
            }
        }

        if (Input.GetAxis("Horizontal") < -0.1 || Input.GetAxis("DPadX") < -0.1f)
        {
            if (type == 1)
            {
                if (_reset == true)
                {
                    _reset = false;
                    levelSelect.Prev();
                    if (_sounds)
                        _sounds.PlayNav();
                }
            }
        }

        if (Mathf.Abs(Input.GetAxis("Horizontal")) < 0.1 && Mathf.Abs(Input.GetAxis("DPadX")) < 0.1)
        {
            _reset = true;
        }
    }
}
