/*
 * Asset-menu-creatable data holder for a gradient, an integer size and two flags.
 */
using UnityEngine;
using UnityEngine.Rendering;

[CreateAssetMenu]
public class RampAsset : ScriptableObject
{
    public bool up;
    public Gradient gradient = new Gradient();
    public int size = 16;
    public bool overwriteExisting = true;
}
