/*
 * Draws a smoothed frame time and FPS label in the top-left corner, survives scene loads, and lets
 * the G key toggle slow motion.
 */
using UnityEngine;

public class FPSDisplay : MonoBehaviour
{
    float deltaTime = 0.0f;
    bool SwitchPause =  false;

    void Start()
    {
        DontDestroyOnLoad(gameObject);
    }

    void Update()
    {
        if ((Input.GetKeyUp(KeyCode.G)))
        {
            // SwitchPause starts false, so the first release of G sets normal speed and the second
            // slows time to 5%.
            if(SwitchPause)
            {
                Time.timeScale = 0.05f;
            }
            else
            {
                Time.timeScale = 1.0f;
            }
            SwitchPause = !SwitchPause;
        }
        // Exponential moving average: each frame moves the estimate 10% toward the latest frame
        // time, which damps spikes.
        deltaTime += (Time.deltaTime - deltaTime) * 0.1f;
    }

    void OnGUI()
    {
        int w = Screen.width, h = Screen.height;

        GUIStyle style = new GUIStyle();

        Rect rect = new Rect(0, 0, w, h * 2 / 100);
        style.alignment = TextAnchor.UpperLeft;
        // Font size is 2% of screen height in integer math, for example 1080 * 2 / 100 = 21.
        style.fontSize = h * 2 / 100;
        style.normal.textColor = new Color(0.0f, 0.0f, 0.5f, 1.0f);
        float msec = deltaTime * 1000.0f;
        float fps = 1.0f / deltaTime;
        string text = string.Format("{0:0.0} ms ({1:0.} fps)", msec, fps);
        GUI.Label(rect, text, style);
    }
}
