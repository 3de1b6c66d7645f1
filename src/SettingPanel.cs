/*
 * Settings screen: Awake creates the menu and toggle buttons, shows the current language and flag,
 * and places the selected character's prefab under MoveCake. Update scrolls the rails and the
 * character leftwards in an endless loop. The language bar applies a new choice by fading and
 * destroying the current UI, back closes the bar before leaving, and InDestroy unloads the flag
 * sprite.
 */
using UnityEngine;
using Core.UIs;
using static Core.InGameCollection;
using UnityEngine.UI;
using Core;
using UIs = Core.UIs;


public class SettingPanel : BaseUI {
    public Transform MenuLocate;
    public Transform MusicLocate;
    public Transform SoundLocate;
    public Transform VibrateLocate;
    public Transform MoreGameLocate;

    public Transform[] MoveRails = new Transform[3];
    public RectTransform MoveCake;

    /// <summary>
    /// Rail wrap distance in world units: 1035 pixels divided by OnePixel.
    /// </summary>
    private float MovePixel = 1035f / InGameCollection.OnePixel;
    /// <summary>
    /// Scroll speed in pixels per second.
    /// </summary>
    float delay = 100f;

    public GameObject LanguageBar;
    public Animator slider;
    public Toggle[] AllToggle;

    public Text LanguageText;
    public Image LanguageImage;

    private MenuButton exit;
    bool presetL;
    // Use this for initialization
    void Awake () {
        isMain = false;
        Game.LoadSettingToggle();

        #region Add Menu Button
        exit = (MenuButton)UIs.UI.Create(ID.Menu, MenuLocate);
        #endregion

        #region Add List Button
        UIs.UI.Create(ID.SettingMusicToggle, MusicLocate);
        UIs.UI.Create(ID.SettingSoundToggle, SoundLocate);
        UIs.UI.Create(ID.SettingVibrateToggle, VibrateLocate);
        UIs.UI.Create(ID.SettingMoreGame, MoreGameLocate);
        #endregion

        #region  Setting Language
        LanguageText.text = ConfigReader.GetLanguageConfig(0)[0];
        LanguageImage.sprite = Resources.Load<Sprite>(ConfigReader.GetLanguageResourceString() + "/flag");
        #endregion
        #region Setting "Cake"
        System.Collections.Generic.List<CharData> getSetting = ConfigReader.GetAllCharData();

        CharData HeIsCake = getSetting[Game.useCharID];

        GameObject InstantCake = Instantiate(HeIsCake.prefabs);
        InstantCake.transform.SetParent(MoveCake);
        InstantCake.transform.localPosition = Vector3.zero;
        // Scaled to 100 in x and y; z is set to 10 just below.
        InstantCake.transform.localScale = Vector3.one * 100;

        #region Disable Shadow and Speedline
        Vector3 cakeScale = InstantCake.transform.localScale;
        cakeScale.z = 10;
        InstantCake.transform.localScale = cakeScale;
        PlayerObjects po = InstantCake.GetComponent<PlayerObjects>();
        po.SetShadow(true);
        po.SetSortLayer("ui");
        po.SetCameraLayer(13);
        #endregion

        #region Add HandFX
        Animator anim = InstantCake.GetComponent<Animator>();
        anim.Play("lucky");
        #endregion
        #endregion
    }

    void Update()
    {
        foreach (Transform rail in MoveRails)
        {
            // Rails move left at delay pixels per second; once one passes -MovePixel it jumps
            // ahead by 2 * MovePixel, keeping its overshoot so spacing stays even.
            rail.position += Vector3.left * Time.deltaTime * delay / InGameCollection.OnePixel;
            if (rail.position.x <= - MovePixel)
            {
                Vector3 temp = rail.position;
                temp.x = MovePixel + (temp.x + MovePixel);
                rail.position = temp;
            }
        }

        Vector3 cakeMove = MoveCake.position;
        cakeMove.x -= Time.deltaTime * delay / InGameCollection.OnePixel;

        // The character wraps from -885 px back to +885 px, and its z is held at 30.
        if (cakeMove.x * InGameCollection.OnePixel < -885f ){
            cakeMove.x = 885f / InGameCollection.OnePixel;
        }

        cakeMove.z = 30f;

        MoveCake.position = cakeMove;
    }

    public void OpenLanguage()
    {
        LanguageBar.SetActive(true);
        slider.Play("OpenLanguage");

        int languageIndex = ConfigReader.GetLanguageSelect;
        // presetL makes setLanguage return while the current language's toggle is switched on
        // here, so opening the bar does not count as a choice.
        presetL = true;
        AllToggle[languageIndex].isOn = true;
        presetL = false;
    }
    public void setLanguage(int to)
    {
        if (presetL)
        {
            return;
        }
        else if (ConfigReader.GetLanguageSelect == to)
        {
            // Picking the language already in use only closes the bar.
            QuitLanPanel();
        } else
        {
            // A different language is applied, the current UI is destroyed after the fade, and the
            // resource name is reported without its "Language/" prefix.
            Game.SetLanguage(to);
            Game.black.FadeChange += WaitDestroy;
            Game.black.SetFade();
            string s = ConfigReader.GetLanguageResourceString().Replace("Language/", string.Empty);
            TrackerController.SendEvent("language", s);
        }
    }

    public void QuitLanPanel()
    {
        LanguageBar.SetActive(false);
    }
    private void WaitDestroy()
    {
        if (Game.curUI != null)
        {
            Game.curUI.Destroy();
        }
    }
    public override void InDestroy()
    {
        // The reference is cleared before Resources.UnloadAsset frees the flag loaded in Awake.
        var sprite = LanguageImage.sprite;

        LanguageImage.sprite = null;
        Resources.UnloadAsset(sprite);
    }
    /// <summary>
    /// Back closes the language bar first and leaves to the menu only when it is already closed.
    /// </summary>
    public override void Close()
    {
        if (LanguageBar.activeSelf)
        {
            QuitLanPanel();
        }
        else
        {
            exit.GotoMenu();
        }
    }
}
