/*
 * Shows the shared debug strings in a Text and keeps the canvas bound to the main camera.
 */
using UnityEngine;
using UnityEngine.UI;

public class DebugSetting : MonoBehaviour
{
    public Text t;
    Canvas canvas;

    void Awake()
    {
        Core.InGameCollection.enableDebuger = true;

        // Removed in OnDestroy so that a destroyed object is not called.
        Core.InGameCollection.AddDebugEvent += SetUpdate;

        canvas = GetComponent<Canvas>();

    }

    void SetUpdate()
    {
        // The text is rebuilt on every event, one string per line.
        t.text = string.Empty;

        foreach (var item in Core.InGameCollection.StrDebuger)
        {
            t.text += item + "\n";
        }
    }

    void Update()
    {
        // Camera.main is assigned once it is available, and again if the assigned camera is lost.
        if (canvas.worldCamera != null)
        {
            return;
        }
        canvas.worldCamera = Camera.main;
    }

    void OnDestroy()
    {
        Core.InGameCollection.AddDebugEvent -= SetUpdate;
    }
}
