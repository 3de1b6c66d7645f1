/*
 * Binds a toggle to the sound setting, reading the saved value on Awake and writing changes back.
 */
using UnityEngine;
using Core;
using Core.UIs;
using UnityEngine.UI;

public class SoundToggle : BaseUI {
	public Toggle toggle;
	/// <summary>
	/// Stays true while Awake assigns isOn, so any Setting call that the change triggers returns
	/// early.
	/// </summary>
	private bool startup = true;
	private void Awake() {
		isMain = false;
		toggle = gameObject.GetComponent<Toggle>();
		toggle.isOn = Game.SoundOn == 0 ? false : true;
		startup = false;
	}

	public void Setting() {
		if ( startup )
			return;
		
		MusicAndSound.RunButtonFX();
		Game.SetSound( toggle.isOn );
	}
}
