/*
 * Stores each level's three time thresholds and the best time, and turns the best time into a rank
 * from 0 to 3.
 */
using UnityEngine;

internal struct LevelInfo {
    public float GoldTime;
    public float SilverTime;
    public float BronzeTime;
    public bool Locked;
    public float BestTime;
    public int RequiredDiamonds;

    public void Init() {
        BestTime = 9999;
        GoldTime = 100.0f;
        SilverTime = 150.0f;
        BronzeTime = 200.0f;
    }

    public void Setup(float gold, float silver, float bronze, int requiredDiamonds) {
        GoldTime = gold;
        SilverTime = silver;
        BronzeTime = bronze;
        RequiredDiamonds = requiredDiamonds;
    }

    public int GetResult() {
        // A gold time of 0 gives 3 for any recorded best below Init's 9999 placeholder. Otherwise
        // the comparisons are strict: with gold 100, silver 150 and a best of 120, the result is
        // 2, and a best of exactly 100 also gives 2.
        if (GoldTime == 0 && BestTime < 9998)       //if 'break a world record' type level  (time = 0)
            return 3;

        if (BestTime < GoldTime)
            return 3;
        else if (BestTime < SilverTime)
            return 2;
        else if (BestTime < BronzeTime)
            return 1;
        else return 0;
    }
}

public class MenuTime
{
    public static float deltaTime = 1.0f / 60.0f;
}
