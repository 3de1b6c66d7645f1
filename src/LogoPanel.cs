/*
 * Shows the logo for three seconds, or less if any key is pressed, then starts a black fade and
 * destroys itself a second later. The state becomes MENU when it is destroyed.
 */
using UnityEngine;
using Core;
using Core.UIs;

public class LogoPanel : BaseUI {
	private float timer = 3;
	private bool isOut;

	void Update(){
		// isOut makes the fade and the delayed destroy happen only once.
		if (isOut)
			return;
		if (Input.anyKeyDown && timer > 0)
			timer = 0;
		timer -= Time.deltaTime;
		if (timer <= 0) {
			isOut = true;
			Core.Game.black.SetFade();
			GameObject.Destroy(gameObject,1);
		}
	}

    public override void InDestroy()
    {
        Game.State = GameState.MENU;
    }

}
