using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// context: store sounds to list
/// </summary>

public class SoundFXData : MonoBehaviour
{
    /// <summary>
    /// List of named sound groups.
    /// </summary>
    public List<Core.SoundData> AllSound;
}
