/*
 * Shows the stored music setting on a Toggle and writes changes back. The startup flag makes
 * Setting ignore any call made while Awake assigns the initial state.
 */
using Core;
using Core.UIs;
using UnityEngine;
using UnityEngine.UI;

public class MusicToggle : BaseUI
{

    public Toggle toggle;
    private bool startup = true;

    private void Awake()
    {
        isMain = false;

        toggle = gameObject.GetComponent<Toggle>();

        toggle.isOn = !(Game.MusicOn == 0);

        startup = false;
    }

    public void Setting()
    {
        if (startup)
            return;

        MusicAndSound.RunButtonFX();
        Game.SetMusic(!toggle.isOn);
    }
}
