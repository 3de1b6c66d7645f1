/*
 * Choice panel that stacks up to four choice buttons and runs a countdown. Awake registers the
 * panel as Core.Game.curRevive and destroys any earlier one. AddButton places each new button one
 * row lower and grows the background to fit. Update measures time with realtimeSinceStartup, so
 * the countdown keeps running while Time.timeScale is zero. When time runs out it fires
 * AddNextEvent once and sets timeScale back to 1.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class ChoicePanel : Core.UIs.BaseUI {
    public delegate void AddEvent ();

    public Image bgImage;
    public Transform ButtonLocate;
    public Transform GemLocate;

    public Text timerText;
    public GameObject bgTimer;

    float realTime;
    bool halfPass;
    public bool stopTime;

    public Button AdsButton;

    public bool BuyGem;

    public event AddEvent AddNextEvent;

    List<ChoiceButton> allButtons = new List<ChoiceButton>();

    int padder = 20;

    int buttonHeight = 183;

    /// <summary>
    /// Returns null once four buttons exist. The first button stays where it was created; the third
    /// gets yPos -(183 + 20) * 2 = -406. Each button after the first adds 203 to the background
    /// height.
    /// </summary>
    public ChoiceButton AddButton (int type, string text, int costType, string cost, int cImage)
    {
        if (allButtons.Count >= 4)
            return null;

        ChoiceButton newButt = Core.UIs.UI.Create (Core.UIs.UIType.CHOICE_BUTTON, ButtonLocate) as ChoiceButton;
        newButt.Setting (type, text, costType, cost, cImage);

        allButtons.Add (newButt);

        if (allButtons.Count > 1)
        {
            float yPos = -(buttonHeight + padder) * (allButtons.Count - 1);
            newButt.GetComponent <RectTransform> ().localPosition = new Vector2 (0, yPos);


            bgImage.rectTransform.SetSizeWithCurrentAnchors (RectTransform.Axis.Vertical, bgImage.rectTransform.sizeDelta.y + buttonHeight + padder);
        }

        return newButt;
    }

    void Awake ()
    {
        isMain = false;

        Core.UIs.UI.Create (Core.UIs.UIType.GEM_AMOUNT, GemLocate);

        realTime = Time.realtimeSinceStartup;

        if (Core.Game.curRevive != null)
            Core.Game.curRevive.Destroy ();

        Core.Game.curRevive = this;
    }

    public int MaxTimer = 10;

    public bool useTimer = true;

    void Start ()
    {
        if (!useTimer) {
            bgTimer.SetActive (false);
        }
    }

    /// <summary>
    /// Replaces the start time rather than adding to what is left: add = 3 makes timeRemain
    /// MaxTimer + 4 at once. halfPass is not cleared, so red text stays red.
    /// </summary>
    public void AddTimerInSecond (int add)
    {
        realTime = Time.realtimeSinceStartup + add;
    }

    float timeRemain = 10;

    void Update ()
    {
        if (!useTimer || stopTime) {
            return;
        }

        // With MaxTimer 10 the text first shows 10, turns red at 5.5 left and fires at 1 left,
        // about ten seconds in all.
        timeRemain = MaxTimer + 1 - (Time.realtimeSinceStartup - realTime);

        if (!halfPass && timeRemain <= (MaxTimer + 1) / 2f) {
            halfPass = true;
            timerText.color = Color.red;
        }

        if (timeRemain <= 1) {
            if (AddNextEvent != null)
                AddNextEvent ();

            // Cleared so the event runs only once, but later frames still reach this branch and
            // keep setting timeScale to 1.
            AddNextEvent = null;

            Time.timeScale = 1;
        } else
            timerText.text = ((int)timeRemain).ToString ();
        
    }

    public void SetAds (bool isOn)
    {
        if (AdsButton == null)
            return;

        AdsButton.interactable = isOn;
    }
}
