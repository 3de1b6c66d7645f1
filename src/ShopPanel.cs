/*
 * Runs a shop screen that slides into view, fills one scrolling list with shop slots for the
 * selected tab, and slides back out before destroying itself. Awake parks the panel one screen
 * height up and starts the entry animation a frame later. SetShop waits a frame, builds the gold
 * and gem counters, loads the character list and sets each tab's isOn from select. RunToggle
 * relies on AllChars being loaded: it clears StoreLocate and rebuilds slots for characters, gem
 * purchases (after the IAP controller is ready), coin packs or gachapon. Close starts a timed
 * slide that Update drives with real time, ending in Destroy.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

using Core;
using Core.UIs;

public class ShopPanel: BaseUI
{
	public Sprite NoAdsImage;
	public Toggle[] tabs;
	public Sprite[] tabsBG;

	public Transform StoreLocate, GoldLocate, GemLocate;
	public Image charUseImage;
	public List<CharData> AllChars;
	public int select;

	public ShopSlot noadsSlot;
	public ScrollRect scroll;
	public Transform All;

	public Animator anim;
	public bool inside;
	public bool specialCase;

	/// <summary>
	/// -1 means no tab has been highlighted yet, so RunToggle skips resetting a previous tab's
	/// background.
	/// </summary>
	private int selectTabs = -1;

	/// <summary>
	/// Maps each rank to the ids of characters whose state is 0; tab 3 rebuilds it and uses it to
	/// pick each gachapon slot's flag.
	/// </summary>
	public Dictionary<string, List<int>> gachaRankTotal = new Dictionary<string, List<int>>();

	/// <summary>
	/// -1000 marks that no fade is running; Update returns early until FadeOut sets this to
	/// maxTime.
	/// </summary>
	private float fadeTime = -1000f;
	private float maxTime = 1;
	/// <summary>
	/// Real time of the last fade step, so elapsed seconds still count when the time scale is zero.
	/// </summary>
	private float timeSave = -1;

	private void Awake()
	{
		All.localPosition = Vector3.up * Screen.height;

		if (Game.curOptionUI == null)
		{
			Game.curOptionUI = this;
		}

        Game.shopUI = this;
		StartCoroutine (setting());
	}

    IEnumerator setting() {
        yield return null;
        anim.enabled = true;
        anim.Play("ShopAnim");
    }

	void FirstRun()
	{
		StartCoroutine(SetShop());
	}

	IEnumerator SetShop()
	{
		yield return null;

		MusicAndSound.PlaySound(17);

		isMain = false;

		GoldPanel goldSet = UI.Create (UIList.BASE_GOLD, GoldLocate) as GoldPanel;
		goldSet.SetPivot (0.5f);
		goldSet.SetImageParent (GoldLocate);

		GemPanel gemSet = UI.Create (UIList.BASE_GEM, GemLocate) as GemPanel;
		gemSet.SetPivot (0.5f);
		gemSet.SetImageParent (GemLocate);


		charUseImage.gameObject.SetActive(true);

		LoadAllChar();

		for (int i = 0; i < tabs.Length; i++)
		{
			if (i == select)
			{
				tabs[i].isOn = true;
			}
			else
			{
				tabs[i].isOn = false;
			}
		}
	}

	void LoadAllChar()
	{
		AllChars = ConfigReader.GetAllCharDataByOrder(true);
	}

	public void RunToggle(int num)
	{
		RunToggle (num, false);
	}

	public void RunToggle(int num, bool force)
	{
		// Picking the current tab again does nothing unless forced.
		if (selectTabs == num && !force)
		{ return; }

		MusicAndSound.RunButtonFX();

		// Children are destroyed from the last index down to the first.
		for (int i = StoreLocate.childCount - 1 ; i >= 0 ; i--)
		{
			Destroy(StoreLocate.GetChild(i).gameObject);
		}

		charUseImage.sprite = AllChars.FirstOrDefault(x => x.id == Game.useCharID).icon;

		if (selectTabs != -1)
		{
			tabs[selectTabs].GetComponent<Image>().sprite = tabsBG[0];
			tabs[selectTabs].transform.GetChild(0).localScale = Vector3.one;
		}

		tabs[num].GetComponent<Image>().sprite = tabsBG[1];
		tabs[num].transform.GetChild(0).localScale = Vector3.one * 1.35f;

		selectTabs = num;

		// Forced refreshes keep the scroll position; a normal tab switch scrolls back to
		// normalized (1,1).
		if (!force)
		{
			scroll.normalizedPosition = Vector2.one;
		}

		switch (num)
		{
		case 0:
			List<CharData> secondChar = new List<CharData>();
			// Characters with a state other than 0 get one slot each here; state 0 characters are
			// deferred so they are listed afterwards.
			foreach (CharData cd in AllChars)
			{
				int i = cd.id;
				int state = Game.GetCharState(i);
				if (state == 0)
				{
					secondChar.Add(cd);
					continue;
				}

				ShopSlot slot = UI.Create(UIList.SHOP_SLOT, StoreLocate) as ShopSlot;
				slot.shop = this;

				string[] data = ConfigReader.GetCharConfig(i, new string[]{(Core.ConfigReader.GetLanguageSelect).ToString(),"rank"});
				slot.SetChar(i,state, cd,data[0],ValueType.NONE,0,data[1]);
			}
			// A deferred character gets one slot per nonzero price: price "500" with gem "0" gives
			// a single coin slot, and two nonzero prices give two slots.
			foreach (CharData cd in secondChar)
			{
				int i = cd.id;
				string[] data = ConfigReader.GetCharConfig(i, new string[]{"price","gem",(Core.ConfigReader.GetLanguageSelect).ToString(),"rank"});
				if (data[0] != "0")
				{
					ShopSlot slot = UI.Create(UIList.SHOP_SLOT, StoreLocate) as ShopSlot;
					slot.shop = this;
					slot.SetChar(i, 0, cd, data[2], ValueType.COIN,long.Parse(data[0]),data[3]);
				}

				if (data[1] != "0")
				{
					ShopSlot slot = UI.Create(UIList.SHOP_SLOT, StoreLocate) as ShopSlot;
					slot.shop = this;
					slot.SetChar(i, 0, cd, data[2], ValueType.GEM,long.Parse(data[1]),data[3]);
				}
			}
			break;

		case 1:
			StartCoroutine(CheckGoldShop());
			break;

		case 2:
			int total = ConfigReader.GetTotalGoldData();

			for (int i = 0 ; i < total ; i++)
			{
				ShopSlot slot = UI.Create(UIList.SHOP_SLOT, StoreLocate) as ShopSlot;
				slot.shop = this;

				slot.SetCoin(i);
			}
			break;
	
		case 3:
			int ammount = ConfigReader.GetTotalGachapon();
			gachaRankTotal.Clear();
			foreach (CharData cd in AllChars)
			{
				// Every character's rank gets a key, even if its list stays empty.
				string rank = ConfigReader.GetCharConfig(cd.id,new string[]{"rank"})[0];
				if (!gachaRankTotal.ContainsKey(rank))
				{
					gachaRankTotal.Add(rank, new List<int>());
				}

				if (Game.GetCharState(cd.id) == 0)
				{
					gachaRankTotal[rank].Add(cd.id);
				}
			}

			for (int i = 0 ; i < ammount ; i++)
			{
				string[] data = ConfigReader.GetGachaponData(i);
				// data[3] is looked up as a rank key; slots get true when that rank still has
				// state 0 characters, false otherwise. data[1] and data[2] are the coin and gem
				// prices, with "0" meaning no slot.
				if (gachaRankTotal[data[3]].Count > 0)
				{
					if (data[1] != "0")
					{
						ShopSlot slot = UI.Create(UIList.SHOP_SLOT, StoreLocate) as ShopSlot;
						slot.shop = this;
						slot.SetGachapon (i, ValueType.COIN, true);
					}

					if (data[2] != "0")
					{
						ShopSlot slot = UI.Create(UIList.SHOP_SLOT, StoreLocate) as ShopSlot;
						slot.shop = this;
						slot.SetGachapon (i, ValueType.GEM, true);
					}
				}
				else
				{
					if (data[1] != "0")
					{
						ShopSlot slot = UI.Create(UIList.SHOP_SLOT, StoreLocate) as ShopSlot;
						slot.shop = this;
						slot.SetGachapon (i, ValueType.COIN, false);
					}

					if (data[2] != "0")
					{
						ShopSlot slot = UI.Create(UIList.SHOP_SLOT, StoreLocate) as ShopSlot;
						slot.shop = this;
						slot.SetGachapon (i, ValueType.GEM, false);
					}
			    }
            }
			break;
		}
	}

	IEnumerator CheckGoldShop()
	{
		InGameCollection.SetDebug ("--gem shop--");
		bool loadStart = RemoteIAPController.GetInstance().IsReady();
		InGameCollection.SetDebug ("start load gem : " + loadStart);

		// Polls once per frame until the IAP controller reports ready, then builds the gem tab.
		while (!loadStart) {
			yield return new WaitForEndOfFrame ();
			InGameCollection.SetDebug ("wait load gem : " + loadStart);
			loadStart = RemoteIAPController.GetInstance().IsReady();
		}

		InGameCollection.SetDebug ("finish load gem");
		RunGemShop ();
	}

	public void RunGemShop()
	{
		// The no-ads slot appears only when IAPObject.noAds is set and the first non-consumable
		// product is not purchased.
		if (IAPObject.noAds != null && !RemoteIAPController.GetInstance().IsPurchased(GameData.IAPNonConsumableProductsID[0]))
		{
			ShopSlot slot = UI.Create (UIList.SHOP_SLOT, StoreLocate) as ShopSlot;
			slot.shop = this;
			slot.SetNoAds(NoAdsImage);
		}

        InGameCollection.SetDebug ("start gem shop" +Core.InGameCollection.AllGems.Count);

		string FIRT_TIME_SAVE = TAGManagerController.GetInstance().GetString("FirstTime", "1");
		InGameCollection.SetDebug ("Load Gem > "+Core.InGameCollection.AllGems.Count);
		foreach (ValueData vd in Core.InGameCollection.AllGems)
		{
			InGameCollection.SetDebug (vd.productID + " : "+ vd.isOnline);
			if (!vd.isOnline)
			{
				continue;
			}
			ShopSlot slot = UI.Create(UIList.SHOP_SLOT, StoreLocate) as ShopSlot;
			slot.shop = this;
			vd.slot = slot;
			// The index counts all entries in AllGems, offline ones included, so slot indices can
			// skip numbers.
			int i = Core.InGameCollection.AllGems.IndexOf(vd);
			// firstTime is true when the saved value for this index differs from the "FirstTime"
			// tag string, which defaults to "1".
			bool firstTime = Game.GetFirstTimeSave(i).Equals(FIRT_TIME_SAVE) ? false : true;
			slot.SetGem(i,firstTime);
		}
		InGameCollection.SetDebug ("finish load gem--");
	}

	public override void InDestroy()
	{
		// Resumes a revive timer when this panel is destroyed, adding 10 seconds first if BuyGem
		// is set.
		if(Game.curRevive != null)
		{
			if (Game.curRevive.BuyGem)
			{
				Game.curRevive.AddTimerInSecond(10);
				Game.curRevive.stopTime = false;
			}
			else
			{
				Game.curRevive.stopTime = false;
			}
		}
	}

	public override void Close()
	{
		FadeOut ();
	}

	public void FadeOut()
	{
		MusicAndSound.RunButtonFX();

		timeSave = Time.realtimeSinceStartup;

		// Removing the animator stops it from overriding the position that Update now sets on All.
		Destroy (anim);
		fadeTime = maxTime;
	}

	void Update()
	{
		if (fadeTime == -1000f)
		{ return; }

		// With maxTime 1, after 0.25 real seconds fadeTime is 0.75 and Lerp(Screen.height, 0,
		// 0.75) puts All at 0.25 of the screen height, rising to the full height as fadeTime
		// reaches 0.
		fadeTime -= Time.realtimeSinceStartup - timeSave;
		timeSave = Time.realtimeSinceStartup;
		if (fadeTime > 0)
		{
			float offsetY = Mathf.Lerp(Screen.height, 0, fadeTime / maxTime);
			All.localPosition = Vector2.up * offsetY;
		}
		else
		{
			if (specialCase)
			{
				Game.black.gameObject.SetActive(false);
			}

			Destroy();
		}
	}
}
