/*
 * Dialog with a topic and up to two buttons, registered as Core.Game.curDialog. Setting fills the
 * labels. RunYes and RunNo fire their event and then Exit, which disables both buttons, fires
 * ExitEvent, clears every event and destroys the panel. Close maps the back action to Exit, yes or
 * no according to the number set with SetESC2Button. After Set2FixButton, Exit does nothing until
 * a yes or no handler runs, since only those clear the flag.
 */
using UnityEngine;
using UnityEngine.UI;

public class DialogPanel : Core.UIs.BaseUI {
    public delegate void AddEvent ();

    public Text TopicText;
    public GameObject YesButtonObj;
    public GameObject NoButtonObj;

    public Text YesText;
    public Text NoText;

    public event AddEvent YesEvent;
    public event AddEvent NoEvent;
    public event AddEvent ExitEvent;

    int keyNum = 0;

    bool fixButton = false;

    public bool forceBlackClose = true;

    void Awake ()
    {
        isMain = false;

        Core.Game.curDialog = this;
    }

    public void Setting (string topic, string yes, string no)
    {
        
        TopicText.text = Core.Game.font.ConvertImageFont (topic);
        int numButton = 0;
        // An empty label leaves its button as it was, and only a non-empty one is activated. With
        // both shown, the buttons are pushed 140 each way, 280 apart.
        if (yes != string.Empty) {
            ++numButton;
            YesText.text = Core.Game.font.ConvertImageFont (yes);
            YesButtonObj.SetActive (true);
        }

        if (no != string.Empty) {
            ++numButton;
            NoText.text = Core.Game.font.ConvertImageFont (no);

            NoButtonObj.SetActive (true);

        }

        if (numButton == 2) {
            RectTransform rect = NoButtonObj.GetComponent <RectTransform> ();
            rect.localPosition = rect.localPosition + Vector3.left * 140;
            rect = YesButtonObj.GetComponent <RectTransform> ();
            rect.localPosition = rect.localPosition + Vector3.right * 140;
        }

        // Shows the dark overlay when the dialog is parented to it.
        if (transform.parent == Core.Game.black.transform) {
            Core.Game.black.gameObject.SetActive (true);
        }
    }

    public void SetESC2Button (int key)
    {
        keyNum = key;
    }

    public override void Close ()
    {
        // Any value other than 0, 1 or 2 makes Close do nothing.
        switch (keyNum) {
        case 0:
            {
                Exit ();
            }
            break;
        case 1:
            {
                RunYes ();
            }
            break;
        case 2:
            {
                RunNo ();
                
            }
            break;
        }
    }

    public bool FixOnlyButton {
        get {
            return fixButton;
        }
    }

    public void Set2FixButton ()
    {
        fixButton = true;
    }

    public void RunYes ()
    {
        // Without a handler the press is ignored and the dialog stays open.
        if (YesEvent != null) {
            Core.MusicAndSound.RunButtonFX ();
            
            YesEvent ();
            
            fixButton = false;
            
            Exit ();
        }
    }

    public void RunNo ()
    {
        if (NoEvent != null) {
            Core.MusicAndSound.RunButtonFX ();
            
            NoEvent ();
            
            fixButton = false;
            
            Exit ();
        }
    }

    public void Exit ()
    {
        if (fixButton)
            return;

        NoButtonObj.GetComponent<Button> ().interactable = false;
        YesButtonObj.GetComponent<Button> ().interactable = false;

        if (ExitEvent != null)
            ExitEvent ();

        ExitEvent = null;
        NoEvent = null;
        YesEvent = null;

        // Hides the overlay only while forceBlackClose is set, and the flag returns to true on
        // each Exit.
        if (forceBlackClose && Core.Game.black.gameObject.activeSelf) {
            Core.Game.black.gameObject.SetActive (false);
        }

        forceBlackClose = true;
        
        
        Destroy (gameObject);


    }
}
