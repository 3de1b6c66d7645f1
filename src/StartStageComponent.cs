/*
 * Shows the stage-start banner. In endless mode it shows the endless group with localized
 * challenge and endless images. Otherwise it shows the stage number as digit sprites, a localized
 * stage label and a label for the current play type. Localized sprites load from Resources under
 * the folder named by ConfigReader.GetLanguageResourceString, and each Image is resized to its
 * sprite's native size. Setting then restarts the StartStage animation; Reset hides the banner,
 * and QuickPlay also marks the PlayPanel as ready2Destroy.
 */
using UnityEngine;
using UnityEngine.UI;

public class StartStageComponent : MonoBehaviour {

    public Image num;
    public Image num2;
    public Image type;
    /// <summary>
    /// Digit sprites indexed by digit value.
    /// </summary>
    public Sprite[] allNum;
    public GameObject endless;
    public GameObject normal;
    public Animator anim;
    public Image stage;
    public Image topEndless;
    public Image lowEndless;

    public void Setting () {
        gameObject.SetActive(true);

        if (Core.Game.Mode == Core.PlayMode.ENDLESS) {
            endless.SetActive(true);
            normal.SetActive(false);
            topEndless.sprite = Resources.Load<Sprite>(Core.ConfigReader.GetLanguageResourceString() + "/challenge");
            topEndless.rectTransform.sizeDelta = new Vector2(topEndless.sprite.texture.width, topEndless.sprite.texture.height);
            lowEndless.sprite = Resources.Load<Sprite>(Core.ConfigReader.GetLanguageResourceString() + "/endless");
            lowEndless.rectTransform.sizeDelta = new Vector2(lowEndless.sprite.texture.width, lowEndless.sprite.texture.height);
        } else {
            endless.SetActive(false);
            normal.SetActive(true);

            // The part number is split into digits through its decimal string. One digit uses num
            // alone and hides num2; with two digits, num shows the ones digit and num2 the tens
            // digit, so part 12 puts 2 in num and 1 in num2.
            string xCurPart = Core.Game.CurrentPart.ToString();
            if (xCurPart.Length == 1) {
                // A single-digit part indexes allNum directly with its value.
                num.sprite = allNum[Core.Game.CurrentPart];
                num.rectTransform.sizeDelta = new Vector2(allNum[Core.Game.CurrentPart].rect.width, allNum[Core.Game.CurrentPart].rect.height);
                num2.sprite = null;
                num2.gameObject.SetActive(false);
            } else {
                int xNum0 = int.Parse(xCurPart[1].ToString());
                int xNum1 = int.Parse(xCurPart[0].ToString());
                num.sprite = allNum[xNum0];
                num.rectTransform.sizeDelta = new Vector2(allNum[xNum0].rect.width, allNum[xNum0].rect.height);
                num2.sprite = allNum[xNum1];
                num2.rectTransform.sizeDelta = new Vector2(allNum[xNum1].rect.width, allNum[xNum1].rect.height);
                num2.gameObject.SetActive(true);
            }
            stage.sprite = Resources.Load<Sprite>(Core.ConfigReader.GetLanguageResourceString() + "/stage");
            stage.rectTransform.sizeDelta = new Vector2(stage.sprite.texture.width, stage.sprite.texture.height);

            // Play types with no case here keep whatever sprite type already had.
            switch (Core.Game.GameType) {
                case Core.PlayType.CLASSIC_STAGE:
                    type.sprite = Resources.Load<Sprite>(Core.ConfigReader.GetLanguageResourceString() + "/basic_stage");
                    type.rectTransform.sizeDelta = new Vector2(type.sprite.texture.width, type.sprite.texture.height);
                    break;
                case Core.PlayType.TIME_ATTACK:
                    type.sprite = Resources.Load<Sprite>(Core.ConfigReader.GetLanguageResourceString() + "/time_attack");
                    type.rectTransform.sizeDelta = new Vector2(type.sprite.texture.width, type.sprite.texture.height);
                    break;
                case Core.PlayType.BLOCK_DESTROYER:
                    type.sprite = Resources.Load<Sprite>(Core.ConfigReader.GetLanguageResourceString() + "/destroyer");
                    type.rectTransform.sizeDelta = new Vector2(type.sprite.texture.width, type.sprite.texture.height);
                    break;
                case Core.PlayType.STAR_HIDING:
                    type.sprite = Resources.Load<Sprite>(Core.ConfigReader.GetLanguageResourceString() + "/hidden_stars");
                    type.rectTransform.sizeDelta = new Vector2(type.sprite.texture.width, type.sprite.texture.height);
                    break;
            }
        }
            
        // Restarts the StartStage state on layer 0 from time 0, so the banner replays even if it
        // was already showing.
        anim.PlayInFixedTime("StartStage", 0, 0f);
    }

    /// <summary>
    /// Unity also calls a method named Reset in the editor when the component is added or reset.
    /// </summary>
    public void Reset() {
        if (gameObject != null) {
            gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Does nothing unless the current UI is a PlayPanel; otherwise it hides the banner and sets
    /// the panel's ready2Destroy flag.
    /// </summary>
    public void QuickPlay() {
        if (!(Core.Game.curUI is PlayPanel)) {
            return;
        }

        Reset();
        ((PlayPanel)Core.Game.curUI).ready2Destroy = true;
    }
}
