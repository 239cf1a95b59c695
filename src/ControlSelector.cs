/*
 * Button that chooses pad or keyboard control. On release it sets GameOptions.UseKeys from _type,
 * swaps the scene's MaterialTextureSwapper to texture set 1 for keys or 0 for pad, and opens
 * MenuScreenName.
 */
using UnityEngine;

public class ControlSelector : BaseButton {
	public enum ControlType {
		ePad,
		eKeys
	};


	public ControlType _type;

	ScreenLoader _loader;
	public string MenuScreenName =string.Empty;

	// Use this for initialization
	void Start () {
		_loader = (ScreenLoader)FindObjectOfType(typeof(ScreenLoader));

		BaseInit();
	}
	
	// Update is called once per frame
	void Update () { 
	
	}

	public override void OnPressRelease() {
		// With a ScreenLoader present, the screen loads through it; otherwise the scene is loaded
		// directly by name.
		if(_loader){
			GameOptions.UseKeys = (_type == ControlType.eKeys)?true:false;

			MaterialTextureSwapper _swapper = (MaterialTextureSwapper)FindObjectOfType(typeof(MaterialTextureSwapper));
			_swapper.SwapTextures((GameOptions.UseKeys==true)?1:0);
			_loader.LoadScreen(MenuScreenName);

		}
		else {

			GameOptions.UseKeys = (_type == ControlType.eKeys)?true:false;

			MaterialTextureSwapper _swapper = (MaterialTextureSwapper)FindObjectOfType(typeof(MaterialTextureSwapper));
			_swapper.SwapTextures((GameOptions.UseKeys==true)?1:0);

			Application.LoadLevel(MenuScreenName);
		}
	}
	
}
