/*
 * Shows the platform sign-in state on a button: SignIn picks one of two sprites by whether
 * GameSocial reports the player authenticated, and makes the same object's Button clickable only
 * when signed in.
 */
using Core.UIs;
using UnityEngine;
using UnityEngine.UI;

public class ArchriveButton : BaseUI {
    public Image buttonImage;
    /// <summary>
    /// Needs at least two sprites, since SignIn reads indexes 0 and 1.
    /// </summary>
    public Sprite[] platformArchrive;

    public void SignIn()
    {
        // Index 1 is the signed-in icon and index 0 the signed-out one.
        if (Pritaza.GameSocial.IsAuthenticated())
        {
            buttonImage.sprite = platformArchrive[1];
            GetComponent<Button>().interactable = true;
        }
        else
        {
            buttonImage.sprite = platformArchrive[0];
            GetComponent<Button>().interactable = false;
        }
    }
}
