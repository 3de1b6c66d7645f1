/*
 * A stage button that shows a stage's icon, number and stars and starts that stage when pressed.
 */
using UnityEngine;
using Core;
using Core.UIs;
using UnityEngine.UI;

public class StagePlayButton : BaseUI {
	private int World = 1;
	private int Part = 1;
	public Text StageName;
	public Button thisButton;
	public GameObject[] stars = new GameObject[ 3 ];
	public BaseUI panel;
	public int Setting( int world, int part ) {
		int temp = Game.GetNonEndlessStar( world, part );
		World = world;
		Part = part;
		if ( Game.GetEnableNonEndless( world, part ) ) {
			// Picks an icon by part modulo 5: part 7 gives 2, mapped to 3; part 8 gives 3, mapped
			// to 2; part 10 gives 0, mapped to 1; parts 25 and 50 use 5. Locked stages use index
			// 0.
			int t = part % 5;
			if ( t == 0 || t == 1 ) {
				if ( part == 25 || part == 50 )
					t = 5;
				else
					t = 1;
			} else if ( t == 3 )
				t = 2;
			else if ( t == 2 )
				t = 3;
			else if ( t == 4 )
				t = 4;

			thisButton.image.sprite = InGameCollection.allStageIcons[ t ];
			StageName.text = Part.ToString();
			// Turns on one star object per earned star; there are three star entries, so the count
			// must not exceed 3.
			for ( int i = 0; i < temp; i++ )
				stars[ i ].SetActive( true );
			thisButton.interactable = true;
		} else
			thisButton.image.sprite = InGameCollection.allStageIcons[ 0 ];
		return temp;
	}

	public void StartGame() {
		MusicAndSound.RunButtonFX();
		Game.Mode = PlayMode.NORMAL;
		Game.CurrentWorld = World;
		Game.CurrentPart = Part;
		// Before tutorial state 3 the game fades straight into play and WaitDestroy runs on the
		// fade; from then on the item shop opens first.
		if ( Game.getTutorState() < 3 ) {
			MusicAndSound.isMusicFadeOut = true;
			Game.black.SetFade( UI.GetUIBG( UIType.PLAY ), Game.StageBG );
			Game.black.FadeChange += WaitDestroy;
		} else {
			UI.Create( UIType.ITEM_SHOP, true );
		}
	}

	public void WaitDestroy() {
		panel.Destroy();
		Game.State = GameState.PLAY;
	}
}
