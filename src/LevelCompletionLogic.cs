/*
 * Sets up the level-complete screen. It reads the current level for this level type, hides the
 * three diamond objects and has Achievements, if one exists, refresh its status. Each frame it
 * redraws the last level time.
 */
using UnityEngine;

public class LevelCompletionLogic : MonoBehaviour
{
    public TextMesh completionTimeText;
    public GameObject DiamondA;
    public GameObject DiamondB;
    public GameObject DiamondC;

    public GameLevelType _levelType;

    int LevelID;

	// Use this for initialization
	void Start ()
    {
        LevelID = LevelUnlockLogic.GetCurrentLevel(_levelType);

        DiamondA.SetActive(false);
        DiamondB.SetActive(false);
        DiamondC.SetActive(false);

        Achievements a = FindObjectOfType<Achievements>();
        if (a)
        {
            a.RefreshAchievementStatus();
        }
    }

    void Update()
    {
        // Hundredths are truncated, not rounded: 12.345 gives 1234 - 1200 = 34, which is shown as
        // 12.34.
        int ss = (int)(LevelUnlockLogic.lastLevelTime * 100);
        ss -= ((int)(LevelUnlockLogic.lastLevelTime)) * 100;
        completionTimeText.text = LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.Time) + (int)LevelUnlockLogic.lastLevelTime + "." + ss.ToString("00");
    }
}
