/*
 * Escape toggles a pause: time scale goes to 0, the menu shows and the cursor is freed and
 * visible, and a second press reverses all of it.
 */
using UnityEngine;

public class MenuOpenScript : MonoBehaviour
{
    public bool gamePaused = false;
    public GameObject menu;

    private void Update()
    {
        // Update still runs at time scale 0, so Escape keeps working while paused.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (!gamePaused)
            {
                gamePaused = true;
                Time.timeScale = 0;
                menu.SetActive(true);
                Cursor.lockState = CursorLockMode.None;
                Cursor.visible = true;
            }
            else
            {
                gamePaused = false;
                Time.timeScale = 1;
                menu.SetActive(false);
                Cursor.lockState = CursorLockMode.Locked;
                Cursor.visible = false;
            }
        }
    }
}
