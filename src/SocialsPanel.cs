/*
 * A modal panel that opens the leaderboard for the current world or the achievements list. It
 * replaces any open option panel, shows the black overlay, dims its background after 0.1 s and
 * hides the overlay again when destroyed.
 */
using UnityEngine;
using System.Collections;
using Core;
using Core.UIs;
using Pritaza;
using UnityEngine.UI;

public class SocialsPanel : BaseUI {
	public Image BGImage;
	
	void Awake() {
		isMain = false;
		if ( Game.curOptionUI != null )
			Game.curOptionUI.Destroy();
		Game.curOptionUI = this;
		BGImage.gameObject.SetActive( true );
		StartCoroutine( WaitFrame() );
		Game.black.gameObject.SetActive( true );
	}

	IEnumerator WaitFrame() {
		yield return new WaitForSeconds( 0.1f );
		BGImage.color = half;
	}

	private static Color half = new Color( 0.0f, 0.0f, 0.0f, 0.5f );

	public void RunRank() {
		// Leaderboards are indexed from zero by world, so world 1 uses entry 0.
		var leaderboardId = GameSocialController.AllLeaderboard[ Game.CurrentWorld - 1 ];
		Debug.Log( leaderboardId );
		GameSocial.ShowLeaderBoard( leaderboardId );

		TrackerController.SendEvent( "ranking", "rank" + Game.CurrentWorld, string.Empty, 0 );
	}

	public void RunArch() {
		GameSocial.ShowAchievements();
	}

	public override void Close() {
		Destroy();
	}

	public override void InDestroy() {
		Game.black.gameObject.SetActive( false );
	}
}
