/*
 * Builds, runs and tears down one level at a time, all through static state. CreateAllStage seeds
 * three random generators from one seed, picks the play type and difficulty ranges, and sets up
 * the enumerator that yields block-id patterns. StartGame resets counters, loads the first batch
 * and rows, and spawns the player. Each UpdateGame call adds rows as the player descends past the
 * deepest row reached, and tracks falls off the sides. Death opens a choice panel whose revive or
 * timeout handlers end in Revive, a result screen, the shop or a restart, and ClearStage destroys
 * every object the stage made.
 */
using System;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using Core;
using Core.UIs;
using Core.Items;
using UnityEngine;
using UnityEngine.UI;
using CoreTools;
using Blocks.Obstruct;
using Blocks.Player;
using Pritaza;
namespace Core.UserData{
	/// <summary>
	/// Every member is static, so only one stage's state exists at a time, and UpdateGame does
	/// nothing until StartGame has set isStartGame and a player exists.
	/// </summary>
	public class Stage{
		/// <summary>
		/// UpdateGame reads the player's position from here and returns early while this or its obj
		/// is null; Wait4Shop and the fall-out path destroy obj and set this back to null.
		/// </summary>
		public static Player PlayerBlocks = null;
		/// <summary>
		/// Keyed by block id; when addLine meets an id already present, it moves the existing block
		/// to the new cell instead of creating another.
		/// </summary>
		public static Dictionary<int,Obstruct> ObstructBlocks = new Dictionary<int,Obstruct>();
		public static Dictionary<int,Outsiders.Outsider> OutsiderX = new Dictionary<int,Outsiders.Outsider> ();
		/// <summary>
		/// Holds the edge collider that is the floor; addLine moves it down by the number of rows
		/// it adds.
		/// </summary>
		private static GameObject Ground;
		/// <summary>
		/// Marker for the last reached depth, created in StartGame only when that depth exists and
		/// differs from the best one.
		/// </summary>
		private static GameObject LastObj;
		private static GameObject BestObj;


		/// <summary>
		/// Seeds all three generators, so the same seed reproduces the same layout, special blocks,
		/// outsiders and star columns.
		/// </summary>
		private static int mStartSeed = 0;
		/// <summary>
		/// Stage width in cells; it sets the coordinate conversion, the floor length and how many
		/// ids make up one row of mData.
		/// </summary>
		public static int mSize = 0;
		/// <summary>
		/// Decides which scoring routine ClearStage applies.
		/// </summary>
		private static bool mCanEnd = false;
		/// <summary>
		/// Queue of block ids in row-major order, mSize ids per row, consumed from the front by
		/// addLine and refilled at the back by LoadNewData.
		/// </summary>
		private static List<int> mData = new List<int> ();
		private static List<GameObject> StageTheme = new List<GameObject> ();

		/*目前下方的行數*/
		private static int lowestHigh = 0;

		/*目前已載入到的行數*/
		private static int curLoadLv = 0;
		/// <summary>
		/// Offset added to each batch's ids so they never collide with earlier ones; e.g. a batch
		/// with ids 0..9 loaded at offset 40 becomes 40..49 and this becomes 50.
		/// </summary>
		private static int nextBlockID = 0;
		/// <summary>
		/// Counts successful LoadNewData calls; StartGame resets it to zero.
		/// </summary>
		private static int curTwentyDeep = 0;
		/// <summary>
		/// Row at which the next outside object appears; its first value is drawn in [0,8) because
		/// Random.Next excludes its upper bound.
		/// </summary>
		private static EV_int startOutsider = new EV_int();
		/// <summary>
		/// Three separate generators with the same seed keep the draws for special blocks,
		/// outsiders and star columns from shifting each other's sequences.
		/// </summary>
		private static System.Random InternalRandom, ExternalRandom, StarRandom;
		/// <summary>
		/// Gap range in rows between special blocks of different kinds; minSame/maxSame give the
		/// range when the same kind repeats. The upper bounds are exclusive in Random.Next.
		/// </summary>
		private static EV_int minDif = new EV_int ();
		private static EV_int maxDif = new EV_int ();
		private static EV_int minSame = new EV_int ();
		private static EV_int maxSame = new EV_int ();
		/// <summary>
		/// The first star block on world 1 part 1 during the intro tutorial; UpdateGame moves the
		/// tutorial hand onto it.
		/// </summary>
		public static Obstruct tutorBlock = null;

		/// <summary>
		/// Maps a block id to the special kind chosen for it in LoadNewData; addLine picks the
		/// obstruction subclass from this value.
		/// </summary>
		private static Dictionary<int,int> TypeInBlock = new Dictionary<int,int> ();
		private static bool allReadyLoad = false;
		public static int windStack = 0;
		/// <summary>
		/// Depth at which the gap ranges were last tightened in addLine.
		/// </summary>
		private static EV_int curUseDecreaseDeep = new EV_int();
		public static List<int> gatherHigh = new List<int>();

		public static int lastOutsiderType = -1;
		/// <summary>
		/// Enumerator from StageGenerator; each MoveNext in LoadNewData yields an int[][] pattern
		/// batch, and false means no more batches.
		/// </summary>
		private static IEnumerator g;
		private static IInternalObstacleGenerator[] internalObs;
		private static IExternalObstacleGenerator[] externalObs;

		/// <summary>
		/// Deepest row the player has reached, the base for how far ahead addLine loads.
		/// </summary>
		public static int CurrentPhysicLine{
			get{ return lowestHigh; }
		}

		/// <summary>
		/// Order matters here: the score is applied before isDie is reset and before objects are
		/// destroyed. The difficulty values go to zero, so SetObstablePattern must run again before
		/// any further loading.
		/// </summary>
		public static void ClearStage(bool updateScore){
			/*玩家抵達距離*/
			LockCamera.ToReset ();

			/*部分難度數值*/
			minDif.SetValue(0);
			maxDif.SetValue(0);
			minSame.SetValue(0);
			maxSame.SetValue(0);

			/*計算總分*/
			if (mCanEnd) {
				Game.ApplyNonEndlessScore (updateScore);
			} else {
				if (updateScore)
					Game.ApplyEndlessScore ();
			}
			/*更新數值*/
			Game.isDie = false;

			/*障礙物*/
			foreach (Obstruct b in ObstructBlocks.Values) {
				// Each block's GameObject is destroyed inside the loop, and the dictionary is
				// cleared only after it, so it isn't changed while being enumerated.
				UnityEngine.Object.Destroy (b.obj);
			}
			ObstructBlocks.Clear ();
			foreach (KeyValuePair<int,Outsiders.Outsider> pair in OutsiderX) {
				pair.Value.Remove ();
			}
			OutsiderX.Clear ();
			//停止一切事件
			Game.ResetStageEvent();
			UnityEngine.Object.Destroy (Ground);
			UnityEngine.Object.Destroy (LastObj);
			UnityEngine.Object.Destroy (BestObj);
			// Ids restart at zero in StartGame, so entries left here would wrongly mark the new
			// stage's blocks as special.
			TypeInBlock.Clear ();

			foreach (GameObject obj in StageTheme) {
				UnityEngine.Object.Destroy (obj);
			}
			StageTheme.Clear ();
		}

		/// <summary>
		/// The flag keeps these Dictionary.Add calls from running twice, since Add throws on a
		/// duplicate key. The keys are the material indices used elsewhere, e.g. 9/10 and 11/12
		/// passed to CreateLineCheck in StartGame.
		/// </summary>
		private static void OneTimeLoad(){
			if (!allReadyLoad) {
				allReadyLoad = true;
				InGameCollection.allMaterials.Add(1,Resources.Load("Materials/bgMat") as Material);//背景
				InGameCollection.allMaterials.Add(2,Resources.Load("Materials/fadeMat") as Material);//對話泡泡
				InGameCollection.allMaterials.Add(3,Resources.Load("Materials/selectMat") as Material);//可以選擇分頁的標示物(世界按鈕、難度按鈕等)
				InGameCollection.allMaterials.Add(9,Resources.Load("Materials/BestLineMat") as Material);
				InGameCollection.allMaterials.Add(10,Resources.Load("Materials/BestTestMat") as Material);
				InGameCollection.allMaterials.Add(11,Resources.Load("Materials/LastLineMat") as Material);
				InGameCollection.allMaterials.Add(12,Resources.Load("Materials/LastTextMat") as Material);
				InGameCollection.allMaterials.Add(13,Resources.Load("Materials/StarSignMat") as Material);
				InGameCollection.allMaterials.Add(16,Resources.Load("Materials/BombSignMat") as Material);
				InGameCollection.allMaterials.Add(17,Resources.Load("Materials/PushSignMat") as Material);
				InGameCollection.allMaterials.Add(18,Resources.Load("Materials/TrialMat") as Material);
				InGameCollection.allMaterials.Add(19,Resources.Load("Materials/FrontFXMaterial") as Material);
				InGameCollection.allMaterials.Add(20,Resources.Load("Materials/IceWallMat") as Material);
				InGameCollection.allMaterials.Add(22,Resources.Load("Materials/FreezeSignMat") as Material);

				//2D物理材質
				InGameCollection.allMaterials2D.Add(0,Resources.Load("SurfaceMaterials/BlockMat") as PhysicsMaterial2D);//固體與玩家
				InGameCollection.allMaterials2D.Add(1,Resources.Load("SurfaceMaterials/FreezeMat") as PhysicsMaterial2D);//碰撞時在中心點施力


				InGameCollection.touchParticle = Resources.Load("Prefabs/FXs/touchPar") as GameObject;//玩家觸碰時特效
				InGameCollection.BoxParticle = Resources.Load("Prefabs/FXs/NormalBlockActivate") as GameObject;//一般方塊碰撞時爆炸特效
				InGameCollection.BombParticle = Resources.Load("Prefabs/FXs/BombActivate") as GameObject;//炸彈方塊碰撞時特效
				InGameCollection.StarParticle = Resources.Load("Prefabs/FXs/GetStarBlock") as GameObject;//集星方塊碰撞時特效
				InGameCollection.GetStarParticle = Resources.Load("Prefabs/FXs/GetStar") as GameObject;//集星方塊碰撞時特效
				InGameCollection.TrailFX = Resources.Load("Images/InPlay/CandyTheme/TrailFX") as Texture2D;//玩家碎片貼圖
				InGameCollection.CharWin = Resources.Load("Animation/Chars_win/Char win") as GameObject;//勝利人物

				InGameCollection.IceWall = Resources.Load("Prefabs/FXs/star_wall") as GameObject;
				InGameCollection.Protection = Resources.Load("Prefabs/FXs/star_protect") as GameObject;
				InGameCollection.PowerDown = Resources.Load("Prefabs/FXs/star_dust") as GameObject;
				InGameCollection.LastDeep = Resources.Load("Prefabs/FrontDetails/LastDeep") as GameObject;
				InGameCollection.BestDeep = Resources.Load("Prefabs/FrontDetails/BestDeep") as GameObject;
				InGameCollection.StarScoreAnimCtrl = Resources.Load("Animation/Star/Star") as RuntimeAnimatorController;
				InGameCollection.StarResultAnimCtrl = Resources.Load("Animation/Result/Star") as RuntimeAnimatorController;
				InGameCollection.GradResultAnimCtrl = Resources.Load("Animation/Result/Grader") as RuntimeAnimatorController;
			}
		}

		/// <summary>
		/// OneTimeLoad must come first because later stage code reads its materials; the generators
		/// are rebuilt here so every stage with the same seed repeats its draws from the start.
		/// </summary>
		public static void CreateAllStage(int StartSeed, int size, bool canEnd){
			OneTimeLoad ();
			isStartGame = false;
			mStartSeed = StartSeed;
			mSize = size;
			curUseDecreaseDeep = new EV_int();
			mCanEnd = canEnd;
			mData.Clear ();
			windStack = 0;
			Game.ResetPhysicEvent ();

			//建立2D地板
			Ground = new GameObject ("Ground");
			Ground.transform.position = Vector3.zero;
			Ground.layer = 11;//IngameFront
			EdgeCollider2D floorCollider = Ground.AddComponent<EdgeCollider2D> ();
			Ground.AddComponent<GroundComponent> ();
			// The floor runs one cell past each side of the grid, e.g. mSize 8 gives end points at
			// x = +5 and x = -5.
			Vector2[] points = { Vector2.right * (1+mSize/2f), Vector2.left * (1+mSize/2f) };
			floorCollider.points = points;
			InternalRandom = new System.Random (mStartSeed); 
			ExternalRandom = new System.Random (mStartSeed); 
			lastOutsiderType = -1;
			StarRandom = new System.Random (mStartSeed);

			//設定冒險遊戲類型 與獎星項目
			SetPlayType ();
			//設定第一次的資料
			g = StageGenerator.CreateStage (canEnd, mStartSeed, GenerateBlockType (), 8);
			// This is ExternalRandom's first draw, so outsider placement depends on it coming
			// before any draw in addLine.
			startOutsider.SetValue(ExternalRandom.Next (0, 8));


			//設定不能連結星星障礙的同時操作方式
			SetObstablePattern ();
			// Each tutorial opening shows only when its tutorial step matches and tutorState is
			// still 0, i.e. that tutorial has not begun.
			if (Game.CurrentWorld == 1 && Game.CurrentPart == 1) {
				//第一個關卡第一次遊戲教學
				if( Game.getTutorState() == TutorState.INTRO && Game.tutorState == 0){
					InGameCollection.Startup.tutor.Turn (true);
					InGameCollection.Startup.tutor.BlankBlack ();
					InGameCollection.Startup.tutor.TurnGodHand (false);
				}
			}else if(Game.CurrentWorld == 1 && Game.CurrentPart == 2){
				//第一個關卡死囚遊戲教學
				if( Game.getTutorState() == TutorState.GO_AFTER_CHOOSE && Game.tutorState == 0){
					InGameCollection.Startup.tutor.Turn (true);
					InGameCollection.Startup.tutor.BlankBlack ();
					InGameCollection.Startup.tutor.TurnGodHand (false);
				}
			}else if(Game.CurrentWorld == 1 && Game.CurrentPart == 4){
				//第一個關卡星方塊遊戲教學
				if( Game.getTutorState() == TutorState.GO_AFTER_FREE_ITEM && Game.tutorState == 0){
					InGameCollection.Startup.tutor.Turn (true);
					InGameCollection.Startup.tutor.BlankBlack ();
					InGameCollection.Startup.tutor.TurnGodHand (false);
				}
			}
		}

		/*設定部分遊戲模式與目標*/
		public static void SetPlayType(){
			// Endless mode sets all three star lines to -1, so GenStarRef finds no active line and
			// no star blocks appear. Otherwise part mod 5 picks the type: 0, 1 or 3 give the
			// classic stage (star hiding on parts 25 and 50), 2 gives time attack, 4 gives block
			// destroyer. For example, part 7 gives 2.
			if (Game.Mode == PlayMode.ENDLESS) {
				for (int i = 0; i < 3; i++)
					Game.starLine [i] = -1;
				Game.GameType = PlayType.CLASSIC_STAGE;
				Game.star.SetValue (0);
				return;
			}

			int nonEndlessPart = Game.CurrentPart % 5;
			Game.star.SetValue (0);
			if (Game.Mode == PlayMode.ENDLESS)
				return;
			if (nonEndlessPart == 0 || nonEndlessPart == 1 || nonEndlessPart == 3) {
				Game.startStar = Game.GetNonEndlessStar (Game.CurrentWorld, Game.CurrentPart);
				Game.starText = Game.GetNonEndlessStarCode ();
				if (Game.CurrentPart == 25 || Game.CurrentPart == 50) {
					Game.GameType = PlayType.STAR_HIDING;
				} else {
					Game.GameType = PlayType.CLASSIC_STAGE;
				}
			} else if (nonEndlessPart == 2) {
				Game.startStar = 3;
				Game.ChangeStarText (0,"1");
				Game.ChangeStarText (1,"1");
				Game.ChangeStarText (2,"1");
				Game.GameType = PlayType.TIME_ATTACK;
			} else if (nonEndlessPart == 4) {
				Game.startStar = 0;
				Game.ChangeStarText (0,"0");
				Game.ChangeStarText (1,"0");
				Game.ChangeStarText (2,"0");
				Game.GameType = PlayType.BLOCK_DESTROYER;
			}
			Game.SetNonEndlessStar ();
		}

		/// <summary>
		/// In non-endless mode each depth step gets floor(world-1 + (part-1)/span + i/span) with
		/// span = world+8; e.g. world 1, part 5: span 9, base 4/9, so i = 0..4 give 0 and i = 6
		/// gives 1. Endless mode returns each type once, 0..AllType-1.
		/// </summary>
		private static int[] GenerateBlockType(){
			List<int> setups = new List<int> ();
			int AllType = StageGenerator.GetAllBlockType();
			if ( Game.Mode == PlayMode.NON_ENDLESS ){
				//故事模式分配
				int deep = Game.GetDeep();
				int SpanOfOnePart = Game.CurrentWorld + 8;
				float maxValue = Game.CurrentWorld - 1 + (float)(Game.CurrentPart - 1) / (float)SpanOfOnePart;
				for (int i = 0;i < deep; i++){
					setups.Add((int)(maxValue + (float)i/(float)SpanOfOnePart));
				}
				//進行編號標示
				return setups.ToArray ();
			}
			/*無限模式分配*/
			int DivideValue = 1;

			int[] result = new int[AllType * DivideValue];
			for (int i = 0; i < AllType; i++) {
				for (int j = 0;j < DivideValue; j++)
					result[i * DivideValue + j] = i;
			}
			return result;
		}

		//設定障礙物型態
		private static void SetObstablePattern(){
			int length = InGameCollection.AllInternalType [Game.CurrentWorld-1].Length;
			if ( Game.Mode == PlayMode.NON_ENDLESS ){
				// Ranges shrink linearly with part number; part 25 (rate 0.5) gives 6/12 and
				// 18/24, part 50 gives 4/8 and 12/16. Mathf.Lerp clamps the rate, so later parts
				// keep part 50's values.
				float rate = Game.CurrentPart / 50f;
				int min = (int)Mathf.Lerp (8f, 4f, rate);
				int max = (int)Mathf.Lerp (16f, 8f, rate);
				int ssMin = (int)Mathf.Lerp (24f, 12f, rate);
				int ssMax = (int)Mathf.Lerp (32f, 16f, rate);
				minDif.SetValue (min);
				maxDif.SetValue (max);
				minSame.SetValue (ssMin);
				maxSame.SetValue (ssMax);
			} else {
				int min = 8;
				int max = 16;
				int ssMin = 24;
				int ssMax = 32;
				minDif.SetValue (min);
				maxDif.SetValue (max);
				minSame.SetValue (ssMin);
				maxSame.SetValue (ssMax);
			}

		}

		/// <summary>
		/// Columns are centered on x = 0 and rows go downward from y = 0 to cell centers; e.g.
		/// mSize 8, cell (0,2) maps to (-3.5,-2.5).
		/// </summary>
		public static Vector2 getPosOfBlock(int locateX, int locateY){
			float posX = locateX - (float)mSize/2f + 0.5f;
			float posY = -(0.5f + locateY);//由於摳自上方100，要顛倒
			return new Vector2 (posX, posY);
		}
		/// <summary>
		/// The inverse of getPosOfBlock by truncation: (-3.5,-2.5) gives ix 0.5 and iy 2.5, so cell
		/// (0,2). Returns null left or right of the grid or above y = 0.
		/// </summary>
		public static int[] getBlockByPos(Vector2 pos){
			float ix = pos.x + (float)mSize/2f;
			float iy = -pos.y;
			if (ix < 0 || ix >= mSize || iy < 0)
				return null;
			return new int[2] { (int)ix, (int)iy };
		}

		/// <summary>
		/// Returns false once the generator is exhausted. Otherwise the batch's ids (0..max) get
		/// special kinds at random gaps and are shifted by nextBlockID. Then they are appended to
		/// mData.
		/// </summary>
		private static bool  LoadNewData(){
			bool result = g.MoveNext ();
			if (!result)
				return false;
			int[][] pm = g.Current as int[][];
			List<int> allPattern = CoreTools.Converter.GetPattern (pm);

			//記錄總行數
			int allLength = allPattern.Max () + 1;

			//即將新添加的方塊
			int[] addPattern = new int[allLength];

			//置入固定方塊
			int index = 0;
			//在可用的內部雜塊方式中挑選一種
			int[] internalHas = InGameCollection.AllInternalType [Game.CurrentWorld - 1];
			// A gap is drawn from the "different" range when the kind changes and from the "same"
			// range when it repeats; e.g. a first gap of 11 marks id nextBlockID+11. The key uses
			// nextBlockID before it is advanced, so it matches the shifted id. addLine keeps
			// minDif at 1 or more, so every gap moves forward.
			if (internalHas.Length > 0) {
				int lastSelect = -1;
				int selected = internalHas [InternalRandom.Next (0, internalHas.Length)];
				while (index < allLength) {
					if (lastSelect != selected) {
						int gap = InternalRandom.Next (minDif.GetValue (), maxDif.GetValue ());
						index += gap;
						if (index < allLength)
							TypeInBlock.Add (index + nextBlockID, selected);
					} else {
						int gap = InternalRandom.Next (minSame.GetValue (), maxSame.GetValue ());
						index += gap;
						if (index < allLength)
							TypeInBlock.Add (index + nextBlockID, selected);
					}
					lastSelect = selected;
					selected = internalHas [InternalRandom.Next (0, internalHas.Length)];
				}
			}

			//將資訊共享
			allPattern = allPattern.ConvertAll <int>(delegate(int nl) {
				return nl = nl + nextBlockID;
			});
			// The next batch starts right after this batch's highest shifted id.
			nextBlockID = allPattern.Max ()+1 ;


			mData.AddRange (allPattern);//暫存資訊

			curTwentyDeep++;
			return true;
		}

		//將新數據參加到Dictionary內部
		private static void addLine(){
			// The gap ranges tighten by one step each time depth exceeds the last tightening depth
			// by more than 16 rows (8 in non-endless), down to floors of 1, 3, 3 and 6; e.g.
			// non-endless with a last depth of 0 tightens at depth 9, then after depth 17.
			int deep = Game.Deep.GetValue ();
			int dec = curUseDecreaseDeep.GetValue ();
			int decValue = 16;
			if ( Game.Mode == PlayMode.NON_ENDLESS )
				decValue = 8;

			if (deep - dec > decValue) {
				curUseDecreaseDeep.SetValue( deep );
				if (minDif.GetValue () > 1)
					minDif.SetValue (minDif.GetValue () - 1);
				if (maxDif.GetValue () > 3)
					maxDif.SetValue (maxDif.GetValue () - 1);
				if (minSame.GetValue () > 3)
					minSame.SetValue (minSame.GetValue () - 1);
				if (maxSame.GetValue () > 6)
					maxSame.SetValue (maxSame.GetValue () - 1);
			}
			gatherHigh.Clear ();
			// Rows needed so that loaded rows reach lowestHigh + LoadFromCurrent; e.g. lowestHigh
			// 3, LoadFromCurrent 10 and curLoadLv 12 give 1 row, which is mSize ids.
			int addLength = lowestHigh + InGameCollection.LoadFromCurrent - curLoadLv;
			int value = addLength * mSize;
			List<int> slice;

			// When the queue can't strictly cover the request, one batch is loaded; if the
			// generator has ended, whatever remains is taken and addLength shrinks to the whole
			// rows it holds.
			if (value >= mData.Count) {
				//方塊數量不足
				if (!LoadNewData ()) {
					slice = mData.GetRange (0, mData.Count);
					addLength = mData.Count / mSize;
					mData.Clear ();
				} else {
					slice = mData.GetRange (0, value);
					mData.RemoveRange (0, value);
				}
			} else {
				slice = mData.GetRange (0, value);
				mData.RemoveRange (0, value);
			}
			// The floor moves down by the rows added, so it stays under the loaded area.
			Vector3 pos = Ground.transform.position;
			pos.y -= addLength;
			Ground.transform.position = pos;
			int curPos = -1;
			int starSelect = -1;
			int starLine = -1;
			List<int> denotMenu = new List<int> ();
			List<int> starMenu = new List<int> ();
			if (Game.Mode == PlayMode.NON_ENDLESS) {
				if (Game.GameType == PlayType.CLASSIC_STAGE ||
					Game.GameType == PlayType.STAR_HIDING) {
					if (slice.Count () > 5) {
						for (int i = 0; i < slice.Count (); i++) {
							if (i / 5 == Game.starLine [0] - 1) {
								starMenu.Add (slice [i]);
							}
							if (i / 5 == Game.starLine [0]) {
								denotMenu.Add (slice [i]);
							}
						}
					} else {
						denotMenu = slice.ToList<int> ();
					}
				}
			}

			// Rows are indexed from curLoadLv; the slice index subtracts it because the slice
			// starts at the first new row.
			for (int i = curLoadLv; i < curLoadLv+ addLength; i++) {
				for (int j = 0; j < mSize; j++) {
					int index = (i-curLoadLv) * mSize + j;
					int type = slice [index];
					// An id seen before is the same block, so it is moved rather than recreated; a
					// bomber also rebuilds its bomber line.
					if (ObstructBlocks.ContainsKey (type)) {
						//取回為原物並移動到最新位置
						Obstruct block = ObstructBlocks [type];	
						block.UpdateBlock (new Vector2 (j, i));



						//若為炸彈方塊話建立摺線
						if (block is Bomber) {
							((Bomber)block).createBomber ();
						}
						// If a star is still pending when this row's last cell is an existing
						// block, the active star line is pushed down one row.
						if (j == mSize-1 && i == starLine) {
							if(curPos != -1 && starSelect != -1) {
								curPos = -1;
								Game.starLine [starSelect]++;
							}
						}
					} else {
						//若有障礙物屬性表示且該表示不存在於遊戲物件中
						bool isStarBlock = false;
						// A plain cell becomes the star when it lies on the star row and its
						// column is at or past the drawn column curPos. After placing the star,
						// curPos resets to -1, so the next plain cell draws again.
						if (!TypeInBlock.ContainsKey (type)) {
							if (curPos == -1) {
								curPos = GenStarRef (i, ref starSelect, ref starLine);
							}
							if (curPos != -1 && i== starLine && starSelect != -1) {
								if (curPos == j) {
									isStarBlock = true;
								} else {
									if (curPos < j) {
										isStarBlock = true; 
									}
								}
							}

							if (!isStarBlock) {
								new Obstruct (type, new Vector2 (j, i), ObstructAddOn.NONE);
							} else {
								StarCertify star = new StarCertify (type, new Vector2 (j, i), ObstructAddOn.NONE);
								star.createStarSign (starSelect);
								if (Game.CurrentWorld == 1 && Game.CurrentPart == 1 && starSelect == 0 
									&& Game.getTutorState () == TutorState.INTRO && Game.tutorState == 0)
									tutorBlock = star;
								curPos = -1;
							}
						} else {
							// Values 1 and 2 give an obstruction bomber and pusher, 3 and 4 their
							// trap forms, 6 an obstruction freezer and 5 a trap freezer; any other
							// value creates nothing for the cell.
							switch (TypeInBlock [type]) {
							case 1:
								Bomber newBomber = new Bomber (type, new Vector2 (j, i), ObstructAddOn.OBSTRUCTION);
								newBomber.createBomber ();
								break;
							case 2:
								Pusher newPusher = new Pusher (type, new Vector2 (j, i), ObstructAddOn.OBSTRUCTION);
								newPusher.createPushSign ();
								break;
							case 3:
								Bomber newTrapBomber = new Bomber (type, new Vector2 (j, i), ObstructAddOn.TRAP);
								newTrapBomber.createBomber ();
								break;
							case 4:
								Pusher newTrapPusher = new Pusher (type, new Vector2 (j, i), ObstructAddOn.TRAP);
								newTrapPusher.createPushSign ();
								break;
							case 6:
								Freezer newFreezer = new Freezer (type, new Vector2 (j, i), ObstructAddOn.OBSTRUCTION);
								newFreezer.createFreezeSign ();
								break;
							case 5:
								Freezer newTrapFreezer = new Freezer (type, new Vector2 (j, i), ObstructAddOn.TRAP);
								newTrapFreezer.createFreezeSign ();
								break;
							}
						}
					}
				}

				//外環物件出沒
				int[] WorldsType = InGameCollection.AllExternalType[Game.CurrentWorld-1];
				// Once the loop reaches the stored row, a side and a kind are drawn; only
				// WIND_OF_FAN creates an object. The next row is i plus a gap from the "different"
				// range, e.g. i 5 with a draw of 9 gives 14, always later since minDif is at least
				// 1.
				if (WorldsType.Length > 0){
					int begNum = startOutsider.GetValue () ;//下個物件出現的列
					if (i == begNum) {
						//判定要左方或右方出來
						SIDE side = (SIDE)ExternalRandom.Next(0, 2);
						//判定要什麼物件出來
						int[] enableTypes =  InGameCollection.AllExternalType[Game.CurrentWorld-1];
						int type = enableTypes[ExternalRandom.Next (0, enableTypes.Length)];

						//建立物件
						ExternalType eType = (ExternalType)type;
						switch (eType) {
						case ExternalType.WIND_OF_FAN:
							new Outsiders.Fan (i, side);
							break;
						}


						//碰撞列管理
						if( lastOutsiderType == type ){
							startOutsider.SetValue( i + ExternalRandom.Next (minDif.GetValue(), maxDif.GetValue())  );
						}else{
							startOutsider.SetValue( i + ExternalRandom.Next (minDif.GetValue(), maxDif.GetValue())  );
						}
					}
				}
			}
			Game.RunPhysicEvent ();
			// Advanced only after the loop, because the loop bounds and slice indexing use the old
			// value.
			curLoadLv += addLength;
		}

		private static int GenStarRef(int curLine, ref int select, ref int line){
			select = -1;
			for (int i = 0; i < 3; i++) {
				if (Game.starLine [i] != -1) {
					select = i;
					line = Game.starLine [i];
					if (curLine > line) {
						Game.starLine [i] = curLine;
						line = curLine;
					}
					break;
				}
			}
			return StarRandom.Next () % 5;
		}

		/// <summary>
		/// Waits while the game is paused, then resets score, depth, revive count and moving stars
		/// before building the stage.
		/// </summary>
		public static IEnumerator StartGame(){
			while (Time.timeScale == 0) {
				yield return new WaitForEndOfFrame ();
			}
			Game.isTutorState = false;
			Game.Score.SetValue(0);
			Game.Deep.SetValue(0);
			int last = -1;
			int best = -1;
			ReviveCounter.SetValue (0);
			Game.tutorState = 0;
			Game.BlockDestroy = 0;
			clearMoveStar ();




			//故事還是無限模式產生橫桿
			if ( Game.Mode == PlayMode.NON_ENDLESS ){
				last = Game.GetNonEndlessLastDeep ();
				best = Game.GetNonEndlessBestDeep ();
				StageTheme.Add (GraphicCreator.CreatePlane ("Pipe", 4, Vector2.up*3.6f, 1f, true, 3));

				//動態背景
				int deep = Game.GetDeep ()*8;
				// The texture height less 16 pixels, converted to world units, is the vertical
				// step between background tiles; the count is how many whole steps fit in deep.
				float yOffset = (InGameCollection.allMaterials [6].mainTexture.height - 10 - 6) / InGameCollection.OnePixel;
				int count = Mathf.FloorToInt (deep / yOffset);
				for (int i = 0; i < count; i++) {
					StageTheme.Add (GraphicCreator.CreatePlane ("Way", 6, new Vector2 (16.5f / InGameCollection.OnePixel, -i * yOffset), 1f, false, 2));
				}

				StageTheme.Add (GraphicCreator.CreatePlane ("Floor", 7, Vector2.down * (deep - 1), 1f, false, 1));
				StageTheme.Add (GraphicCreator.CreatePlane ("PoleFloor", 14, Vector2.down * (deep + 1), 1f, false, 1));

			} else if (Game.Mode == PlayMode.ENDLESS) {
				last = Game.GetEndlessLastDeep ();
				best = Game.GetEndlessBestDeep ();
				StageTheme.Add (GraphicCreator.CreatePlane ("Pipe", 4, Vector2.up*3.6f, 1f, true, 3));
			}

			// The last-depth marker is skipped when it equals the best one, which would draw it
			// twice.
			if (last != best && last != -1) {
				LastObj = GraphicCreator.CreateLineCheck (last, 11, 12);
			}
			if (best != -1) {
				BestObj = GraphicCreator.CreateLineCheck (best, 9, 10);
			}


			//初始化
			curLoadLv = 0;
			// These resets must precede LoadNewData, since nextBlockID offsets the first batch's
			// ids and curLoadLv is where addLine starts.
			lowestHigh = 0;
			nextBlockID = 0;
			curTwentyDeep = 0;
			outOfStage = false;
			LoadNewData ();

			// addLine runs one frame later, and the player is created only after the first rows
			// exist.
			yield return null;
			addLine ();

			//產生玩家
			if (Game.Mode == PlayMode.NON_ENDLESS) {
				TrackerController.SendEvent ("story_cleared", "story" + Game.CurrentWorld.ToString ("00") + "-" + Game.CurrentPart.ToString ("00"), "play", 0);
			} else {
				TrackerController.SendEvent ("challenge", "cha" + Game.CurrentWorld.ToString ("00"), "play", 0);
			}
			Player newOne = new Player (0, 1);




			LockCamera.SetTarget (newOne.obj.transform);
			newOne.SetSortLayer ("ingame");
			InGameCollection.Startup.stageTitleUI.Setting ();
			// From here on UpdateGame processes the player.
			isStartGame = true;

			//不是開頭 ＆ 類型為PlayPanel
			if( ( Game.curUI != null ) && Game.curUI is PlayPanel )
				(Game.curUI as PlayPanel).StartGame ();
		}





		//---------------------event-------------------

		private static void Wait4Shop(){
			if ( PlayerBlocks != null ){
				UnityEngine.Object.Destroy (PlayerBlocks.obj);
				PlayerBlocks = null;
			}
			if (Game.curUI != null)
				Game.curUI.Destroy ();
			// createItemShop runs when the fade ends; the stage is cleared without updating the
			// score.
			Game.black.FadeEnd += createItemShop;
			ClearStage (false);
		}

		private static void createItemShop(){
			UI.Create (UIType.ITEM_SHOP, true);
		}

		private static void GotoResult(){
			if (Game.curUI != null) {
				Game.curUI.Destroy ();
			}
			if (Game.curOptionUI != null) {
				Game.curOptionUI.Destroy ();
			}
			Game.State = GameState.RESULT;
		}

		/// <summary>
		/// Records the death, clears the stage without scoring and sets the state to PLAY to
		/// restart.
		/// </summary>
		private static void GotoStart(){
			Game.UpdateDieCollect ();
			ClearStage (false);
			if (Game.curUI != null) {
				Game.curUI.Destroy ();
			}
			if (Game.curOptionUI != null) {
				Game.curOptionUI.Destroy();
			}
			Game.State = GameState.PLAY;
		}
		public static List<GameObject> moveStar = new List<GameObject>();
		public static bool isStartGame = false;
		public static bool outOfStage = false;

		private static void clearMoveStar(){
			foreach (GameObject star in moveStar) {
				UnityEngine.Object.Destroy (star);
			}
			moveStar.Clear ();
		}

		private static ChoicePanel choiceTimer = null;
		private static EV_int ReviveCounter = new EV_int();

		/// <summary>
		/// Pauses time and opens the choice panel, destroying any earlier one first; the panel's
		/// expiry and the restart button both go to EndTimeup. Languages[0..4] come from config ids
		/// 41..45.
		/// </summary>
		private static void BeforeEnd(){
			//準備進選項視窗
			if (choiceTimer != null) {
				choiceTimer.Destroy ();
			}
			Time.timeScale = 0;
			choiceTimer = UI.Create (36, true) as ChoicePanel;
			choiceTimer.AddNextEvent += EndTimeup;
			string[] Languages = ConfigReader.GetLanguageConfig (41,42,43,44,45);
			// The video revive is offered only while ads are on and no revive has been used yet.
			if (AdsSetting.VideoOn && ReviveCounter.GetValue() == 0) {
				ChoiceButton video = choiceTimer.AddButton (0, Languages [3], 0, Languages[4], 2);
				choiceTimer.AdsButton = video.ButtonImage.GetComponent<Button>();
				video.AddButtonEvent += ReviveByAds;
			}
			// Gem revive costs 2^revives (1, 2, 4, ...); endless mode allows it once, non-endless
			// mode without limit.
			if (((Game.Mode == PlayMode.ENDLESS && ReviveCounter.GetValue() == 0) || Game.Mode == PlayMode.NON_ENDLESS)) {
				ChoiceButton gemChoice = choiceTimer.AddButton (1, Languages [2], 2, 
					Mathf.Pow(2,ReviveCounter.GetValue()).ToString ("n0"), 1);
				gemChoice.AddButtonEvent += ReviveByGem;
			}
			if (AdsSetting.VideoOn) {
				TrackerController.SendEvent ("video ads", "ready", "die "+ReviveCounter.GetValue()+" time", 0);
			} else {
				TrackerController.SendEvent ("video ads", "not ready", "die "+ReviveCounter.GetValue()+" time", 0);
			}
			ChoiceButton restartChoice =choiceTimer.AddButton (0, Languages [0], 0, Languages[1], 0);
			restartChoice.AddButtonEvent += EndTimeup;
		}
		public static IEnumerator WaitAdsRevive(){
			if (choiceTimer != null) choiceTimer.Destroy ();
			Game.black.gameObject.SetActive (true);
			// A realtime wait, because time is still paused at this point and a scaled wait would
			// not end.
			yield return new WaitForSecondsRealtime (1f);
			Game.black.gameObject.SetActive (false);
			Revive ();
		}
		/// <summary>
		/// Raising the counter first also raises the next gem price. The new player resumes at the
		/// current depth, time resumes, and depth gains 2 rows.
		/// </summary>
		public static void Revive(){
			ReviveCounter.SetValue (ReviveCounter.GetValue () + 1);
			if (Game.Mode == PlayMode.NON_ENDLESS) {
				TrackerController.SendEvent ("story_cleared", "story" + Game.CurrentWorld.ToString ("00") + "-" + Game.CurrentPart.ToString ("00"), 
					"resurrect_gold_"+ReviveCounter.GetValue(), 0);
			} else {
				TrackerController.SendEvent ("challenge", "cha" + Game.CurrentWorld.ToString ("00"), "resurrect_gold_"+ReviveCounter.GetValue(), 0);
			}
			Player newOne = new Player (0, 1);


			LockCamera.SetTarget (newOne.obj.transform);
			newOne.SetSortLayer ("ingame");
			newOne.SetFloor (Game.Deep.GetValue ());
			isStartGame = true;
			outOfStage = false;
			Game.isDie = false;
			if (Game.curUI is PlayPanel) {
				PlayPanel pnl = Game.curUI as PlayPanel;
				pnl.ResumeTime ();
			}
			Time.timeScale = 1;
			if (choiceTimer != null) choiceTimer.Destroy ();
			Buff.AddReviveBuff (4);
			Game.Deep.SetValue (Game.Deep.GetValue () + 2);
			Ground.GetComponent<GroundComponent> ().isEndStep = false;
		}
		private static void ReviveByGem(){
			// Price shown here and price charged in Pay2Revive use the same formula before Revive
			// raises the counter, so they match. The panel timer stops while the dialog is open.
			int gem = (int)Mathf.Pow (2, ReviveCounter.GetValue ());
			if (Game.Gem.GetValue () >= gem) {
				//寶石足夠
				choiceTimer.stopTime = true;
				DialogPanel dp = UI.Create (UID.Dialog,Game.black.transform) as DialogPanel;
				dp.forceBlackClose = false;
				string[] languageText = ConfigReader.GetLanguageConfig (22,11,12);
				dp.Setting(string.Format(languageText [0],"/gem" + gem),languageText[1],languageText[2]);
				dp.Set2FixButton ();
				dp.YesEvent += Pay2Revive;
				dp.NoEvent += Timeup;
			} else {
				//花費寶石不夠
				choiceTimer.stopTime = true;
				DialogPanel dp = UI.Create (UID.Dialog,Game.black.transform) as DialogPanel;
				dp.forceBlackClose = false;
				string[] languageText = ConfigReader.GetLanguageConfig (22,10,12);
				dp.Setting(string.Format(languageText [0],"/gem" + gem),languageText[1] +"/gem",languageText[2]);
				dp.Set2FixButton ();
				dp.YesEvent += gotoGemShop;
				dp.NoEvent += Timeup;
			}
		}
		private static void Pay2Revive(){
			int gem = (int)Mathf.Pow (2, ReviveCounter.GetValue ());
			Game.AddGem(-gem);
			InGameCollection.Startup.StartCoroutine (WaitAdsRevive());
		}
		private static void gotoGemShop(){
			ShopPanel shop = UI.Create (InGameCollection.ID.Shop,Game.black.transform) as ShopPanel;
			shop.select = 1;
			shop.inside = true;
			shop.specialCase = true;
		}
		private static void Timeup(){
			EndTimeup ();
		}
		private static void ReviveByAds(){
			choiceTimer.stopTime = true;
			VideoAdsController controller = VideoAdsController.GetInstance ();
			// The tracking event and video are sent only when an ad is ready.
			if (controller.IsReady ()) {
				if (Game.Mode == PlayMode.NON_ENDLESS) {
					TrackerController.SendEvent ("story_cleared", "story" + Game.CurrentWorld.ToString ("00") + "-" + Game.CurrentPart.ToString ("00"), "resurrect_ads", 0);
				} else {
					TrackerController.SendEvent ("challenge", "cha" + Game.CurrentWorld.ToString ("00"), "resurrect_ads", 0);
				}
				controller.ShowVideoAds ();
			}
		}

		/// <summary>
		/// Endless mode fades to the result screen; non-endless goes through world select to the
		/// shop when the tutorial state is 3 or more, otherwise it restarts. In both cases time
		/// resumes, the moving stars are cleared and the panel is closed.
		/// </summary>
		private static void EndTimeup(){
			//兩種情況，無限 或是 有限
			Shop.SetAllSlotEmpty ();
			if (Game.Mode == PlayMode.ENDLESS) {
				TrackerController.SendEvent ("challenge", "cha" + Game.CurrentWorld.ToString ("00"), "retry", 0);
				TrackerController.SendEvent ("challenge", "cha" + Game.CurrentWorld.ToString ("00"), "floor" + Game.Deep.GetValue (), 0);
				Game.black.FadeChange += GotoResult;
				Game.black.SetFade (UI.GetUIBG (UID.Result));
			} else {
				TrackerController.SendEvent ("story_cleared", "story" + Game.CurrentWorld.ToString ("00") + "-" + Game.CurrentPart.ToString ("00"), "retry", 0);
				//非無限模式
				if (Game.getTutorState () >= 3) {
					Game.black.FadeChange += Wait4Shop;
					Game.State = GameState.SELECT_WORLD;
					MusicAndSound.isMusicFadeOut = true;
				} else {
					Game.black.FadeChange += GotoStart;
					Game.State = GameState.PLAY;
				}
				AdsSetting.SetInterstitialAds (UI.GetUIBG (InGameCollection.UIRef.Fade2));
			}
			Time.timeScale = 1;
			clearMoveStar ();
			if (choiceTimer != null)
				choiceTimer.Destroy ();
		}
			
		//---------------------event-------------------

		public static void UpdateGame(){//更新遊戲內容，如方塊加入
			//準備預讀一個的數據
			if (!isStartGame || PlayerBlocks == null || PlayerBlocks.obj == null)
				return;
			//教學階段處理
			if (Game.CurrentWorld == 1 && Game.CurrentPart == 1 && Game.getTutorState () == TutorState.INTRO && Game.tutorState == 1) {
				// Moves the intro tutorial from step 1 to 2 by pointing the hand at tutorBlock.
				InGameCollection.Startup.tutor.Turn (true);
				InGameCollection.Startup.tutor.MoveToObj (tutorBlock.obj.transform);
				InGameCollection.Startup.tutor.TurnGodHand (true);
				Game.tutorState = 2;
			}
			//取得目前玩家位置
			float curX = PlayerBlocks.obj.transform.position.x;
			// Converts the player's x to grid column space and y to a row with ceil(-y), so being
			// anywhere in row n's cell counts as reaching n.
			float curPos = curX + mSize / 2f;
			int curHigh = Mathf.CeilToInt (-PlayerBlocks.obj.transform.position.y);

			// After a fall, the run ends only when the player is more than 8 rows below the camera
			// level; tutorials end at once, other runs get the revive panel.
			if (outOfStage) {
				if (curHigh > LockCamera.GetCurLevel () + 8) {
					//玩家下墜過遠 結束故事模式
					UnityEngine.Object.Destroy (PlayerBlocks.obj);
					PlayerBlocks = null;
					isStartGame = false;
					Game.isDie = true;
					Ground.GetComponent<GroundComponent> ().CancelEnd ();
					if (Game.isTutorState) {
						EndTimeup ();
					} else {
						BeforeEnd ();
					}
				}
				return;
			}
			// Leaving by more than 1.5 cells past either side counts as a fall; e.g. mSize 8 means
			// x below -5.5 or at least 5.5.
			if ( curPos < -1.5f || curPos >= mSize + 1.5f  ) {
				MusicAndSound.PlaySound (10);//墜落
				outOfStage = true;
				LockCamera.SetTarget (null);
				(PlayerBlocks.movement as PlayerMovement).Set2Dead ();
				return;
			} 
			int addH = curHigh - lowestHigh;
			//如果誤觸向上的風 不動作
			if (addH <= 0) {
				curHigh = lowestHigh;
			} else {
				//玩家抵達且為新創紀錄
				Buff.BuffTimeRunning (addH);
				// addLine must run before lowestHigh is updated, since it measures how many rows
				// to add from the previous depth.
				addLine ();
				lowestHigh = curHigh;
				Game.Deep.SetValue (lowestHigh);
				Game.Change4Deep ();
				LockCamera.ToLevel (curHigh, 12f); 
				// An empty queue is refilled at once so the next addLine has ids ready.
				if (mData.Count == 0) {//完稿
					bool result = LoadNewData ();
					if(!result)
						return;
				}
			}
		}
	}
}
