/*
 * Gold counter that works like the gem counter. It follows Game.ChangeGold with an abbreviated
 * short text and a full text shown while pressed. Set2Fake detaches it from the real value and
 * moves the coin image under the short text. After that, ChangeFakeGold writes the complete number
 * to both texts, as the end-of-stage count does.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using Core;

public class GoldPanel : Core.UIs.BaseUI {
    public Text GoldText;
    public Text GoldFullText;
    public RectTransform BGShort;
    public RectTransform BGFull;
    public Image cImage;
    public RectTransform goldImage;

    void Awake ()
    {
        Game.ChangeGold += SetGold;

        Game.LoadGold ();
    }

    public void Set2Fake ()
    {
        Game.ChangeGold -= SetGold;

        cImage.transform.SetParent (GoldText.transform);
        Vector3 pos = cImage.transform.localPosition;
        // Sets the icon's x to minus half its sprite width relative to the text, for example -32
        // for a sprite 64 wide.
        pos.x = -cImage.sprite.textureRect.width / 2;
        cImage.transform.localPosition = pos;
    }

    public void ChangeFakeGold (long total)
    {
        GoldText.text = total.ToString ("n0");
        GoldFullText.text = total.ToString ("n0");
    }

    public void SetImageParent (Transform parent)
    {
        goldImage.SetParent (parent);
        Rect rect = parent.GetComponent <RectTransform> ().rect;
        // Puts the icon at x (icon width - parent width) / 2, for example -80 for an icon 40 wide
        // in a parent 200 wide.
        goldImage.localPosition = Vector3.right * ((goldImage.sizeDelta.x - rect.width) / 2);

    }

    public void SetPivot (float pivot)
    {
        Vector2 pv2 = GoldText.rectTransform.pivot;
        pv2.x = pivot;
        GoldText.rectTransform.pivot = pv2;
    }

    public void SetBG (bool turnOn)
    {
        BGShort.gameObject.SetActive (turnOn);
    }

    public void OnDown ()
    {
        GoldFullText.gameObject.SetActive (true);
        BGFull.gameObject.SetActive (true);
        StartCoroutine (SetBorder ());
    }

    public void OnUp ()
    {
        GoldFullText.gameObject.SetActive (false);
        BGFull.gameObject.SetActive (false);
    }

    public void SetGold ()
    {

        long newG = (long)Game.Gold.GetValue ();
        GoldFullText.text = newG.ToString ("n0");
        
        GoldText.text = Numberic.HideNumber (newG);
        
        StartCoroutine (SetBorder ());
    }

    IEnumerator SetBorder ()
    {
        // Waits one frame before reading the full text's width. The background becomes that width
        // plus 30.
        yield return null;
        float bgFullSize = GoldFullText.rectTransform.sizeDelta.x;
        
        BGFull.SetSizeWithCurrentAnchors (RectTransform.Axis.Horizontal, 30 + bgFullSize);
        
        
    }

    public override void InDestroy ()
    {
        Game.ChangeGold -= SetGold;
    }
}
