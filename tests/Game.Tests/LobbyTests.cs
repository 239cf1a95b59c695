/*
 * Builds lobby and results objects on a fresh game state, steps frames and checks the shared
 * MultiPlayerStaticData and the texts shown, comparing localised strings through Loc. Setting
 * pairs each selectable MPConfigValue with an MPConfigDisplay on the same row. A MenuSelecter over
 * the values moves among them with vertical pushes, while horizontal pushes change the selected
 * one.
 */
using UnityEngine;
using Xunit;
using static TestGame;

// Party lobby and options: joining slots, the match settings and their displays, the
// reset, the AI toggle, per-slot objects, the intro player markers; and the results screens.
public class LobbyTests
{
	[Fact]
	public void EachPadJoinsItsOwnSlotAndTheOthersFlashTheirPrompt()
	{
		Fresh();
		MultiPlayerStaticData.PlayersJoined = new[] { true, true, true, true }; // left from the last visit
		TextMesh[] slots = new TextMesh[4];
		for (int i = 0; i < 4; i++)
		{
			slots[i] = Make<TextMesh>("Slot" + i);
			MultiPlayerJoinButton join = slots[i].gameObject.AddComponent<MultiPlayerJoinButton>();
			join.PlayerID = i;
			join.FlashTime = 0.1f;
		}
		// After one frame only slot 0 stays joined; the rest are cleared.
		Driver.Step();
		Assert.Equal(new[] { true, false, false, false }, MultiPlayerStaticData.PlayersJoined);
		Assert.Equal(Loc(LocalisationManager.KeyIndexes.Human), slots[0].text);
		Assert.Equal(Loc(LocalisationManager.KeyIndexes.A_TO_JOIN), slots[1].text);
		// With FlashTime 0.1, seven frames are past the first flash, so the empty slot shows AI.
		Driver.Step(7);
		Assert.Equal(Loc(LocalisationManager.KeyIndexes.AI), slots[1].text);

		// Pad names count from 1: P3 joins slot 2.
		Driver.Press("P3Fire1");
		Assert.Equal(new[] { true, false, true, false }, MultiPlayerStaticData.PlayersJoined);
		// With AutoAI off, an empty slot shows Off instead of AI.
		MultiPlayerStaticData.AutoAI = false;
		Driver.Step(14); // two flashes: the prompt, then what an empty slot holds
		Assert.Equal(Loc(LocalisationManager.KeyIndexes.Human), slots[2].text);
		Assert.Equal(Loc(LocalisationManager.KeyIndexes.Off), slots[3].text);
	}

	static TextMesh Setting(MPConfigValue.MPOptionType type, float y)
	{
		// The display's type is cast from the value's, so the two MPOptionType enums must keep the
		// same order.
		Make<MPConfigValue>(type.ToString(), new Vector3(0, y, 0))._Type = type;
		TextMesh shown = Make<TextMesh>(type + "Value", new Vector3(5, y, 0));
		shown.gameObject.AddComponent<MPConfigDisplay>()._Type = (MPConfigDisplay.MPOptionType)type;
		return shown;
	}

	[Fact]
	public void TheSelectedSettingStepsOncePerPushWithinItsRange()
	{
		Fresh();
		TextMesh points = Setting(MPConfigValue.MPOptionType.PointsToWin, 0);
		TextMesh time = Setting(MPConfigValue.MPOptionType.MatchTime, -2);
		TextMesh ai = Setting(MPConfigValue.MPOptionType.AIToggle, -4);
		Make<MenuSelecter>()._Buttons = Object.FindObjectsOfType<MPConfigValue>();
		// After two frames the displays show the defaults: 5 points and 99 s.
		Driver.Step(2);
		Assert.Equal("< 5 >", points.text);
		Assert.Equal("< 99 " + Loc(LocalisationManager.KeyIndexes.Sec) + " >", time.text);

		Driver.SetAxis("Horizontal", 1f);
		Driver.Step(10); // held: one step only
		Driver.SetAxis("Horizontal", 0f);
		Driver.Step();
		Assert.Equal(6, MultiPlayerStaticData.NumPointsToWin);
		// From 6, five pushes reach the minimum of 1, and the last three leave it there.
		for (int i = 0; i < 8; i++) Push("DPadX", -1f, 1);
		Assert.Equal("< 1 >", points.text);

		Push("Vertical", -1f, 1); // down to the match time: selecting it rounds 99 s to its 30 s steps
		Assert.Equal(90, MultiPlayerStaticData.MatchTime);
		// From 90 in 30 s steps: 120, then 150, and the next two pushes stay at 150.
		for (int i = 0; i < 4; i++) Push("Horizontal", 1f, 1);
		Assert.Equal("< 150 " + Loc(LocalisationManager.KeyIndexes.Sec) + " >", time.text);
		// Only the selected setting changes.
		Assert.Equal(1, MultiPlayerStaticData.NumPointsToWin);

		Push("Vertical", -1f, 1);
		// The AI toggle goes from On to Off.
		Push("Horizontal", -1f, 1);
		Assert.Equal("< " + Loc(LocalisationManager.KeyIndexes.Off) + " >", ai.text);
		Push("Horizontal", -1f, 1); // toggles wrap both ways
		Assert.True(MultiPlayerStaticData.AutoAI);
		Assert.Equal("< " + Loc(LocalisationManager.KeyIndexes.On) + " >", ai.text);
	}

	[Fact]
	public void ResetRestoresTheMatchSettingsButKeepsJoinsAndShipSize()
	{
		Fresh();
		MultiPlayerStaticData.NumPointsToWin = 9;
		MultiPlayerStaticData.MatchTime = 150;
		MultiPlayerStaticData.AutoAI = false;
		MultiPlayerStaticData.EnablePickups = false;
		// BigShips and the joins are not match settings, so the reset leaves them as they are.
		MultiPlayerStaticData.BigShips = 1;
		MultiPlayerStaticData.PlayersJoined[2] = true;
		Make<ResetMPConfig>();
		// One frame of ResetMPConfig restores 5 points, 99 s, and AI and pickups on.
		Driver.Step();
		Assert.Equal(5, MultiPlayerStaticData.NumPointsToWin);
		Assert.Equal(99, MultiPlayerStaticData.MatchTime);
		Assert.True(MultiPlayerStaticData.AutoAI && MultiPlayerStaticData.EnablePickups);
		Assert.Equal(1, MultiPlayerStaticData.BigShips);
		Assert.True(MultiPlayerStaticData.PlayersJoined[2]);
	}

	[Fact]
	public void Fire4TogglesAutoAIOncePerPress()
	{
		Fresh();
		TextMesh label = Make<TextMesh>();
		label.gameObject.AddComponent<AIToggleDisplay>();
		Driver.Step();
		Assert.Equal("Auto Add AI: On", label.text);
		Driver.SetButton("Fire4", true);
		// Held for five frames, it toggles only once.
		Driver.Step(5);
		Assert.False(MultiPlayerStaticData.AutoAI);
		Assert.Equal("Auto Add AI: Off", label.text);
		Driver.SetButton("Fire4", false);
		Driver.Step();
		// After a released frame, a new press toggles it back.
		Driver.Press("Fire4");
		Assert.Equal("Auto Add AI: On", label.text);
	}

	[Fact]
	public void WhatBelongsToAnEmptySlotIsHidden()
	{
		Fresh();
		MultiPlayerStaticData.PlayersJoined = new[] { true, false, true, false };
		GameObject[] huds = new GameObject[4];
		for (int i = 0; i < 4; i++)
		{
			huds[i] = new GameObject("HUD" + i);
			// Each HUD is shown only if its slot is joined: here slots 0 and 2.
			huds[i].AddComponent<EnableIfPlayerJoined>().playerID = i;
		}
		Driver.Step();
		Assert.Equal(new[] { true, false, true, false }, System.Array.ConvertAll(huds, h => h.activeSelf));
	}

	[Fact]
	public void MarkersLabelThePlayersDuringTheIntroThenShrinkAway()
	{
		Fresh();
		LevelLogic logic = Make<LevelLogic>();
		logic.Multiplayer = true;
		logic.StartText = new GameObject("StartText");
		logic.FadePlane = new GameObject("FadePlane");
		logic.FadePlane.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Fade"));
		GameCharacter player = Make<GameCharacter>("Player3");
		// PlayerID 2 is labelled 3.
		player.PlayerID = 2;
		FollowCam2D cam = Make<FollowCam2D>("Camera");
		cam.followTarget = player.transform;
		cam.introMode = FollowCam2D.CameraIntroMode.None;
		cam.mode = FollowCam2D.CameraTrackMode.Locked;
		// A 30° turn about up, which the marker has to match.
		cam.transform.rotation = Quaternion.AngleAxis(30, Vector3.up);
		GameObject marker = Child("Marker", player.transform);
		marker.AddComponent<PlayerMarker>();
		TextMesh label = Make<TextMesh>("Label", Vector3.zero, marker.transform);

		// After 60 intro frames the marker is at full scale and faces the camera.
		Driver.Step(60);
		Assert.Equal(Loc(LocalisationManager.KeyIndexes.PLAYER_ABRV) + "3", label.text);
		Assert.Equal(Vector3.one, marker.transform.localScale);
		Assert.True(Quaternion.Angle(cam.transform.rotation, marker.transform.rotation) < 0.01f);

		Driver.Press("Fire1"); // skips the intro
		// 59 frames after the skip the marker is about half size; 62 frames later it is hidden,
		// about two seconds in all.
		Driver.Step(59);
		Assert.InRange(marker.transform.localScale.x, 0.45f, 0.55f);
		Driver.Step(62);
		Assert.False(marker.activeSelf);
	}

	// The post-race screens read the time each race manager copies from its clock. (The winner
	// lines of the races, space volley and balloon pop are checked at the end of those matches.)
	[Fact]
	public void RaceTimesShowTheHundredthsInTwoDigits()
	{
		Fresh();
		LegsRacingManager.lastRaceTime = 12.05f;
		RocketRaceManager.lastRaceTime = 83.05f;
		TextMesh legs = Make<TextMesh>("LegsTime");
		// No _type is set, so the default reads LegsRacingManager's time.
		legs.gameObject.AddComponent<ShowRaceTime>();
		TextMesh rocket = Make<TextMesh>("RocketTime");
		rocket.gameObject.AddComponent<ShowRaceTime>()._type = GameLevelType.eRocketRace;
		Driver.Step();
		// The hundredths keep two digits: 12.05, not 12.5.
		Assert.Equal(Loc(LocalisationManager.KeyIndexes.Time) + "12.05", legs.text);
		Assert.Equal(Loc(LocalisationManager.KeyIndexes.Time) + "83.05", rocket.text);
	}
}
