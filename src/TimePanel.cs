/*
 * A BaseUI subclass that adds nothing to the base behaviour.
 */
using UnityEngine;
using Core.UIs;

public class TimePanel : BaseUI {
	
}
