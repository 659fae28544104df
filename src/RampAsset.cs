using System;
using UnityEngine;
using UnityEngine.Rendering;

/// <summary>
/// CreateAssetMenu lets ramp assets be created from the editor's Create menu.
/// </summary>
[CreateAssetMenu]
public class RampAsset : ScriptableObject
{
    public bool up;
    public Gradient gradient = new Gradient();
    public Int32 size = 16;
    public Boolean overwriteExisting = true;
}
