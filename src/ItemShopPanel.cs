/*
 * Runs the between-stage item shop: it slides its content down from above the screen, builds the
 * shop and carry slots, and shows details and handles purchases for the selected item. Update
 * drives both slides in real time, with fadeTime -1000 meaning idle. Slots are built only after
 * the slide-in ends, via FirstRun and SetShop. A step-by-step tutorial runs on
 * Core.Game.tutorState: 0→1 in SetShop, 1→2 in SetDetail, 2→3 in BuyItem, 3→4 two seconds later in
 * waitTutor, and it is advanced again when play starts. Leaving runs FadeOut, whose end calls
 * AddNextEvent once and destroys the panel.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using Core;
using static Core.InGameCollection;
using Core.Items;
using Core.UIs;

public class ItemShopPanel : BaseUI {
	public Transform GoldLocate, GemLocate, ShopLocate, CharLocate;
	public Transform buyBut, playBut, AddOnCanvas;
	public GameObject itemReady;
	public ToggleGroup ShopGroup;
	public Transform ShopStore;
	public Text	detailName,
				detailDesc,
				detailPrice;
	public Image detailImage;
	private TutorialComponent tutor;
    public Text StageText;
    public Text TopicText;
	/// <summary>
	/// Filled only after the slide-in ends, so the methods that index these lists rely on that
	/// order.
	/// </summary>
	private	List<CarrySlot> allCarrySlot = new List<CarrySlot>();
	private	List<ItemSlot> allShopSlot = new List<ItemSlot>();
    public ToggleGroup CarryGroup;
	public Transform CarryStore;
    public GameObject menuBut;
	/// <summary>
	/// Index into allCarrySlot for the carry slot in use. SetDetail and purchases index the list
	/// with it, so it must hold a valid index by then.
	/// </summary>
	public int selectCarry = -1;
	private	int selectID = -1;

	public Transform AllObject;
	public Animator anim;
	/// <summary>
	/// -1000 is the idle sentinel checked by Update; any other value is the seconds left in the
	/// current slide.
	/// </summary>
	private float fadeTime = -1000;
	private float maxTime = 1f;
	private float timeSave = -1;
	private bool isOut;
	public delegate void AddEvent();
	public event AddEvent AddNextEvent;
	public event AddEvent AddBackEvent;

	private void Start(){
	}

	private void Awake() {
		// Starts one screen height up so the slide-in in Update can bring it to 0.
		AllObject.localPosition = Vector3.up * Screen.height;
		tutor = InGameCollection.Startup.tutor;
		// Held true while the shop is open and restored in InDestroy.
		tutor.ignoreReset = true;
		isMain = false;
		// Only one option panel exists at a time: the previous one is destroyed and this one takes
		// its place.
		if (Core.Game.curOptionUI != null)
			Core.Game.curOptionUI.Destroy();
		Core.Game.curOptionUI = this;
		(UI.Create(UIType.GOLD_AMOUNT, GoldLocate) as GoldPanel).SetImageParent(this.GoldLocate);
		(UI.Create(UIType.GEM_AMOUNT, GemLocate) as GemPanel).SetImageParent(this.GemLocate);
		if (Core.Game.Mode == Core.PlayMode.CLASSIC) {
			this.StageText.text = string.Format("Stage {0}", Core.Game.CurrentPart);
		} else {
			this.StageText.text = "Challenge";
		}
        this.TopicText.text = ConfigReader.GetLanguageConfig (new int[] { 29 })[0];
		ShopButton shopBut = UI.Create(UIRef.ShopButton, ShopLocate) as ShopButton;
		shopBut.type = 0;
		shopBut.select = 1;
		ShopButton charBut = UI.Create(UIRef.ShopButton, CharLocate) as ShopButton;
		charBut.type = 1;
		charBut.select = 0;
		StartCoroutine (setting ());
    }
	IEnumerator setting(){
		// Waiting one frame before starting the slide-in means the timer does not count the frame
		// in which the panel was built.
		yield return null;
		FadeIn();
	}
	private void FirstRun(){
		StartCoroutine (SetShop ());
	}
	IEnumerator SetShop(){
		yield return null;
		// The shop may be opened with the game paused, so the time scale is restored here before
		// the slots are built.
		Time.timeScale = 1;
        this.CreateCarrySlot();
		this.LoadItemData();
        if (Core.Game.getTutorState () == 3 && Core.Game.tutorState == 0) {
            setFirstTutor ();
        }else if (Core.Game.getTutorState() == 4 && Core.Game.tutorState == 0)
        {setNextTutor ();}
		// A second tutorial path also points at the play button, in endless mode, world 1, when
		// the second tutorial state is 2.
		if (Game.Mode == PlayMode.ENDLESS && Game.CurrentWorld == 1 && Game.getTutorState2() == 2) {
			setNextTutor ();
		}
	}

	private void setFirstTutor(){
        Core.Game.tutorState = 1;
        tutor.Turn(true);
        // Needs at least two shop items, because it points at index 1.
        tutor.MoveTo(allShopSlot[1].showImage.transform);
        tutor.TurnGodHand(true);
        tutor.SetSortOrder(14000);
    }


	private void setNextTutor(){
		tutor.reset ();
		tutor.Turn (true);
        tutor.MoveTo(playBut);
        tutor.TurnGodHand(true);
        tutor.SetSortOrder(14000);
	}
    private void CreateCarrySlot(){
        // Only one carry slot is built, and it starts selected.
        int maxCarry = 1;
        for (int i = 0; i < maxCarry; ++i)
        {
            CarrySlot s = (UI.Create(41, CarryStore) as CarrySlot);
            s.Setting(i, this);
            allCarrySlot.Add(s);
            if(i == 0){
                s.GetComponent<Toggle>().isOn = true;
            }
        }
    }

	/// <summary>
	/// Builds one slot per configured shop item and switches the first one on. Through its toggle
	/// this can select it and fill the detail view.
	/// </summary>
	private void LoadItemData(){
        int total = ConfigReader.GetTotalItemShop();
        for (int i = 0; i < total; ++i)
        {
            ItemSlot s = (UI.Create(42, ShopStore) as ItemSlot);
            s.Setting(i, this);
            allShopSlot.Add(s);
            if(i == 0){
                s.GetComponent<Toggle>().isOn = true;
            }
        }
    }

    public void SetDetail(int id, string Name, string Desc, Sprite Image, int price)
    {
        // Selecting the item already shown does nothing, which also keeps the tutorial step below
        // from running twice.
        if (this.selectID == id)
        {
            return;
        }
        this.selectID = id;
        this.detailName.text = Name;
        this.detailDesc.text = Desc;
        this.detailImage.sprite = Image;
        this.detailPrice.text = Core.Game.font.ConvertImageFont("/coin" + price.ToString("n0"));
        // Previews the chosen item in the active carry slot, so selectCarry must be a valid index
        // here.
        this.allCarrySlot[this.selectCarry].previewItem(id);
        if (Core.Game.getTutorState() == 3 && Core.Game.tutorState == 1)
        {
            Core.Game.tutorState = 2;
            tutor.Turn(true);
            tutor.MoveTo(this.buyBut);
            tutor.TurnGodHand(true);
            // In this tutorial step the shown price is replaced with "0".
            this.detailPrice.text = "0";
            tutor.SetSortOrder(14000);
        }
    }
	/// <summary>
	/// Called by the RealtimeCounter two seconds after the tutorial purchase and moves the tutorial
	/// to step 4, pointing at the play button.
	/// </summary>
	private void waitTutor(object param){
		Core.Game.tutorState = 4;
		this.tutor.Turn(true);
		this.tutor.MoveTo(this.playBut);
		tutor.TurnGodHand(true);
        tutor.SetSortOrder(14000);
	}

    public void BuyItem()
    {
        // -1 means no item has been selected yet.
        if (this.selectID == -1)
        {
            return;
        }
        if (Core.Game.getTutorState() == 3 && Core.Game.tutorState == 2)
        {
            Core.Game.tutorState = 3;
            tutor.Turn(true);
            tutor.MoveTo(allCarrySlot[0].transform);
			tutor.SetCenter2NotPass (false);
			tutor.TurnGodHand (false);
			tutor.SetSortOrder (14000);
            // The tutorial purchase puts the item straight into the slot without calling
            // Shop.BuyItem, then waits for waitTutor.
            this.allCarrySlot[this.selectCarry].setTo(this.selectID);

            RealtimeCounter counterWait = new RealtimeCounter();
            counterWait.FinishTime += new RealtimeCounter.WaitEvent(this.waitTutor);
            counterWait.Wait(2f, null);
            return;
        }
        else
        {
            bool canBuy = Shop.CanBuyItem(selectID);
            if (canBuy)
            {
                if (selectCarry == -1)
                {
                    return;
                }
                // The value from GetBoughtItem picks the path: "-" buys at once, "+" shows the
                // error dialog, and anything else asks for confirmation first.
                string boughtItem = Shop.GetBoughtItem(selectCarry);
                if (boughtItem == "-")
                {
					this.SuccessBuy();
                }
                else if (boughtItem == "+")
                {
                    string okText = ConfigReader.GetLanguageConfig(new int[] {
                        11
                    })[0];
					DialogPanel dialog = UI.Create(UID.Dialog, Core.Game.black.transform) as DialogPanel;
					dialog.Setting("Error!", okText, string.Empty);
					dialog.YesEvent += delegate () 
					{
						cancel();
					};
                }
                else
                {
                    string[] languageText = ConfigReader.GetLanguageConfig(new int[]{
                        25,
                        11,
                        12
                    });
                    // languageText[0] is a format string that receives the item name.
                    string Buy = string.Format(languageText[0], detailName.text);
                    DialogPanel dialog = UI.Create(UID.Dialog, Core.Game.black.transform) as DialogPanel;
                    dialog.Setting(Buy, languageText[1], languageText[2]);
                    dialog.YesEvent += delegate ()
                    {
						this.SuccessBuy();
                    };
                    dialog.NoEvent += delegate ()
                    {
                        Core.Game.black.gameObject.SetActive(false);
                    };
                }
            }
            else
            {
                // When the item cannot be bought, the dialog offers a path to the gold shop
                // through BuyGold.
                string[] languageText = {};
                DialogPanel dialog = UI.Create(UID.Dialog, Core.Game.black.transform) as DialogPanel;
				dialog.forceBlackClose = false;
                languageText = ConfigReader.GetLanguageConfig(new int[]{
                    26,
                    10,
                    12
                });
                string need = string.Format(languageText[0], detailName.text);
                dialog.Setting(need, languageText[1] + "/coin", languageText[2]);
                dialog.YesEvent += delegate ()
                {
					BuyGold();
                };
                dialog.NoEvent += delegate ()
				{
                        Core.Game.black.gameObject.SetActive(false);
                };
            }
        }
	}
	private void SuccessBuy(){
		// The slot, the sound and the tracker event change only when Shop.BuyItem reports success.
		if (Shop.BuyItem(selectCarry, selectID))
		{
			Core.MusicAndSound.PlaySound(17);
			allCarrySlot[this.selectCarry].setTo(selectID);
			TrackerController.SendEvent("item", detailName.text, string.Empty, 0L);
        }
	}
	private void BuyGold(){
		// Centres AddOnCanvas at a fixed 768×1366 size before opening the shop panel over the
		// black layer.
		RectTransform rect = AddOnCanvas.GetComponent<RectTransform>();
		rect.anchorMin = Vector2.one * 0.5f;
		rect.anchorMax = Vector2.one * 0.5f;
		rect.sizeDelta = new Vector2(768, 1366);
		rect.localScale = Vector3.one;
		rect.localPosition = Vector2.zero;
		ShopPanel panel = UI.Create(ID.Shop, Core.Game.black.transform) as ShopPanel;
		panel.select = 2;
		panel.inside = true;
		panel.specialCase = true;
	}
	private void cancel(){
		Core.Game.black.gameObject.SetActive(false);
	}

    public void Play()
	{
		// Registered just before FadeOut, so NextStateButtom runs once, when the slide-out ends.
		AddNextEvent += NextStateButtom;
		FadeOut();
    }

    private void NextStateButtom()
    {
        // The switch to play happens only when the current UI is a WorldPlayPanel. WaitDestroy is
        // then hooked to the black panel's fade change.
        if (Core.Game.curUI is WorldPlayPanel)
        {
            MusicAndSound.isMusicFadeOut = true;
            UnityEngine.UI.Image temp = UI.GetUIBG(UIType.PLAY);
            if (Game.Mode == PlayMode.CLASSIC)
                Core.Game.black.SetFade(temp, Core.Game.StageBG);
            else
                Core.Game.black.SetFade(temp, Core.Game.ChallengeBG);
            Core.Game.black.FadeChange += new BlackPanel.ChangeEvent(this.WaitDestroy);
        }
		// Tutorial step 4 has been reached, so the next tutorial stage starts when play begins.
		if (Core.Game.getTutorState() == 3 && Core.Game.tutorState == 4)
		{
			Core.Game.setTutorState2NextState();
		}
		else if (Core.Game.Mode == PlayMode.ENDLESS && Core.Game.CurrentWorld == 1 && Core.Game.getTutorState2() == 2)
        {
            Core.Game.setTutor2Go();
        }
    }

	public void WaitDestroy()
	{
		// Destroys the screen behind the shop and enters PLAY once the black fade reaches its
		// change point.
		if (Core.Game.curUI != null)
		{
			Core.Game.curUI.Destroy();
		}
		Core.Game.State = GameState.PLAY;
	}
    public void SetRestart()
    {
        this.menuBut.SetActive(false);
    }
	public override void InDestroy()
	{
		// Back callbacks run at most once and are then cleared.
		if (AddBackEvent != null)
		{
			AddBackEvent();
			AddBackEvent = null;
		}
		tutor.ignoreReset = false;
	}

	public override void Close(){
		// FadeOut disables the menu button, so this check stops a second close during a slide.
		// Clearing AddNextEvent means closing never starts play.
		if (menuBut.GetComponent<Button> ().interactable) {
			AddNextEvent = null;
			FadeOut ();
		}
	}
	public void FadeOut(){
		MusicAndSound.RunButtonFX ();
		// Records the start time and disables the buttons so no input lands during the slide.
		timeSave = Time.realtimeSinceStartup;
		fadeTime = maxTime;
		playBut.GetComponent<Button> ().interactable = false;
		buyBut.GetComponent<Button> ().interactable = false;
		menuBut.GetComponent<Button> ().interactable = false;
		tutor.ForceClear ();
		isOut = true;
	}
	public void FadeIn(){
		// isOut keeps its value, so Update runs the slide-in branch unless FadeOut ran earlier.
		timeSave = Time.realtimeSinceStartup;
		fadeTime = maxTime;
	}
	private void Update(){
		if(fadeTime != -1000){
				if(isOut){
					// Subtracts the real time since the last frame; realtime keeps it moving when
					// timeScale is 0.
					fadeTime -= Time.realtimeSinceStartup - timeSave;
					timeSave = Time.realtimeSinceStartup;
					if (fadeTime > 0) {
						// Slides up from 0 to a fixed 1366 units as fadeTime goes from maxTime to
						// 0. The slide-in instead uses Screen.height.
						float offsetY = Mathf.Lerp (1366,0,fadeTime / maxTime);
						AllObject.localPosition = Vector2.up * offsetY;
					}else{
						AllObject.localPosition = Vector2.up * 1366;
						if (AddNextEvent != null) {
							AddNextEvent ();
							AddNextEvent = null;
						}
						// AddBackEvent is cleared before Destroy, so back callbacks do not run
						// when the panel leaves by fading out.
						AddBackEvent = null;
						Destroy ();
					}
				}else{
					fadeTime -= Time.realtimeSinceStartup - timeSave;
					timeSave = Time.realtimeSinceStartup;
					if (fadeTime > 0) {
						float offsetY = Mathf.Lerp (0,Screen.height,fadeTime / maxTime);
						AllObject.localPosition = Vector2.up * offsetY;
					}else{
						AllObject.localPosition = Vector2.up * 0;
						// Going back to the idle sentinel stops the slide, and FirstRun then
						// builds the shop once.
						fadeTime = -1000;
						FirstRun ();
					}
				}
		}
	}

}
