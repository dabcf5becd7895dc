/*
 * Shows a smoothed frame time and frame rate on screen and handles a few keys: U toggles the
 * readout, a touch start or L reloads the player, and Escape quits.
 */
using UnityEngine;

public class FPSDisplay : MonoBehaviour
{
    float deltaTime = 0.0f;
    /// <summary>
    /// Counts down by one per frame from 100; on reaching 10 it is set to -1, which no branch
    /// changes afterwards.
    /// </summary>
    private int frameCount = 100;
    private bool GuiEnable = true;
    public monoflow.MPMP player;

    GUIStyle gs = new GUIStyle();

    void Start()
    {

    }

    void Update()
    {
        if (frameCount == 10)
        {
            frameCount = -1;
        }
        else if (frameCount > 0 && frameCount <= 200)
        {
            frameCount--;
        }
        else
        {

        }
        // Moves the average 10% toward the latest frame time: from 0.020 with a 0.030 frame it
        // becomes 0.021.
        deltaTime += (Time.deltaTime - deltaTime) * 0.1f;
        if (Input.GetKeyDown("u"))
        {
            GuiEnable = !GuiEnable;
        }
        //用此方式來重新播放video，主要是手機重開後會無法正常播放
        if ((Input.touchCount > 0 && Input.touches[0].phase == TouchPhase.Began) || Input.GetKeyDown(KeyCode.L))
        {
            player.Load();
        }

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Application.Quit();
        }
    }

    void OnGUI()
    {
        if (GuiEnable)
        {
            // An average of 0.020 seconds shows as "20.0 ms (50 fps)".
            float msec = deltaTime * 1000.0f;
            float fps = 1.0f / deltaTime;
            string text = string.Format("{0:0.0} ms ({1:0.} fps)", msec, fps);
            gs.fontSize = 22;
            gs.normal.textColor = Color.white;
            GUI.Label(new Rect(50, 50, 200, 50), text, gs);
            text = string.Format("Resolution = {0:0.} X {1:0.}", Screen.width, Screen.height);
        }
    }
}
