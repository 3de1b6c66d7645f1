/*
 * Plays one sound picked at random from soundID when the object starts; an empty array plays
 * nothing.
 */
using UnityEngine;

public class SoundLinkComponent : MonoBehaviour {

    public int[] soundID;

    private void Start () {
        if (soundID.Length == 0) {
            return;
        }

        int xIdx = Random.Range(0, soundID.Length);
        Core.MusicAndSound.PlaySound(soundID[xIdx]);
    }
}
