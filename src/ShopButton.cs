/*
 * Shop entry button: InStart refreshes it and subscribes to Game.ChangeChar, and InDestroy
 * unsubscribes. With type 0 it hides the character icon; any other type shows the selected
 * character's icon over background 1. RunShop opens the shop panel and passes select to it.
 */
using static Core.InGameCollection;
using Core.UIs;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Core;

public class ShopButton : BaseUI {

    public Image thisImage;
    public Image charImage;
    public Sprite charButton;
    public List<CharData> AllChars;

    public int type = 0;
    public int select = 0;

    public Sprite[] otherBG;

    public override void InStart()
    {
        refreshSelectChar();
        Game.ChangeChar += refreshSelectChar;
    }

    public void ChageButtonBG(int t)
    {
        thisImage.sprite = otherBG[t];
    }
    public void refreshSelectChar()
    {
        AllChars = ConfigReader.GetAllCharData();

        if (type != 0)
        {
            thisImage.sprite = charButton;
            charImage.sprite = AllChars[Game.useCharID].icon;
            ChageButtonBG(1);
        } else {
            charImage.gameObject.SetActive(false);
        }
    }
    public void RunShop()
    {
        MusicAndSound.RunButtonFX();
        ShopPanel shop = (ShopPanel)Core.UIs.UI.Create(ID.Shop, true);
        shop.select = select;
    }

    public override void InDestroy() {
        Game.ChangeChar -= refreshSelectChar;
    }
}
