/*
 * Drives the title menu. Awake builds the currency, setting, shop, archive and score buttons,
 * instantiates a separate world-select canvas holding two world buttons, and slides that strip so
 * the saved world is centred. Each frame, Update scrolls the rail layers and a parade of unlocked
 * characters, then TouchDetect turns a horizontal drag into a world change that eases into place
 * over several frames. Game.CurrentWorld is the shared index: it positions the strip, picks which
 * world button animates, and picks which button loses raycasts while a shop window is open.
 */
using System.Collections.Generic;
using Core;
using Core.UIs;
using UnityEngine;
using UnityEngine.UI;

public class MenuPanel : BaseUI
{
    public Transform GoldLocate;
    public Transform GemLocate;
    public Transform SettingLocate;
    public Transform ShopLocate;
    public Transform ArchriveLocate;
    public Transform ScoreUsLocate;
    public Transform StartWorldLocate;
    public GameObject DummyPrefabs;
    Button ArchrivementButton;

    public Texture2D ground;

    public GameObject refWorldSelect;

    /// <summary>
    /// Filled in Awake with exactly two buttons, for worlds 1 and 2, so the index is the world
    /// number minus one.
    /// </summary>
    List<WorldButton> allWorldSelect = new List<WorldButton>();

    GameObject MidCanvas;
    /// <summary>
    /// Wrap bound for the character parade: CharSetup builds it up as a negative offset, then turns
    /// it into a positive limit.
    /// </summary>
    private float farX;
    float frontPixel = (1035 / InGameCollection.OnePixel);
    float midPixel = (964.5f / InGameCollection.OnePixel);
    float backPixel = (874.5f / InGameCollection.OnePixel);
    public Transform ParentFrontRail;

    public Transform[] FrontRails;
    public Transform[] MidRails;
    public Transform[] BackRails;

    private List<Transform> allCharMoves = new List<Transform>();

    private bool changeChecker = false;

    public GameObject[] cameraX;

    private enum PointerState : byte
    {
        NONE = 0,
        DOWN = 1,
        HOLD = 2
    }

    bool _CanCtrl = true;
    private PointerState pointer = PointerState.NONE;

    private Vector2 downLocate;
    private float lastLocate;
    private float xAdd = 0;
    /// <summary>
    /// Spacing between world centres, in the same units as the 200 offset, before division by
    /// OnePixel.
    /// </summary>
    private int allFar = 500;
    private int lastWorld = -1;
    private int testTime;

    void Awake()
    {
        MusicAndSound.PlayMusic(InGameCollection.Startup.TitleSong);

        GoldPanel gp = UI.Create(InGameCollection.UIRef.Golds, GoldLocate) as GoldPanel;
        gp.SetBG(true);

        GemPanel gmp = UI.Create(InGameCollection.UIRef.Gems, GemLocate) as GemPanel;
        gmp.SetBG(true);

        UI.Create(InGameCollection.UIRef.SettingButton, SettingLocate);

        ShopButton sp = UI.Create(InGameCollection.UIRef.ShopButton, ShopLocate) as ShopButton;
        sp.type = 0;
        sp.select = 1;
        sp.ChageButtonBG(0);

        ArchriveButton ap = UI.Create(InGameCollection.UIRef.ArchriveButton, ArchriveLocate) as ArchriveButton;
        ArchrivementButton = ap.GetComponent<Button>();

        UI.Create(InGameCollection.UIRef.ScoreUsButton, ScoreUsLocate);

        Game.MoveWorldMenu = false;

        // The strip lives on its own canvas, rendered by the first camera in cameraX; its first
        // child parents the world buttons and is the transform that gets scrolled.
        MidCanvas = Instantiate(refWorldSelect);
        MidCanvas.GetComponent<Canvas>().worldCamera = cameraX[0].GetComponent<Camera>();

        StartWorldLocate = MidCanvas.transform.GetChild(0);

        for (int x = 0; x < 2; x++)
        {
            int worldN = x + 1;
            WorldButton worldButton = UI.Create(InGameCollection.UIRef.WorldButton, StartWorldLocate) as WorldButton;
            worldButton.Setting(worldN);
            allWorldSelect.Add(worldButton);
        }

        //getWorldChoose
        var choose = Game.getWorldChoose();

        // The saved choice is capped at MaxWorld before it becomes CurrentWorld and sets the strip
        // position.
        if (choose > InGameCollection.MaxWorld)
            choose = InGameCollection.MaxWorld;

        Debug.Log("choose" + choose);
        Game.CurrentWorld = choose;

        Vector3 pos = StartWorldLocate.transform.position;
        // Strip x for world n is ((n-1)·-500 - 200) / OnePixel. For world 1 that is -200 /
        // OnePixel and for world 2 it is -700 / OnePixel, so higher worlds slide the strip further
        // left.
        pos.x = (((choose - 1) * -allFar) - 200) / InGameCollection.OnePixel;
        StartWorldLocate.transform.position = pos;

        runWorldAnim();

        // A tutorial state of 0 points the tutorial hand at the first world button.
        if(Game.getTutorState() == 0)
        {
            InGameCollection.Startup.tutor.Turn(true);
            InGameCollection.Startup.tutor.MoveTo(allWorldSelect[0].transform);
            InGameCollection.Startup.tutor.TurnGodHand(true);
        }
    }

    public override void InStart()
    {
        CharSetup();
    }

    /// <summary>
    /// Rebuilds the parade from scratch, so it is safe to call again whenever the roster changes.
    /// Characters in state 1 are placed left of the origin, each 3·OnePixel further than the last.
    /// A character in state 2 is held back, placed at 0 and put first in the list; only the last
    /// such character found is kept.
    /// </summary>
    private void CharSetup()
    {
        // Destroying the previous instances first stops repeated calls from stacking duplicates.
        foreach (var fe in allCharMoves)
        {
            Destroy(fe.gameObject);
        }

        allCharMoves.Clear();



        farX = 0;

        List<CharData> allChar = ConfigReader.GetAllCharDataByOrder(true);

        CharData luckyChar = null;

        for (int x = 0; x < allChar.Count; x++)
        {
            CharData cd = allChar[x];
            GameObject front = null;

            //0 CAN'T this char
            //1 normal
            //2 lucky

            var data = Game.GetCharState(cd.id); 

            if (data == 0)
                continue;
            else if (data == 1)//normal char
            {
                //Init
                front = Instantiate(cd.prefabs);
                front.transform.SetParent(ParentFrontRail);

                //Setting
                var ls = front.transform.localScale;
                ls.z = 10;
                front.transform.localScale = ls;

                PlayerObjects po = front.GetComponent<PlayerObjects>();
                po.SetShadow(true);
                po.SetSortLayer("ui");
                po.SetCameraLayer(13);

                if(data == 2)
                    front.GetComponent<Animator>().Play("lucky");
            }
            else if(data == 2)
            {
                luckyChar = cd;

                continue;
            }

            farX -= (3 * InGameCollection.OnePixel);
            front.transform.localPosition = new Vector2(farX, (1 * InGameCollection.OnePixel));

            allCharMoves.Add(front.transform);
        }

        if(luckyChar != null)
        {
            GameObject front = Instantiate(luckyChar.prefabs);
            front.transform.SetParent(ParentFrontRail);

            //Setting
            var ls = front.transform.localScale;
            ls.z = 10;
            front.transform.localScale = ls;

            PlayerObjects po = front.GetComponent<PlayerObjects>();
            po.SetShadow(true);
            po.SetSortLayer("ui");
            po.SetCameraLayer(13);


            front.GetComponent<Animator>().Play("lucky");

            front.transform.localPosition = new Vector2(0, (1 * InGameCollection.OnePixel));

            allCharMoves.Insert(0, front.transform);
        }

        // Turns the accumulated offset into a positive bound of half the parade length, but never
        // below frontPixel·OnePixel. For example, four normal characters leave farX at
        // -12·OnePixel, so the result is the larger of 6·OnePixel and frontPixel·OnePixel.
        farX = Mathf.Clamp(-farX / 2,
            this.frontPixel * InGameCollection.OnePixel,
            float.MaxValue);
    }

    public void SetEnableArchrivement()
    {
        ArchrivementButton.GetComponent<ArchriveButton>().SignIn();
    }

    /// <summary>
    /// Maps the play mode to the next state before destroying the panel; any other mode leaves
    /// Game.State unchanged.
    /// </summary>
    public void WaitDestroy()
    {
        if (Game.Mode == Core.PlayMode.STAGE)
            Game.State = GameState.SELECT_PLAY;
        else if (Game.Mode == Core.PlayMode.ENDLESS)
            Game.State = GameState.SELECT_COMPETTITIVE;


        Destroy(gameObject);
    }

    void Update()
    {
        // Game.AddChar is a one-shot request; it is cleared after the rebuild so the rebuild runs
        // once.
        if (Game.AddChar)
        {
            CharSetup();
            Game.AddChar = false;
        }

        // Runs on the first frame after a shop window closes. It rebuilds the parade and restores
        // the cameras and the raycasts on the current world button.
        if (changeChecker && Game.shopUI == null)
        {
            CharSetup();

            changeChecker = false;

            foreach (var cm in cameraX)
            {
                cm.SetActive(true);
            }

            int x = Game.CurrentWorld - 1;

            allWorldSelect[x].changeImage.raycastTarget = true;
            allWorldSelect[x].c0.raycastTarget = true;
            allWorldSelect[x].c1.raycastTarget = true;
            allWorldSelect[x].c2.raycastTarget = true;
        }

        // While a shop window is open, this returns early every frame, which freezes the rails,
        // the parade and touch input. changeChecker makes the camera and raycast shutdown happen
        // only once.
        if (Game.shopUI != null)
        {
            if (changeChecker)
                return;

            foreach (var cm in cameraX)
            {
                cm.SetActive(false);
            }

            changeChecker = true;

            // Relies on CurrentWorld being 1 or 2, matching the two entries in allWorldSelect.
            int x = Game.CurrentWorld - 1;

            allWorldSelect[x].changeImage.raycastTarget = false;
            allWorldSelect[x].c0.raycastTarget = false;
            allWorldSelect[x].c1.raycastTarget = false;
            allWorldSelect[x].c2.raycastTarget = false;

            return;
        }

        // Back rails drift left at 30 / OnePixel per second. Once past -backPixel they jump right
        // by 2·backPixel and keep the overshoot, so x = -backPixel - d becomes backPixel - d.
        foreach (var k in BackRails)
        {
            k.position += (Vector3.left * Time.deltaTime) * 30 / InGameCollection.OnePixel;

            if (k.position.x <= -backPixel)
            {
                Vector3 shift = k.position;
                shift.x = backPixel + (shift.x + backPixel);
                k.position = shift;
            }
        }

        // Front rails move right at twice the back-rail speed and wrap the same way around
        // ±frontPixel.
        foreach (var k in FrontRails)
        {
            k.position -= (Vector3.left * Time.deltaTime) * 60 / InGameCollection.OnePixel;
            if (k.position.x >= frontPixel)
            {
                Vector3 shift = k.position;
                shift.x = -frontPixel + (shift.x + -frontPixel);
                k.position = shift;
            }
        }

        // Characters travel with the front rails. Once a character passes farX / OnePixel it is
        // sent to the negative of that bound, and its local z is pinned to 30 every frame.
        foreach (var k in allCharMoves)
        {
            k.position -= (Vector3.left * Time.deltaTime) * 60 / InGameCollection.OnePixel;

            float checkBorden = farX / InGameCollection.OnePixel;

            if (k.position.x >= (checkBorden))
            {
                Vector3 shift = k.position;
                shift.x = -checkBorden;
                k.position = shift;
            }

            Vector3 pos = k.transform.localPosition;
            pos.z = 30;
            k.transform.localPosition = pos;
        }

        TouchDetect();
    }

    /// <summary>
    /// Nothing happens while the tutorial is active. With control allowed and no dialog, a press
    /// records its point and the first held frame only moves to HOLD. Later held frames start a
    /// world drag once the pointer is more than 30 / OnePixel from the press point. During a drag,
    /// each held frame sets xAdd to four times the pointer's x change since the previous frame.
    /// </summary>
    private void TouchDetect()
    {
        if (InGameCollection.Startup.tutor.activated == true)
            return;

        Vector2 mousePosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);

        bool down = Input.GetMouseButtonDown(0);
        bool hold = Input.GetMouseButton(0);
        bool up = Input.GetMouseButtonUp(0);

        // When control is locked after a release, the else branch eases the strip toward the
        // current world's centre instead.
        if (_CanCtrl && Game.curDialog == null)
        {
            if (!Game.MoveWorldMenu)
            {
                if (down)
                {
                    pointer = PointerState.DOWN;
                    downLocate = mousePosition;
                    lastLocate = mousePosition.x;
                }
                else if (hold)
                {
                    if (pointer == PointerState.DOWN)
                    {
                        pointer = PointerState.HOLD;
                    }
                    else if (pointer == PointerState.HOLD)
                    {
                        float move = Vector2.Distance(downLocate, mousePosition);

                        if (move > (30 / InGameCollection.OnePixel))
                        {
                            Game.MoveWorldMenu = true;
                        }
                    }
                }
            }
            else
            {
                if (hold)
                {
                    xAdd = (mousePosition.x - lastLocate) * 4;
                    lastLocate = mousePosition.x;
                }
                else if (up)
                {
                    xAdd = 0;
                    Game.MoveWorldMenu = false;
                    pointer = PointerState.NONE;

                    float worldBorden = (((Game.CurrentWorld - 1) * -allFar) - 200 - 125) / InGameCollection.OnePixel;
                    float worldBordenRight = (((Game.CurrentWorld - 1) * -allFar) - 200 + 125) / InGameCollection.OnePixel;

                    if (StartWorldLocate.transform.position.x < worldBorden)
                        Game.CurrentWorld++;
                    else if (StartWorldLocate.transform.position.x > worldBordenRight)
                        Game.CurrentWorld--;

                    Game.CurrentWorld = Mathf.Clamp(Game.CurrentWorld, 1, 2);

                    _CanCtrl = false;
                }
            }

            if (xAdd != 0)
            {
                // A lerp factor of 0.25 moves the strip a quarter of xAdd per frame.
                float newPosX = StartWorldLocate.transform.position.x + xAdd;
                Vector3 ws = StartWorldLocate.transform.position;
            
                ws.x = Mathf.Lerp(StartWorldLocate.transform.position.x, newPosX, .25f);
                StartWorldLocate.transform.position = ws;

                // Middle rails take the same quarter step, wrap around ±midPixel, and have z fixed
                // at -9.
                foreach (var mid in MidRails)
                {
                    Vector3 np = mid.position;
                    np.x += xAdd;

                    np = Vector2.Lerp(mid.position, np, .25f);

                    if (np.x >= midPixel)
                    {
                        np.x = -midPixel + (np.x + -midPixel);
                    }
                    else if (mid.position.x <= -midPixel)
                    {
                        np.x = midPixel + (np.x + midPixel);
                    }

                    np.z = -9;
                    mid.position = np;
                }
            }
        }
        else
        {
            Vector3 beforeP = StartWorldLocate.transform.position;

            // Target is the same centre formula used in Awake.
            float worldBorden = (((Game.CurrentWorld - 1) * -allFar) - 200) / InGameCollection.OnePixel;

            float move = beforeP.x - worldBorden;

            // Each frame covers 25% of the remaining gap. The mid rails shift by the same fraction
            // of that gap, so they stay in step with the strip.
            float xPosX = Mathf.Lerp(beforeP.x, worldBorden, 0.25f);

            Vector3 ws = beforeP;
            ws.x = xPosX;
            StartWorldLocate.transform.position = ws;

            foreach (var mid in MidRails)
            {
                Vector3 np = mid.position;
                np.x -= move;

                np = Vector2.Lerp(mid.position, np, .25f);

                if (np.x >= midPixel)
                    np.x = -midPixel + (np.x + -midPixel);
                else if (mid.position.x <= -midPixel)
                    np.x = midPixel + (np.x + midPixel);

                np.z = -9;
                mid.position = np;
            }

            // Within 0.001 of the target the snap counts as done: the selected world's button
            // starts its animation and input is unlocked.
            if (Mathf.Abs(ws.x - worldBorden) <= 0.001f)
            {
                runWorldAnim();

                _CanCtrl = true;

                if (lastWorld != Game.CurrentWorld)
                {
                    lastWorld = Game.CurrentWorld;
                }
            }
        }
    }

    /// <summary>
    /// Starts the selection animation on the current world's button and pauses every other button.
    /// </summary>
    private void runWorldAnim()
    {
        int x = Game.CurrentWorld - 1;
        for (int w = 0; w < allWorldSelect.Count; w++)
        {
            if (w == x)
                allWorldSelect[w].RunSelect();
            else
                allWorldSelect[w].PauseAnim();
        }
    }

    static System.Action<Transform> ru;

    /// <summary>
    /// MidCanvas was instantiated on its own rather than under this panel, so it has to be
    /// destroyed explicitly here.
    /// </summary>
    public override void InDestroy()
    {
        Destroy(MidCanvas);
    }

    public void RunTestForAddGold()
    {
    }
}
