/*
 * Shows depth and updates it on Core.Game.ChangeDeep. Endless mode shows Deep itself; other modes
 * show GetDeep() * 8 minus Deep, the amount left. InDestroy unsubscribes.
 */
using UnityEngine;
using UnityEngine.UI;

public class DeepPanel : Core.UIs.BaseUI {
    public Text deepText;

    void Awake ()
    {
        isMain = false;

        Core.Game.ChangeDeep += SetDeep;

        deepText.text = (0).ToString ();

        deepText.text = (Core.Game.GetDeep () * 8).ToString ("n0"); 
    }

    public void SetDeep ()
    {
        if (Core.Game.Mode == Core.PlayMode.ENDLESS) {
            deepText.text = Core.Game.Deep.GetValue ().ToString ("n0");
        } else {
            deepText.text = (Core.Game.GetDeep () * 8 - Core.Game.Deep.GetValue ()).ToString ("n0");
        }

    }

    public override void InDestroy ()
    {
        Core.Game.ChangeDeep -= SetDeep;
    }
}
