/*
 * Shows a score number at a world position, grows it in for 0.25 s and then floats it upward while
 * it fades, and destroys it after one more second. Setting must be called first, because it fills
 * the shadow, outline and colours that Update reads every frame. Setting multiplies localScale by
 * size and saves the result as startSize. Update shrinks the text from startSize back to unit
 * scale, then runs the fade phase on times.
 */
using UnityEngine;
using UnityEngine.UI;
using Core;
using Core.UIs;

public class InGameGainScore : BaseUI {
    private Shadow	sadow;
    private Outline outline;
    public Text text;
    private Color thisScoreColor, LastColor;
    /// <summary>
    /// times[0] counts the seconds spent in the fade phase and times[1] is its length; the object
    /// is destroyed once the first reaches the second.
    /// </summary>
    private float[] times = new float[]{ 0f , 1f };

    /// <summary>
    /// Length of the grow-in phase. Update also divides by the literal 0.25, so both must change
    /// together.
    /// </summary>
    private float waitTime = 0.25f;
    private Vector3 startSize;
    public void Awake() {
        isMain = false;
    }

    public void Setting(int SetTheme, Vector2 pos, int score, float size) {
        // The scale is multiplied rather than set, so each call to Setting compounds on the
        // current scale.
        this.transform.localScale *= size;
        this.startSize = this.transform.localScale;
        this.text.text = score.ToString();
        this.sadow = this.gameObject.GetComponent<Shadow>();
        this.outline = this.gameObject.GetComponent<Outline>();
        this.thisScoreColor = Core.Game.CurrentTheme.data.blocks[SetTheme].ScoreColor;
        this.text.color = this.thisScoreColor;
        this.LastColor = new Color(this.thisScoreColor.r, this.thisScoreColor.g, this.thisScoreColor.b, 0);
        // The viewport point is 0..1 across the screen. Using it for both anchors pins the text to
        // that screen fraction whatever the canvas size.
        Vector2 viewportPoint = Camera.main.WorldToViewportPoint(pos);
        RectTransform rect = base.GetComponent<RectTransform>();
        rect.anchorMin = viewportPoint;
        rect.anchorMax = viewportPoint;
    }
    private void Update() {
        this.waitTime -= Time.deltaTime;
        if (this.waitTime > 0) {
            // waitTime / 0.25 falls from 1 to 0, so the scale moves from startSize down to one; at
            // 0.125 s left it is halfway.
            this.transform.localScale = Vector3.Lerp(Vector3.one, this.startSize, this.waitTime / 0.25f);
            return;
        } else if (this.waitTime != 0) {
            this.waitTime = 0;
            this.transform.localScale = Vector3.one;
        }
        this.times[0] += Time.deltaTime;
        var pos = transform.position;
        pos.y += Time.deltaTime * 1;
        transform.position = pos;

        // The text holds its colour for the first quarter, then fades out over the rest, e.g. at
        // 0.5 s v is 1/3 and at the end 1; Lerp clamps negative v to the start colour.
        float v = (this.times[0] / this.times[1] - 0.25f) / 0.75f;
        // The shadow and outline fade from black to transparent on the same curve as the text.
        Color preColor = Color.Lerp(Color.black, Color.clear, v);
        this.text.color = Color.Lerp(thisScoreColor, LastColor, v);
        this.sadow.effectColor = preColor;
        this.outline.effectColor = preColor;
        if (this.times[0] >= this.times[1]) {
            Destroy(this.gameObject);
        }
    }
}
