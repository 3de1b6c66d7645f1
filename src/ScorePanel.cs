/*
 * Shows the running score: Awake subscribes SetScore to Game.ChangeScore and InDestroy
 * unsubscribes, formatting with thousands separators.
 */
using UnityEngine;
using Core.UIs;
using Core;
using UnityEngine.UI;

public class ScorePanel : BaseUI {

    public Text scoreText;

	// Use this for initialization
	void Awake () {
        isMain = false;
        Game.ChangeScore += SetScore;
        scoreText.text = "0";
	}

    public void SetScore()
    {
        scoreText.text = Game.Score.GetValue().ToString("n0");
    }

    #region Fun
    public override void InDestroy() {
        Game.ChangeScore -= SetScore;
    }
    #endregion
}
