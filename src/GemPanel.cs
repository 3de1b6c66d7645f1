/*
 * Gem counter that follows Game.ChangeGem. The short text shows Numberic.HideNumber of the value,
 * and the full text shows the complete number only while pressed. Set2Fake stops following the
 * real value so ChangeFakeGem can drive the short text. InDestroy unsubscribes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using Core;

public class GemPanel : Core.UIs.BaseUI {
    public Text GemText;
    public Text GemFullText;
    public RectTransform BGShort;
    public RectTransform BGFull;
    public RectTransform gemImage;

    void Awake ()
    {
        // Subscribes before LoadGem, so a change raised while loading reaches this panel.
        Game.ChangeGem += SetGem;

        Game.LoadGem ();
    }

    public void Set2Fake ()
    {
        Game.ChangeGem -= SetGem;
    }

    public void ChangeFakeGem (long total)
    {
        GemText.text = total.ToString ("n0");
    }

    public void SetImageParent (Transform parent)
    {
        gemImage.SetParent (parent);
        Rect rect = parent.GetComponent <RectTransform> ().rect;
        // An icon 40 wide in a parent 200 wide lands at x -80, which with centred pivots puts its
        // left edge on the parent's left edge.
        gemImage.localPosition = Vector3.right * ((gemImage.sizeDelta.x - rect.width) / 2);

    }

    public void SetPivot (float pivot)
    {
        Vector2 pv2 = GemText.rectTransform.pivot;
        pv2.x = pivot;
        GemText.rectTransform.pivot = pv2;
    }

    public void SetBG (bool turnOn)
    {
        BGShort.gameObject.SetActive (turnOn);
    }

    public void OnDown ()
    {
        GemFullText.gameObject.SetActive (true);
        BGFull.gameObject.SetActive (true);
        StartCoroutine (SetBorder ());
    }

    public void OnUp ()
    {
        GemFullText.gameObject.SetActive (false);
        BGFull.gameObject.SetActive (false);
    }

    public void SetGem ()
    {

        long newG = (long)Game.Gem.GetValue ();
        GemFullText.text = newG.ToString ("n0");
        
        GemText.text = Numberic.HideNumber (newG);
        
        StartCoroutine (SetBorder ());
    }

    /// <summary>
    /// Waits one frame before reading the text width. The full background then becomes the full
    /// text's width plus 30.
    /// </summary>
    IEnumerator SetBorder ()
    {
        yield return null;
        float bgSize = GemText.rectTransform.sizeDelta.x;
        float bgFullSize = GemFullText.rectTransform.sizeDelta.x;
        
        BGFull.SetSizeWithCurrentAnchors (RectTransform.Axis.Horizontal, 30 + bgFullSize);
        
        
    }

    public override void InDestroy ()
    {
        Game.ChangeGem -= SetGem;
    }
}
