/*
 * While the button is selected, a left or right push on the stick or d-pad flips
 * GameOptions.UseKeys and swaps textures to match.
 */
using UnityEngine;

public class ControlTypeToggle : BaseButton {

	MaterialTextureSwapper _swapper;

	bool gate = false;
	bool value = false;
	
	void Start () {

		value = GameOptions.UseKeys;
		_swapper = (MaterialTextureSwapper)FindObjectOfType(typeof(MaterialTextureSwapper));
	}
	
	// Update is called once per frame
	void Update () {
		if(_swapper && Selected == true){

			bool old = value;

				if (Input.GetAxis("Horizontal") < -0.1f || Input.GetAxis("DPadX") < -0.1f)
			{
				if(gate)
				{
					value = !value;
					gate = false;
				}
				
			}
			else
				if (Input.GetAxis("Horizontal") > 0.1f || Input.GetAxis("DPadX") > 0.1f)
			{
				if(gate)
				{
					value = !value;
					gate = false;
				}
				
			}
			else
			{
				// gate re-arms only when both axes are back inside ±0.1. Holding a direction flips
				// once, not every frame, and gate starting false means a push held from the start
				// does nothing.
				gate = true;    
			}

			GameOptions.UseKeys = value;
			if(old != value)
				_swapper.SwapTextures((value==false)?0:1);
		}

	}
}
