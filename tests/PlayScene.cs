using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Blocks.Obstruct;
using Core;
using Core.UserData;
using UnityEngine;
using UnityEngine.UI;

// The play scene: what the stage's prefabs and assets hold beyond Scene.Boot, and the player's
// moves, made as the engine would make them.
public static class PlayScene
{
    static GameObject Template(string name)
    {
        return (GameObject)Resources.Supplied["Prefabs/UIs/" + name];
    }

    // Boots to the menu. Beyond Scene.Boot: the world theme (a block shape for every cell pattern a
    // piece can take), the effects the stage loads once, the screens' buttons, toggles and texts,
    // and hidden what the prefabs keep hidden. Panel fields that Scene wires with
    // a live panel of their own are switched off.
    public static MenuPanel Boot()
    {
        Scene.Boot();
        ThemeData theme = Scene.Prefab<ThemeData>("Prefabs/Themes/" + ConfigReader.GetThemeData(1));
        theme.data = new Theme { themeSong = new AudioClip() };
        for (int mask = 1; mask < 1 << 16; mask++)
        {
            List<int> cells = Enumerable.Range(0, 16).Where(i => (mask >> i & 1) == 1).ToList();
            if (cells.Count <= 5 && cells.Min(i => i % 4) == 0 && cells.Min(i => i / 4) == 0)
                theme.data.blocks.Add(new BlockData { locates = cells.Select(i => new Vector2(i % 4, -(i / 4))).ToList(), material = new Material() });
        }
        InGameCollection.touchParticle = Fx("Prefabs/FXs/touchPar");
        InGameCollection.BoxParticle = Fx("Prefabs/FXs/NormalBlockActivate");
        InGameCollection.StarParticle = Fx("Prefabs/FXs/GetStarBlock");
        InGameCollection.GetStarParticle = Fx("Prefabs/FXs/GetStar");
        InGameCollection.BombParticle = Fx("Prefabs/FXs/BombActivate");
        InGameCollection.CharWin = Fx("Animation/Chars_win/Char win");
        InGameCollection.PowerDown = Fx("Prefabs/FXs/star_dust");

        StagePlayButton stage = ((GameObject)Resources.Supplied["Images/UIs/SelectPlay/" + ConfigReader.GetThemeData(1) + "/Prefabs/StagePlayButton"]).GetComponent<StagePlayButton>();
        for (int i = 0; i < 3; i++)
            Hide(stage.stars[i] = new GameObject("star" + i)).transform.SetParent(stage.transform);
        Hide(Template("PlayPanel").GetComponent<PlayPanel>().Star).AddComponent<Image>();
        Template("WorldPlayPanel").GetComponent<WorldPlayPanel>().comPlay.gameObject.AddComponent<Animator>();
        Template("GoldPanel").GetComponent<GoldPanel>().cImage.sprite = new Sprite();
        foreach (string toggle in new[] { "MusicPause", "SoundPause", "VibratePause" })
            Template(toggle).AddComponent<Toggle>();
        Hide(Template("PausePanel").GetComponent<PausePanel>().pp.gameObject);
        PauseButton pause = Template("PauseButton").GetComponent<PauseButton>();
        Hide(pause.pp.gameObject);
        pause.gameObject.AddComponent<Button>();
        EndGamePanel end = Template("EndGamePanel").GetComponent<EndGamePanel>();
        end.AddGoldOriginal.AddComponent<Text>();
        foreach (GameObject hidden in end.allGrads.Concat(new[] { end.Fail, end.NextEnabler }))
            Hide(hidden);
        ItemShopPanel shop = Template("ItemShopPanel").GetComponent<ItemShopPanel>();
        foreach (Transform button in new[] { shop.playBut, shop.buyBut, shop.menuBut.transform })
            button.gameObject.AddComponent<Button>();
        Template("CarrySlot").AddComponent<Toggle>();
        ItemSlot slot = Template("ItemSlot").GetComponent<ItemSlot>();
        Hide(slot.target.gameObject);
        slot.gameObject.AddComponent<Toggle>();
        Hide(Template("ShopPanel").GetComponent<ShopPanel>().noadsSlot.shop.gameObject);
        Hide(Template("ShopSlot").GetComponent<ShopSlot>().shop.gameObject);
        Template("InGameGainScore").AddComponent<Shadow>();
        Template("InGameGainScore").AddComponent<Outline>();

        // A launch starts with no stage in play and the camera on the top row.
        Stage.ObstructBlocks.Clear();
        ((IDictionary)typeof(Stage).GetField("TypeInBlock", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
        Engine.Run(120);
        LockCamera.ToReset();
        return (MenuPanel)Game.curUI;
    }

    static GameObject Hide(GameObject go)
    {
        go.SetActive(false);
        return go;
    }

    static GameObject Fx(string path)
    {
        ParticleComponent fx = Scene.Prefab<ParticleComponent>(path);
        fx.gameObject.AddComponent<ParticleSystem>();
        return fx.gameObject;
    }

    // World 1's button on the menu, through its fade to the stage list.
    public static WorldPlayPanel Worlds()
    {
        Boot().StartWorldLocate.GetChild(0).GetComponent<WorldButton>().PlayThisWorld();
        Engine.Run(120);
        return (WorldPlayPanel)Game.curUI;
    }

    public static StagePlayButton Button(int part)
    {
        return ((WorldPlayPanel)Game.curUI).StageStorage.GetChild(part - 1).GetComponent<StagePlayButton>();
    }

    // Presses the stage's button on world 1's stage list; from tutorial step 3 on it opens the item
    // shop, whose play leads on.
    public static void Story(int part)
    {
        Worlds();
        Button(part).StartGame();
        Engine.Run(120);
        if (Game.curOptionUI is ItemShopPanel shop && shop != null)
            shop.Play();
        Wait();
    }

    // The challenge button on the stage list (booted to it when none is given), then the item
    // shop's play.
    public static void Challenge(WorldPlayPanel list = null)
    {
        (list ?? Worlds()).Play();
        Engine.Run(120);
        ((ItemShopPanel)Game.curOptionUI).Play();
        Wait();
    }

    // The item shop's one-second slide-out when it is up, the fade into the stage, then the end of
    // the stage title's intro.
    public static void Wait()
    {
        if (Game.curOptionUI is ItemShopPanel shop && shop != null)
            Engine.Run(61);
        Engine.Run(90);
        if (Game.curUI is PlayPanel)
            InGameCollection.Startup.stageTitleUI.QuickPlay();
    }

    // The first block of exactly this kind.
    public static T Block<T>() where T : Obstruct
    {
        return (T)Stage.ObstructBlocks.Values.First(b => b.GetType() == typeof(T));
    }

    // The player falls to the row, one row a frame.
    public static void FallTo(int row)
    {
        Transform player = Stage.PlayerBlocks.obj.transform;
        while (-player.position.y < row)
        {
            player.position = new Vector3(0, player.position.y - 1, 10);
            Engine.Step();
        }
    }

    // The player falls off the side and on, below the camera's row, as a lost run does.
    public static ChoicePanel FallOff()
    {
        Transform player = Stage.PlayerBlocks.obj.transform;
        player.position = new Vector3(10, player.position.y, 10);
        Engine.Step();
        player.position = new Vector3(10, player.position.y - 20, 10);
        Engine.Step();
        return Game.curRevive;
    }

    // The player lands on the floor (its trigger tells the ground), and the fade leads to the
    // results.
    public static void Land()
    {
        Engine.FindComponents<GroundComponent>().Single().otherEnd();
        Engine.Run(300);
    }

    public static ChoiceButton Choice(int i)
    {
        return Game.curRevive.ButtonLocate.GetChild(i).GetComponent<ChoiceButton>();
    }
}
