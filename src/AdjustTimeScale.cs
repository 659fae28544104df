/*
 * Mouse-wheel control of game speed: each scroll notch steps Time.timeScale by 0.1, rescales the
 * physics step to match, and shows the rounded value on the attached text; quitting restores
 * normal speed.
 */
using System;
using TMPro;
using UnityEngine;

public class AdjustTimeScale : MonoBehaviour
{
    TextMeshProUGUI textMesh;

    void Start()
    {
        textMesh = GetComponent<TextMeshProUGUI>();
    }

    void Update()
    {
        if (Input.GetAxis("Mouse ScrollWheel") > 0f) // Scroll up
        {
            if (Time.timeScale < 1f)
            { 
                Time.timeScale += 0.1f;
            }
            // Scaling the 0.02 step keeps the number of physics steps per real second constant: at
            // scale 0.5 the step is 0.01, still fifty per second.
            Time.fixedDeltaTime = 0.02f * Time.timeScale;

            if (textMesh != null)
            {
                textMesh.text = "Time Scale : " + System.Math.Round(Time.timeScale, 2).ToString();
            }
        }
        else if (Input.GetAxis("Mouse ScrollWheel") < 0f) // Scroll down
        {
            // Subtracts only above 0.15, so the scale bottoms out around 0.1 and never reaches
            // zero.
            if (Time.timeScale > 0.15f)
            {
                Time.timeScale -= 0.1f;
            }
            Time.fixedDeltaTime = 0.02f * Time.timeScale;

            if (textMesh != null)
            {
                textMesh.text = "Time Scale : " + System.Math.Round(Time.timeScale, 2).ToString();
            }
        }
    }

    void OnApplicationQuit()
    {
        Time.timeScale = 1f;
        Time.fixedDeltaTime = 0.02f;
    }
}
