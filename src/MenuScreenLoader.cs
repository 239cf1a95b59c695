using UnityEngine;

public class MenuScreenLoader : BaseButton {

	ScreenLoader _loader;
	public string MenuScreenName = string.Empty;
	
	// Use this for initialization
	void Start () {
		_loader = GameObject.FindObjectOfType(typeof(ScreenLoader)) as ScreenLoader;
		BaseInit();
	}
	
	// Update is called once per frame
	void Update () {

	}
	
	
	/// <summary>
	/// Goes through ScreenLoader when one exists, otherwise loads the scene directly by the same
	/// name.
	/// </summary>
	public override void OnPressRelease ()
	{
		if (_loader != null)
		{	
			_loader.LoadScreen(MenuScreenName);
		}
		else
		{
			Application.LoadLevel(MenuScreenName);
		}
	}
}
