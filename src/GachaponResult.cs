/*
 * Shows a newly gained character behind a white cover that fades out over three unscaled seconds,
 * so the fade runs even when timeScale is zero. Until the fade ends, the cover blocks input and
 * Close is ignored. Setting places the character under CharLocate at twice size relative to MainUI
 * and plays its "lucky" animation. It then fills the message with the character's name in the
 * selected language.
 */
using UnityEngine;
using UnityEngine.UI;

public class GachaponResult : Core.UIs.BaseUI {
    static Color clear = new Color (1, 1, 1, 0);

    public Image front;

    public GameObject canvas;

    float curTime = 3;
    float maxTime = 3;

    bool canExit = false;

    public Text GainText;
    public Text OkText;

    public Transform CharLocate;

    void Awake ()
    {
        Core.Game.GachaUI = this;
    }

    void Update ()
    {
        if (canExit)
            return;

        curTime -= Time.unscaledDeltaTime;

        // At 1.5 seconds in, the cover is half transparent.
        front.color = Color.Lerp (clear, Color.white, curTime / maxTime);

        if (curTime <= 0) {
            canExit = true;
            front.raycastTarget = false;
        }

    }

    public void Setting (Core.CharData charX)
    {
        
        GameObject charObject = Instantiate (charX.prefabs);
        charObject.transform.SetParent (CharLocate);
        PlayerObjects obj = charObject.GetComponent <PlayerObjects> ();

        Vector3 newScale = charObject.transform.localScale;
        newScale.x = 2f / Core.InGameCollection.MainUI.transform.localScale.x;
        newScale.y = 2f / Core.InGameCollection.MainUI.transform.localScale.y;
        charObject.transform.localScale = newScale;

        charObject.transform.localPosition = Vector3.zero;
        obj.SetSortLayer ("SplashLayer", 13000);
        // While the dark overlay shows, the cover, the character and the canvas all move to layer
        // 14 together.
        if (Core.Game.black.gameObject.activeSelf) {
            front.gameObject.layer = 14;
            obj.SetCameraLayer (14);
            canvas.layer = 14;
        }
        
        charObject.GetComponent <Animator> ().Play ("lucky");
        
        front.transform.localPosition = Vector3.zero;
        
        string charName = Core.ConfigReader.GetCharConfig (charX.id, new string[]{Core.ConfigReader.GetLanguageSelect.ToString ()}) [0];
        
        GainText.text = string.Format (Core.ConfigReader.GetLanguageConfig (46) [0], charName);
        
        canvas.transform.localPosition = Vector3.zero;

    }

    public override void Close ()
    {
        if (canExit)
            Destroy ();
    }
}
