/*
 * Keeps a toggle in step with the vibration setting: Awake shows the stored value, then Setting
 * saves each user change and plays the button sound.
 */
using Core.UIs;
using UnityEngine;
using UnityEngine.UI;


public class VibrateToggle : BaseUI
{
    public Toggle toggle;

    bool startup = true;

    private void Awake()
    {
        isMain = false;
        toggle = gameObject.GetComponent<Toggle>();
        toggle.isOn = (Core.Game.VibrateOn == 0) ? false : true;
        startup = false;
    }

    public void Setting()
    {
        if (startup)
        {
            return;
        }
        Core.MusicAndSound.RunButtonFX();
        Core.Game.SetVibrate(toggle.isOn);
    }
}
