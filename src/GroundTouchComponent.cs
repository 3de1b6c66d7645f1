/*
 * Shows a ground-hit effect scaled by impact strength, removing itself after one particle
 * duration.
 */
using UnityEngine;

public class GroundTouchComponent : MonoBehaviour
{
    public ParticleSystem thisPar;
    public GameObject[] allPar;

    public void Setting(float relativeVelocity)
    {
        var test = thisPar.GetComponent<ParticleSystem>();
        Object.Destroy(gameObject, thisPar.main.duration);

        // From 0.1 up, allPar[1] shows. Under 1 it plays the pop; 1 to under 2 adds allPar[0] with
        // the bomb sound; 2 and up adds allPar[2] with the second bomb sound. Below 0.1 neither
        // shows.
        if (relativeVelocity >= 0.1f)
        {
            allPar[1].SetActive(true);
        }
        if (relativeVelocity >= 2f)
        {
            allPar[2].SetActive(true);
            Core.MusicAndSound.PlaySound(MusicSound.TOUCH_DESTROY_BOMB_TWO);
        }
        else if (relativeVelocity >= 1f)
        {
            allPar[0].SetActive(true);
            Core.MusicAndSound.PlaySound(MusicSound.TOUCH_DESTROY_BOMB);
        }
        else if (relativeVelocity >= 0.1f)
        {
            Core.MusicAndSound.PlaySound(MusicSound.EAT_POP);
        }
    }

    void Update()
    {
    }
}
