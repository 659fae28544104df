/*
 * Sensitivity held in memory for the session; SettingsController writes it and PlayerMovement
 * reads it every frame.
 */
using UnityEngine;

public static class PlayerPreferencesHandler
{
    public static float sensitivity = 2f;
}
