/*
 * Ends a stage in a win, triggered once either by a layer-9 collision with this ground or by
 * otherEnd. The win shows an effect at the player, stops the play clock and starts End. End puts
 * the player in its win state, waits two seconds and fades to the result background. When the fade
 * switches, GotoResult tears down the play UI and clears the stage.
 */
using UnityEngine;

public class GroundComponent : MonoBehaviour
{
    /// <summary>
    /// Set on the first trigger and never cleared here, so later collisions and otherEnd calls do
    /// nothing.
    /// </summary>
    public bool isEndStep;
    Coroutine endCoroutine;

    public void otherEnd()
    {
        if (isEndStep)
        {
            return;
        }

        isEndStep = true;
        // Stops any running end sequence and resets the black panel's fades before starting the
        // win.
        CancelEnd();
        StartWin();
    }

    // Starts the end, shows the win effect at the player and stops the clock.
    void StartWin()
    {
        endCoroutine = StartCoroutine(End());

        GameObject fx = GameObject.Instantiate(Core.InGameCollection.CharWin);
        // The effect removes itself after 1.834 s and sits at z = -2 over the player.
        Object.Destroy(fx, 1.834f);

        var tempPos = Core.UserData.Stage.PlayerBlocks.obj.transform.position;
        tempPos.z = -2;
        fx.transform.position = tempPos;

        if(Core.Game.curUI is PlayPanel)
        {
            (Core.Game.curUI as PlayPanel).StopTime();
        }
    }

    void OnCollisionEnter2D(Collision2D coll)
    {
        if (coll.transform.gameObject.layer == 9)
        {
            if (isEndStep)
            {
                return;
            }

            isEndStep = true;

            // Each contact shows its touch effect; the end and the win effect start once.
            for (int i = 0; i < coll.contacts.Length; i++)
            {
                Core.GraphicLimited.AddNewFX(Core.InGameCollection.touchParticle, coll.contacts[i].point, 0);
            }

            StartWin();
        }
    }

    public void CancelEnd()
    {
        if (endCoroutine != null)
        {
            StopCoroutine(endCoroutine);
            Core.Game.black.ResetFadeChange();
            Core.Game.black.ResetFadeEnd();
        }
    }

    System.Collections.IEnumerator End()
    {
        if (Core.Game.curUI is PlayPanel)
        {
            (Core.Game.curUI as PlayPanel).pauseButtonComponent.interactable = false;
        }

        (Core.UserData.Stage.PlayerBlocks.movement as PlayerMovement).Set2Win();

        yield return new WaitForSeconds(1f);
        yield return new WaitForSeconds(1f);

        Core.UserData.Stage.isStartGame = false;
        // GotoResult is hooked to the fade's change event, so it runs when the fade to the result
        // background switches, not at once.
        Core.Game.black.FadeChange += new BlackPanel.ChangeEvent(GotoResult);

        Core.Items.Shop.SetAllSlotEmpty();
        Core.Game.black.SetFade(Core.UIs.UI.GetUIBG(Core.UIs.UID.Result));

        // Only three world-1 tutorial points advance here: parts 1, 2 and 4, each at a set
        // tutorial state and step. The part-4 case also resets the step counter to 0.
        if ((Core.Game.CurrentWorld == 1) && (Core.Game.CurrentPart == 1) &&
            (Core.Game.getTutorState() == Core.TutorState.INTRO) && (Core.Game.tutorState == 3))
        {
            Core.Game.setTutorState2NextState();
        }
        else if ((Core.Game.CurrentWorld == 1) && (Core.Game.CurrentPart == 2) &&
        (Core.Game.getTutorState() == Core.TutorState.GO_AFTER_CHOOSE) && (Core.Game.tutorState == 1))
        {
            Core.Game.setTutorState2NextState();
        }
        else if ((Core.Game.CurrentWorld == 1) && (Core.Game.CurrentPart == 4) &&
            (Core.Game.getTutorState() == Core.TutorState.GO_AFTER_FREE_ITEM) && (Core.Game.tutorState == 5))
        {
            Core.Game.setTutorState2NextState();
            Core.Game.tutorState = 0;
        }

    }

    static void GotoResult()
    {
        if (Core.Game.curUI != null)
        {
            Core.Game.curUI.Destroy();
        }

        if (Core.Game.curOptionUI != null)
        {
            Core.Game.curOptionUI.Destroy();
        }

        Core.Game.State = Core.GameState.RESULT;
        Core.UserData.Stage.ClearStage(true);
        Core.Game.CheckArchrivement();
    }
}
