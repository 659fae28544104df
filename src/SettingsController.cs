/*
 * UI callbacks that set fullscreen mode and store mouse sensitivity in the shared static setting.
 */
using UnityEngine;

public class SettingsController : MonoBehaviour
{
    public void SetFullscreen(bool value)
    {
        Screen.fullScreen = value;
    }

    public void SetSensitivity(float value)
    {
        PlayerPreferencesHandler.sensitivity = value;
    }
}
