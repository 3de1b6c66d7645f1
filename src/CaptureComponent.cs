/*
 * Builds a shareable score card and renders it to a texture. Start registers the component
 * globally, allocates the screen-sized texture and hides the card. Each Set*Mode call shows the
 * card, fills it for story or challenge play and starts TakeScreenShot. That coroutine renders the
 * card camera into capture and hides the card again.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class CaptureComponent : MonoBehaviour
{
    public Texture2D capture;
    public RawImage bgImage;
    public Text mainText;
    public GameObject[] mode, Stars;
    public Text floorText;

    public Camera captureCam;

    public void SetStoryMode(Texture2D bg, int score, string stageName, int star)
    {
        // Activated first because a coroutine cannot be started on an inactive GameObject.
        gameObject.SetActive(true);
        mode[0].SetActive(true);
        mode[1].SetActive(false);
        bgImage.texture = bg;
        bgImage.rectTransform.sizeDelta = new Vector2(Screen.width, Screen.height);
        mainText.text = string.Format("I\njust scored\n{0}\nat\n{1}", score.ToString("n0"), stageName);

        // Stars are only switched on here; a star count outside 1 to 3 shows none.
        switch (star)
        {
            case 1:
                Stars[0].SetActive(true);
                break;
            case 2:
                Stars[0].SetActive(true);
                Stars[1].SetActive(true);
                break;
            case 3:
                Stars[0].SetActive(true);
                Stars[1].SetActive(true);
                Stars[2].SetActive(true);
                break;
        }

        StartCoroutine(TakeScreenShot());
    }

    public void SetChallengeMode(Texture2D bg, int score, string stageName, int floor)
    {
        gameObject.SetActive(true);
        mode[0].SetActive(false);
        mode[1].SetActive(true);
        bgImage.texture = bg;
        bgImage.rectTransform.sizeDelta = new Vector2(Screen.width, Screen.height);
        mainText.text = string.Format("I\njust scored\n{0}\nat\n{1}", score.ToString("n0"), stageName);
        floorText.text = "Floor\n" + floor.ToString("n0");

        StartCoroutine(TakeScreenShot());
    }

    IEnumerator TakeScreenShot()
    {
        // Waiting until the frame ends gives the card's new texts and images a frame to update
        // before capture.
        yield return new WaitForEndOfFrame();

        RenderTexture rt = new RenderTexture(Screen.width, Screen.height, 24);
        captureCam.targetTexture = rt;
        captureCam.Render();
        captureCam.targetTexture = null;

        RenderTexture.active = rt;
        // ReadPixels copies from the active RenderTexture, and Apply uploads the copied pixels to
        // the texture.
        capture.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
        capture.Apply();
        Camera.main.targetTexture = null;
        RenderTexture.active = null;
        Destroy(rt);

        gameObject.SetActive(false);
    }

    void Start()
    {
        Core.InGameCollection.capture = this;
        capture = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);

        gameObject.SetActive(false);
    }
}
