/*
 * Pause overlay for a running stage. Awake labels it with world and part, registers it as
 * Game.curPauseUI, and spawns its menu, music, sound and vibration buttons. Enabling the panel
 * stops time and plays the slide-in animation, and disabling it restores time. Restart fades
 * either to world select and the item shop or straight back into play, tearing down the current
 * stage when the fade changes over.
 */
using Core;
using Core.UIs;
using UnityEngine;
using UnityEngine.UI;
using UserData = Core.UserData;

public class PausePanel : BaseUI
{
    public Text StageText;

    public Transform MusicLocate;

    public Transform SoundLocate;
    public Transform VibrateLocate;
    public Transform MenuLocate;

    public PlayPanel pp;

    public Animator Slider;

    public bool _Startup = true;

    private void Awake()
    {
        isMain = false;

        StageText.text = Game.CurrentWorld + "-" + Game.CurrentPart;

        Game.curPauseUI = this;

        Game.LoadSettingToggle();

        UI.Create(InGameCollection.UIRef.PauseMenu, MenuLocate);
        UI.Create(InGameCollection.UIRef.MusicPause, MusicLocate);
        UI.Create(InGameCollection.UIRef.SoundPause, SoundLocate);
        UI.Create(InGameCollection.UIRef.VibratePause, VibrateLocate);
    }


    /// <summary>
    /// While _Startup is true, enabling or disabling the panel leaves Time.timeScale untouched.
    /// </summary>
    private void OnEnable()
    {
        if (_Startup)
            return;

        Time.timeScale = 0;

        Slider.Play("Pause");
    }

    private void OnDisable()
    {
        if (_Startup)
            return;

        Time.timeScale = 1;
    }

    public bool GetActive()
    {
        return gameObject.activeSelf;
    }

    public override void InStart()
    {
        pp.StopTime();
    }

    public void resume()
    {
        pp.ResumeTime();

        gameObject.SetActive(false);
    }

    public void Restart()
    {
        Core.Items.Shop.SetAllSlotEmpty();
        Time.timeScale = 1;

        // A tutorial state of 3 or more routes the restart through world select and the item shop.
        // Earlier states replay directly, using the stage or challenge background depending on the
        // mode.
        if (Game.getTutorState() >= 3)
        {
            Game.black.FadeChange += Wait4Shop;
            Game.State = Core.GameState.SELECT_WORLD;
            MusicAndSound.isMusicFadeOut = true;
            Game.black.SetFade(UI.GetUIBG(InGameCollection.UIRef.Fade2));
        }
        else
        {
            Game.black.FadeChange += WaitDestroy;
            Game.State = GameState.PLAY;
            //Init Black
            if (Game.Mode == Core.PlayMode.STAGE)
                Game.black.SetFade(UI.GetUIBG(InGameCollection.UIRef.Fade), Game.StageBG);
            else
                Game.black.SetFade(UI.GetUIBG(InGameCollection.UIRef.Fade), Game.ChallengeBG);
        }

        if (Game.curPauseUI != null)
            Game.curPauseUI.Destroy();
    }

    /// <summary>
    /// Fade-change callback: removes the player blocks object and the current UI, clears the stage,
    /// and queues the item shop to open when the fade ends.
    /// </summary>
    private void Wait4Shop()
    {
        if (UserData.Stage.PlayerBlocks != null)
        {
            Destroy(UserData.Stage.PlayerBlocks.obj);
            UserData.Stage.PlayerBlocks = null;
        }


        if (Game.curUI != null)
            Game.curUI.Destroy();

        Game.black.FadeEnd += createItemShop;

        UserData.Stage.ClearStage(false);
    }

    void createItemShop()
    {
        UI.Create(InGameCollection.UIRef.GeneralItemShop, true);
    }

    /// <summary>
    /// Fade-change callback for replay: the same teardown as Wait4Shop but without the shop. The
    /// blocks are destroyed through their own Destroy, and only when their object still exists.
    /// </summary>
    private void WaitDestroy()
    {
        if (UserData.Stage.PlayerBlocks != null)
            if (UserData.Stage.PlayerBlocks.obj != null)
            {
                UserData.Stage.PlayerBlocks.Destroy();
                UserData.Stage.PlayerBlocks = null;
            }

        if (Game.curUI != null)
            Game.curUI.Destroy();

        UserData.Stage.ClearStage(false);
    }

    /// <summary>
    /// Closing the panel is handled as a resume.
    /// </summary>
    public override void Close()
    {
        resume();
    }
}
