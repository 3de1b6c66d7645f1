using UnityEngine;

/// <summary>
/// context: store each theme data
/// </summary>

public class ThemeData : MonoBehaviour
{
    /// <summary>
    /// Theme assets for this scene object.
    /// </summary>
    public Core.Theme data;
}
