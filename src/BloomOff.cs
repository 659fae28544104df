/*
 * Turns off the Bloom override in the assigned volume's profile once at start, and logs an error
 * if the volume is unset or its profile has no Bloom.
 */
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;

public class BloomOff : MonoBehaviour {
    private Bloom bloom;
    public Volume volume;
    void Start()
    {
        if (volume != null && volume.profile.TryGet<Bloom>(out bloom))
        {
            bloom.active = false;
        }
        else
        {
            Debug.LogError("No Bloom found in the assigned Volume profile!");
        }
    }
}
