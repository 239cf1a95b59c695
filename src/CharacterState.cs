/*
 * Numbers the states a character can take, with zero reserved for Invalid.
 */
using UnityEngine;

public enum CharacterState
{
    Invalid = 0,
    Idle = 1,
    Run = 2,
    Jump = 3,
    Fly = 4,
    FlyLand = 5,
    GrabLand = 6,
    GrabSwing = 7,
    Yey = 8,
    GolfSwing = 9,
    GolfCelebrate = 10,
    TennisServe = 11,
    TennisAirServe = 12,
}
