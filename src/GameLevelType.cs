/*
 * Lists the level types; values count up from zero in declaration order.
 */
using UnityEngine;

public enum GameLevelType
{
    eLevelMan = 0,
    eLevelLegs,
    eLevelRocket,
    eLevelMP,
    eLevelGolf,
    eLevelDodgeBall,
    eSpaceBall,
	eRace,
	eVolleyBall,
	eRocketRace,
	eBalloonPop
}
