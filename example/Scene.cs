using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Core;
using UnityEngine;
using UnityEngine.EventSystems;

// The host's part: builds what the editor's scenes and prefabs would hold, with blank art. The start
// program and the tests hand these to the stand-in's Resources, so the game's own code loads and
// instantiates them.
public static class Scene
{
    static GameObject assets;

    // A prefab as the editor holds it: component T on an object whose serialized fields point at
    // blank children and blank art. It sits under an inactive root, so the template never runs.
    public static T Prefab<T>(string path) where T : Component
    {
        return (T)Prefab(typeof(T), path);
    }

    public static Component Prefab(Type type, string path)
    {
        if (assets == null || !assets)
        {
            assets = new GameObject("Assets");
            assets.SetActive(false);
        }
        GameObject go = Child(assets.transform, Path.GetFileName(path));
        Component c = Add(go, type);
        Wire(c, 2);
        Resources.Supplied[path] = go;
        return c;
    }

    // Every UI prefab named in UIConfig, each carrying the component of the same name.
    public static void SupplyUIs()
    {
        Assembly game = typeof(Game).Assembly;
        foreach (string line in File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Resources/AllConfigs/UIConfig.txt")))
        {
            string id = line.Substring(0, line.IndexOf('='));
            string name = line.Substring(line.IndexOf('"') + 1).TrimEnd('"');
            Type type = game.GetType(name) ?? Toggle4Pause(name);
            string folder = id == "9" ? "Images/UIs/SelectPlay/" + ConfigReader.GetThemeData(Game.CurrentWorld) + "/Prefabs/" : "Prefabs/UIs/";
            Prefab(type, folder + name);
        }
    }

    // The pause panel's toggles are the settings toggles under other prefab names.
    static Type Toggle4Pause(string name)
    {
        return typeof(Game).Assembly.GetType(name.Replace("Pause", "Toggle"));
    }

    // The prefabs First and Startup load, then the scene object that carries First.
    public static GameObject Boot()
    {
        SupplyUIs();
        SoundFXData sound = Prefab<SoundFXData>("Sounds/SoundData");
        sound.AllSound = Enumerable.Range(0, 30).Select(i => new SoundData { Sounds = { new AudioClip() } }).ToList();
        Startup startup = Prefab<Startup>("Startup/GameCamera");
        Add(startup.gameObject, typeof(Camera));
        Prefab<Canvas>("Startup/MainCanvas");
        Prefab<Canvas>("Startup/SplashCanvas");
        Transform title = Prefab<Canvas>("Startup/StageTitleCanvas").transform;
        Wire(Child(title, "StageTitle").AddComponent<StartStageComponent>(), 1);
        Transform tutorial = Prefab<Canvas>("Startup/TutorialCanvas").transform;
        TutorialComponent tutor = Child(Child(tutorial, "Overlay").transform, "Tutor").AddComponent<TutorialComponent>();
        Wire(tutor, 1);
        tutor.mover.gameObject.AddComponent<Canvas>();
        tutor.gameObject.SetActive(false);
        // What the prefabs hold beyond their wired fields: the dialog's buttons, the menu's world
        // strip and every character's body.
        DialogPanel dialog = ((GameObject)Resources.Supplied["Prefabs/UIs/DialogPanel"]).GetComponent<DialogPanel>();
        dialog.YesButtonObj.AddComponent<UnityEngine.UI.Button>();
        dialog.NoButtonObj.AddComponent<UnityEngine.UI.Button>();
        GameObject strip = ((GameObject)Resources.Supplied["Prefabs/UIs/MenuPanel"]).GetComponent<MenuPanel>().refWorldSelect;
        strip.AddComponent<Canvas>();
        Child(strip.transform, "Worlds");
        foreach (CharData c in ConfigReader.GetAllCharData())
        {
            PlayerObjects body = Prefab<PlayerObjects>("Prefabs/Chars/" + c.folder + "/char");
            body.name = c.folder;
            body.shadow.AddComponent<SpriteRenderer>();
            body.gameObject.AddComponent<Animator>();
            body.gameObject.AddComponent<PolygonCollider2D>();
        }
        new GameObject("EventSystem").AddComponent<EventSystem>();
        GameObject first = new GameObject("First");
        first.AddComponent<First>();
        return first;
    }

    static GameObject Child(Transform parent, string name)
    {
        var go = new GameObject(name);
        go.AddComponent<RectTransform>();
        go.transform.SetParent(parent);
        return go;
    }

    static Component Add(GameObject go, Type type)
    {
        return (Component)typeof(GameObject).GetMethod("AddComponent").MakeGenericMethod(type).Invoke(go, null);
    }

    // Fills the component's empty serialized fields: objects, transforms and components get a child
    // of their own (the game's components wired in turn), art gets a blank asset, arrays ten of each.
    static void Wire(Component c, int depth)
    {
        for (Type t = c.GetType(); t != typeof(MonoBehaviour) && t != null; t = t.BaseType)
        {
            foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (f.GetValue(c) != null || !(f.IsPublic || f.IsDefined(typeof(SerializeField))))
                    continue;
                Type type = f.FieldType.IsArray ? f.FieldType.GetElementType() : f.FieldType;
                if (!typeof(UnityEngine.Object).IsAssignableFrom(type))
                    continue;
                if (f.FieldType.IsArray)
                {
                    Array a = Array.CreateInstance(type, 10);
                    for (int i = 0; i < 10; i++)
                        a.SetValue(Make(c, f.Name + i, type, depth), i);
                    f.SetValue(c, a);
                }
                else
                    f.SetValue(c, Make(c, f.Name, type, depth));
            }
        }
    }

    static UnityEngine.Object Make(Component owner, string name, Type type, int depth)
    {
        if (!typeof(Component).IsAssignableFrom(type) && type != typeof(GameObject))
            return (UnityEngine.Object)Activator.CreateInstance(type);
        GameObject go = Child(owner.transform, name);
        if (type == typeof(GameObject))
            return go;
        if (typeof(Transform).IsAssignableFrom(type))
            return go.transform;
        Component c = Add(go, type == typeof(Component) || type == typeof(Behaviour) ? typeof(UnityEngine.UI.Image) : type);
        if (c is UnityEngine.UI.Selectable s)
            s.image = go.AddComponent<UnityEngine.UI.Image>();
        if (depth > 0 && type.Assembly == typeof(Game).Assembly)
            Wire(c, depth - 1);
        return c;
    }
}
