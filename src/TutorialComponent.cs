/*
 * Tutorial overlay. MoveTo reparents the mover under a target UI element and scales the overlay
 * from the target's size, MoveToObj anchors the center over a world object, and BlankBlack shows
 * the alternate center image with touches blocked. reset restores the default sort order, sprite,
 * scale and anchors; Clear and reset do nothing while ignoreReset is set, but ForceClear still
 * clears.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialComponent : MonoBehaviour {
	public Image GodHand;
	public Transform center;
	public Sprite[] CenterImage;
	public Image SelfSprite;
	public bool ignoreReset = false;
	public Transform mover;

	public int defaultSort = 14000;

	public void TurnGodHand(bool isOn)
    {
		GodHand.gameObject.SetActive(isOn);
	}

	void Update()
	{
		if(!GodHand.IsActive())
			return;
		Color tColor = GodHand.color;
		// PingPong runs from 0 to 1 and back over two seconds, so alpha swings between 0.5 and
		// 1.5.
		tColor.a = 0.5f + Mathf.PingPong(Time.time, 1f);
		GodHand.color = tColor;
	}

	public bool activated
	{
		get
		{
			return gameObject.activeSelf;
		}
	}

	public void Turn(bool isOn)
	{
		gameObject.SetActive(isOn);
	}

	/// <summary>
	/// Same as Clear but ignores ignoreReset.
	/// </summary>
	public void ForceClear()
	{
		mover.gameObject.layer = 0;
		mover.SetParent(null);
		
		Turn(false);
		TurnGodHand(false);
	}

	public void Clear() {
		if(ignoreReset) {
			return;
		}
		mover.gameObject.layer = 0;
		mover.SetParent(null);
		
		Turn(false);
		TurnGodHand(false);
	}	

	public void MoveTo(Transform target)
	{
		MoveTo(target, true);
	}
	/// <summary>
	/// Sets to a target
	/// </summary>
	/// <param name="target">Target.</param>
	public void MoveTo(Transform target, bool pass)
	{
		if(target == null)
			return;	
		
		reset(pass);
        mover.SetParent(target);
		
		var r1 = mover.GetComponent<RectTransform>();
		r1.anchorMin = Vector2.one * 0.5f;
		r1.anchorMax = Vector2.one * 0.5f;

		// Scale to match the size of this reticle to the
		// size of the target UI image. . . 
		var r2 = target.GetComponent<RectTransform>();
		// Target size divided by 64 per axis, clamped to 1..20: a 128x32 target gives (2, 0.5),
		// clamped to (2, 1). The scale goes on this overlay, while the mover stays at unit scale.
		Vector2 s = r2.sizeDelta / 64;
		s.x = Mathf.Clamp(s.x, 1, 20f);
		s.y = Mathf.Clamp(s.y, 1, 20f);
		transform.localScale = s;
		
		mover.localScale = Vector3.one;
		mover.localPosition = Vector3.zero;
		// Clear and reset put the mover back on layer 0.
		mover.gameObject.layer = target.gameObject.layer;
	}
	
	
	public void BlankBlack()
	{	
		reset();
		
		var r1 = mover.GetComponent<RectTransform>();
		r1.anchorMin = Vector2.one * 0.5f;
		r1.anchorMax = Vector2.one * 0.5f;	
		
		SelfSprite.sprite = CenterImage[1];
		
		mover.localScale = Vector3.one;
		mover.localPosition = Vector3.zero;
		SetCenter2NotPass(false);
	}
		

	/// <summary>
	/// Sets to a target
	/// </summary>
	/// <param name="target">Target.</param>
	public void MoveToObj(Transform target)
	{
		Vector2 pos = target.position;
		// Viewport coordinates run 0..1 like anchors, so the center sits over the object's screen
		// position.
		Vector2 viewport = Camera.main.WorldToViewportPoint(pos);
		
		var r1 = center.GetComponent<RectTransform>();
		r1.anchorMin = viewport;	
		r1.anchorMax = viewport;	
		
		transform.localScale = Vector2.one * 2;
	}
	
	public void SetCenter2NotPass(bool pass)
	{
		// pass true turns off raycasts, so touches go through the center image.
		SelfSprite.raycastTarget = !pass;	
	}
	
	/// <summary>
	/// Sets the mover's layer to 0 even when ignoreReset stops the rest of reset.
	/// </summary>
	public void reset()
	{
		mover.gameObject.layer = 0;
		reset(true);
	}

	public void SetSortOrder(int sort)
    {
		mover.GetComponent<Canvas>().sortingOrder = sort;
	}

	/// <summary>
	/// Sets to the final, default layout.
	/// </summary>
	public void reset(bool pass)
	{
		if(ignoreReset) {
			return;
		}
		mover.GetComponent<Canvas>().sortingOrder = defaultSort;
		SetCenter2NotPass(pass);
		SelfSprite.sprite = CenterImage[0];
		
		Vector2 half = Vector2.one * 0.5f;
		var r = center.GetComponent<RectTransform>();
		
		transform.localScale = Vector2.one;
		r.anchorMin = half;	
		r.anchorMax = half;	
	}
}
