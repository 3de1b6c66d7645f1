using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One row of the choice panel: a title, a cost and an icon. Pressing it raises AddButtonEvent.
/// </summary>
public class ChoiceButton : Core.UIs.BaseUI {
    public delegate void AddEvent ();

    public Image ButtonImage;
    public Sprite[] ButtonStyles;
    public Text TopicText;
    public Text CostText;
    public Image IconImage;
    public Sprite[] Icons;

    public event AddEvent AddButtonEvent;

    void Awake ()
    {
        isMain = false;
    }

    /// <summary>
    /// type picks the button style and cImage the icon. costType 2 shows cost as a gem price;
    /// otherwise cost is shown as written.
    /// </summary>
    public void Setting (int type, string text, int costType, string cost, int cImage)
    {
        ButtonImage.sprite = ButtonStyles [type];
        TopicText.text = Core.Game.font.ConvertImageFont (text);
        CostText.text = Core.Game.font.ConvertImageFont (costType == 2 ? "/gem" + cost : cost);
        IconImage.sprite = Icons [cImage];
    }

    public void RunButton ()
    {
        if (AddButtonEvent != null) {
            Core.MusicAndSound.RunButtonFX ();

            AddButtonEvent ();
        }
    }
}
