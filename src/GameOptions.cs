/*
 * Shares static option values across the game; Reset returns both volumes to 1 and leaves UseKeys
 * as it is.
 */
using UnityEngine;

public class GameOptions
{
    public static bool UseKeys = false;
    public static float MusicVol = 1.0f;
    public static float SoundVol = 1.0f;

    public static void Reset() {
        MusicVol = 1.0f;
        SoundVol = 1.0f;
    }

}
