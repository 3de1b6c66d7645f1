/*
 * Runs the startup sequence. Start registers the user with the video ad controller and builds the
 * shared font with icon tags mapped to codes. Update then runs two steps a quarter second apart:
 * it sets in-game sound, then spawns the GameCamera prefab and gives its Startup this object.
 */
using FontImageX;
using UnityEngine;
using UnityEngine.SceneManagement;

public class First : MonoBehaviour
{
    /// <summary>
    /// A value of 0 means sound setup is waiting, 1 means the camera spawn is waiting, and 2 means
    /// done.
    /// </summary>
    int state;
    float remain = 0.25f;
    // Use this for initialization
    void Start ()
    {
        VideoAdsController.GetInstance().SetGameUserAndServerId("1234567890qwertyu" + System.DateTime.Now.ToString(), 1);

        Core.Game.font = new FontImage();
        Core.Game.font.AddFontMatch("/coin",256);
        Core.Game.font.AddFontMatch("/star",257);
        Core.Game.font.AddFontMatch("/gem",258);
    }

    private void Update()
    {
        remain -= Time.deltaTime;
        if(state == 0 && remain <= 0)
        {
            state++;
            remain = 0.25f;

            Core.MusicAndSound.SetSoundInGame();
        }
        else if(state == 1 && remain <= 0)
        {
            state++;

            GameObject go = Instantiate(Resources.Load<GameObject>("Startup/GameCamera"));
            go.GetComponent<Startup>().first = this.gameObject;
        }
    }
}
