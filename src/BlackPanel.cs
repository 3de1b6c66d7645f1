/*
 * Drives a full-screen overlay image that fades between transparent and opaque, firing events at
 * the end of each fade. The SetFade overloads load the start color, direction and duration, and
 * Update moves the color toward the target each frame. When a fade-in finishes, FadeChange runs
 * once; in auto mode a fade-out is then queued, and the panel pauses until an EndAction reports
 * FinishTime. When a fade-out finishes, the panel deactivates and FadeEnd runs once. During a
 * fade-in the music volume can follow the fade.
 */
using UnityEngine;
using UnityEngine.UI;
using Core.UIs;

public class BlackPanel : BaseUI
{
    public delegate void ChangeEvent();

    /// <summary>
    /// Raised once when a fade-in completes, then cleared, so handlers must be re-added for each
    /// transition.
    /// </summary>
    public event ChangeEvent FadeChange;
    public event ChangeEvent FadeEnd;

    #region Paramater

    public GameObject thisImageObj;
    public Image thisImage;

    private bool fadeIn;
    private Color curColor;

    public Transform xCanvas;

    private bool isChange;
    private bool isAuto;
    private bool pause;

    //var[0] = time
    //var[1] = setting time    
    private float[] fadeTime = new float[2];
    /// <summary>
    /// Duration in seconds that the auto overloads use for both the fade-in and the queued
    /// fade-out.
    /// </summary>
    private float fadeDefault = 0.5f;

    /// <summary>
    /// Both colors are white and differ only in alpha, so the fade changes transparency but not
    /// tint.
    /// </summary>
    private static Color outColor = new Color(1, 1, 1, 0);
    private static Color inColor = new Color( 1, 1, 1, 1);

    #endregion

    public void ResetFadeChange()
    {
        FadeChange = null;
    }

    public void ResetFadeEnd()
    {
        FadeEnd = null;
    }

    /// <summary>
    /// True while a FadeEnd handler is still waiting for a fade-out to finish.
    /// </summary>
    public bool CheckEndFade()
    {
        return (FadeEnd != null);
    }


    #region Prepare

    private void Set2Black()
    {
        thisImage.sprite = null;
        thisImage.color = Color.black;
        isChange = true;
    }

    /// <summary>
    /// Destroys the current Image component and its object before cloning refImage under xCanvas,
    /// centered, at unit scale and fully transparent.
    /// </summary>
    private void SetImage(Image refImage)
    {
        if (thisImage != null)        
            Destroy(thisImage);
        
        //刪方塊
        if(thisImageObj != null)        
            Destroy(thisImageObj);        
        
        // With a null reference the old image is already destroyed and thisImage is left as a
        // destroyed reference.
        if (refImage == null)
            return;        

        //更改與創造
        thisImageObj =
            Instantiate(refImage.gameObject);

        //層級設定
        thisImageObj.transform.SetParent(xCanvas);

        //位置設定
        thisImageObj.transform.localPosition = Vector2.zero;
        thisImageObj.transform.localScale = Vector3.one;
        thisImage = thisImageObj.GetComponent<Image>();

        //設定初始
        thisImage.raycastTarget = true;
        thisImage.color = outColor;

        thisImage.gameObject.layer = 14;

        isChange = true;
    }

    #endregion

    #region Control Function        

    public void Active(bool isActive)
    {
        this.gameObject.SetActive(isActive);
    }

    public bool Activated
    {
        get
        {
            return this.gameObject.activeSelf;
        }
    }

    #endregion

    /// <summary>
    /// Auto fade-in from the current color, using the image that is already set.
    /// </summary>
    public void SetFade()
    {        
        curColor = thisImage.color;
        fadeIn = true;

        fadeTime[0] = 0;
        fadeTime[1] = fadeDefault;

        Active(true);

        isAuto = true;
    }

    /// <summary>
    /// Replaces the image and always starts from transparent, whatever color the clone had.
    /// </summary>
    public void SetFade(Image refImage)
    {
        SetImage(refImage);
        curColor = outColor;
        fadeIn = true;

        fadeTime[0] = 0;
        fadeTime[1] = fadeDefault;

        Active(true);

        isAuto = true;
    }

    public void SetFade(Image refImage, Sprite sp)
    {
        SetImage(refImage);
        thisImage.sprite = sp;
        curColor = outColor;
        fadeIn = true;

        fadeTime[0] = 0;
        fadeTime[1] = fadeDefault;

        Active(true);

        isAuto = true;
    }

    /// <summary>
    /// Manual fade with no follow-up fade-out; a fade-out only deactivates the panel when it
    /// finishes.
    /// </summary>
    public void SetFade(bool isFadeIn, float time)
    {
        isAuto = false;
        curColor = thisImage.color;
        fadeIn = isFadeIn;

        fadeTime[0] = 0;
        fadeTime[1] = time;

        if (fadeIn)
            Active(true);

        // A zero duration snaps to the final color at once, and fadeTime[1] stays 0, so Update
        // never runs and neither event fires.
        if(time == 0)
        {
            Active(fadeIn);
            if (fadeIn)
                thisImage.color = inColor;
            else
                thisImage.color = outColor;
            
        }
    }

    #region Unity Mission

    private void Awake()
    {
        curColor = thisImage.color;
    }

    private void Update()
    {
        // fadeTime[1] equal to 0 marks the panel as idle; pause holds it after a fade-in.
        if(!pause && fadeTime[1] != 0 && thisImage != null)
        {
            fadeTime[0] += Time.deltaTime;

            // Progress ratio; with 0.5 s, after 0.25 s it is 0.5 and the color is halfway.
            float getTime = fadeTime[0] / fadeTime[1];

            thisImage.color = Color.Lerp(curColor, fadeIn ? inColor : outColor, getTime);

            // The music fades only during fade-ins and only while isMusicFadeOut is set.
            if (fadeIn && Core.MusicAndSound.MusicSource != null)
            {
                if(Core.MusicAndSound.isMusicFadeOut)
                    Core.MusicAndSound.MusicSource.volume = 
                        (1 - getTime);
            }
                
            if (fadeTime[0] >= fadeTime[1])
            {
                // Zeroing the duration stops further updates unless a new SetFade call starts
                // another fade.
                fadeTime[1] = 0;

                if (!fadeIn)
                {
                    Active(false);
                    if (FadeEnd != null) {
                        FadeEnd();

                        FadeEnd = null;
                    }
                }
                else
                {
                    //換場景                    
                    if (FadeChange != null) {
                        FadeChange();

                        FadeChange = null;

                        // This sets up the fade-out before pause is set, so the fade-out starts
                        // once ContinueTime clears the pause.
                        if(isAuto)
                            SetFade(false, fadeDefault);                        
                    }

                    //等待判定
                    pause = true;

                    Core.EndAction eA = new Core.EndAction();
                    eA.FinishTime += ContinueTime;
                    eA.Wait(null);

                    //清除音量問題
                    if(Core.MusicAndSound.isMusicFadeOut)
                        Core.MusicAndSound.isMusicFadeOut = false;
                }
            }
        }
    }

    /// <summary>
    /// FinishTime callback from the EndAction that lets Update resume the queued fade.
    /// </summary>
    void ContinueTime(object p)
    {
        pause = false;
    }

    #endregion
}
