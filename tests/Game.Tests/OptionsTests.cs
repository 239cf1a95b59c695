/*
 * Builds options menus with FrontEndTests' Button and Menu helpers and registers scenes through
 * Driver.SetScene. It then pushes and presses through the menus and checks GameOptions, the prompt
 * textures, Screen and the volumes. The volume test saves by leaving for the main menu, then
 * rebuilds on the same data path to see the saved values load.
 */
using UnityEngine;
using Xunit;
using static FrontEndTests;
using static TestGame;

// The options screens: control type, resolution, and the music and sound volumes.
public class OptionsTests
{
	/// <summary>
	/// A TextMesh carrying display component T, named after T.
	/// </summary>
	static TextMesh Text<T>() where T : MonoBehaviour
	{
		TextMesh text = Make<TextMesh>(typeof(T).Name);
		text.gameObject.AddComponent<T>();
		return text;
	}

	[Fact]
	public void ChoosingKeysSwapsThePromptsWhichStaySwappedOnTheOptionsScreen()
	{
		Fresh();
		Material prompt = new Material(Shader.Find("Prompt"));
		Texture2D pad = new Texture2D(2, 2), keys = new Texture2D(2, 2);
		MaterialTextureSwapper swapper = Make<MaterialTextureSwapper>();
		swapper.SrcMaterials = new[] { prompt };
		swapper.TexturesA = new[] { pad };
		swapper.TexturesB = new[] { keys };
		ControlSelector padChoice = Button<ControlSelector>(-2f, 0f);
		// Placed right of the pad choice, so one right push selects keys.
		ControlSelector keyChoice = Button<ControlSelector>(2f, 0f);
		keyChoice._type = ControlSelector.ControlType.eKeys;
		padChoice.MenuScreenName = keyChoice.MenuScreenName = "Options";
		Menu(padChoice, keyChoice);
		TextMesh shown = null;
		// Both choices load Options, whose builder adds the toggle and its display.
		Driver.SetScene("Options", () => { Menu(Button<ControlTypeToggle>(0f, 0f)); shown = Text<ControlTypeDisplay>(); });
		Driver.Step();

		Push("Horizontal", 1f);
		Driver.Press("Fire1");
		Assert.True(GameOptions.UseKeys);
		Assert.Same(keys, prompt.mainTexture);
		Assert.Equal("Options", Application.loadedLevelName);
		// The swapper outlives the scene load.
		Assert.True(swapper);
		Driver.Step(2);
		Assert.Equal("< Keyboard >", shown.text);

		// On the Options screen each push switches the control type and swaps the texture at once.
		Push("Horizontal", -1f);
		Assert.False(GameOptions.UseKeys);
		Assert.Same(pad, prompt.mainTexture);
		Assert.Equal("< Game Pad >", shown.text);
		Push("Horizontal", 1f);
		Assert.Same(keys, prompt.mainTexture);
	}

	[Fact]
	public void ResolutionToggleAppliesTheResolutionInUseUntilStepped()
	{
		Fresh(); // 1920 x 1080 of 1280 x 720, 1920 x 1080 and 2560 x 1440
		Menu(Button<ResolutionToggle>(0f, 0f));
		Driver.Step(3);
		Driver.Press("Fire1");
		Assert.Equal(1920, Screen.width);

		// Left steps up the list: 1920 to 2560.
		Push("Horizontal", -1f);
		Driver.Press("Fire1");
		Assert.Equal(2560, Screen.width);
		Assert.Equal(1440, Screen.height);
		// Left past the last wraps to the first.
		Push("DPadX", -1f);
		Driver.Press("Fire1");
		Assert.Equal(1280, Screen.width);
		Assert.True(Screen.fullScreen);
	}

	[Fact]
	public void TheVolumeTogglesSwitchMusicAndSoundAndTheSaveKeepsThem()
	{
		Fresh();
		// Kept so the second Fresh reads back what the save wrote.
		string data = Driver.DataPath;
		Make<Initialise>();
		MenuSounds();
		MusicSource music = Music(0.8f);
		music.realTimeVolumeUpdate = true;
		OptionToggle musicToggle = Button<OptionToggle>(0f, 1f);
		OptionToggle soundToggle = Button<OptionToggle>(0f, 0f);
		soundToggle._Type = OptionToggle.OptionType.Sound;
		// Rows top to bottom are music, sound and main menu; the music row is selected first.
		Menu(musicToggle, soundToggle, Button<MainMenuButton>(0f, -1f));
		OptionDisplay musicShown = Make<OptionDisplay>();
		OptionDisplay soundShown = Make<OptionDisplay>();
		soundShown._Type = OptionDisplay.OptionType.Sound;
		Driver.Step();

		Driver.Press("Fire1");
		Driver.Step();
		Assert.Equal(0f, GameOptions.MusicVol);
		Assert.Equal(0f, music.music.volume);
		// Turning music off moves its display to z 1000; the sound display stays at 0.
		Assert.Equal(1000f, musicShown.transform.position.z);
		Assert.Equal(0f, soundShown.transform.position.z);

		Push("Vertical", -1f);
		Driver.Press("Fire1");
		Driver.Step();
		Assert.Equal(0f, GameOptions.SoundVol);
		Assert.Equal(0f, AudioListener.volume);
		Assert.Equal(1000f, soundShown.transform.position.z);

		Push("Vertical", 1f);
		Driver.Press("Fire1"); // music back on
		Driver.Step();
		Assert.Equal(0.8f, music.music.volume, 4);
		Assert.Equal(0f, musicShown.transform.position.z);
		Push("Vertical", -1f);
		Push("Vertical", -1f);
		Driver.Press("Fire1"); // back to the main menu, saving
		Assert.Equal("Init", Application.loadedLevelName);

		// Same data path, so Initialise loads the saved options: sound stays off and music is back
		// at 0.8.
		Fresh(data);
		Make<Initialise>();
		Make<SoundEffects>();
		music = Music(0.8f);
		Driver.Step();
		Assert.Equal(0f, AudioListener.volume);
		Assert.Equal(0.8f, music.music.volume, 4);
	}
}
