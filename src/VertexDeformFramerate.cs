/*
 * Steps a material's time-offset shader values through three random points at a fixed low rate,
 * independent of game time scale. On quit it also writes the screen resolution and fullscreen
 * entries to PlayerPrefs.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class VertexDeformFramerate : MonoBehaviour
{
    public int FrameRate = 8;

    public int AmountOfFrames = 3;

    Vector2 TempValues, Values1, Values2, Values3;

    Vector2[] Values;

    public Material FauxFixeMaterial;

    int Current;

    float t;

    /// <summary>
    /// Sets the stored resolution to 300 by 300 and the fullscreen-mode entry to 0 when the
    /// application quits.
    /// </summary>
    private void OnApplicationQuit()
    {
        PlayerPrefs.SetInt("Screenmanager Resolution Width", 300);
        PlayerPrefs.SetInt("Screenmanager Resolution Height", 300);
        PlayerPrefs.SetInt("Screenmanager Is Fullscreen mode", 0);
    }

    // Use this for initialization
    void Start ()
    {
        // Three offsets are picked once at start, each inside the unit circle, and then reused in
        // a loop.
        Values1 = Random.insideUnitCircle;
        Values2 = Random.insideUnitCircle;
        Values3 = Random.insideUnitCircle;
    }
	
	// Update is called once per frame
	void Update ()
    {
        // With FrameRate 8 the threshold is 0.125 seconds; if FrameRate is 0 the threshold is
        // infinite, so the shader is never updated.
        if(t >= (1f/FrameRate))
        {
            UpdateShader();
            // Resetting to 0 drops any time beyond the threshold, so steps can fall slightly below
            // the target rate.
            t = 0;
        }

        // Unscaled time keeps the stepping going even when the time scale is 0.
        t += Time.unscaledDeltaTime;
    }

    private void UpdateShader()
    {
        // Current cycles 0, 1, 2, applying Values2, Values3 and then Values1 before wrapping back
        // to 0.
        if (Current == 0)
        {
            FauxFixeMaterial.SetFloat("_TimeOffset_x", Values2.x);
            FauxFixeMaterial.SetFloat("_TimeOffset_y", Values2.y);

            Current++;
        }
        else if(Current == 1)
        {
            FauxFixeMaterial.SetFloat("_TimeOffset_x", Values3.x);
            FauxFixeMaterial.SetFloat("_TimeOffset_y", Values3.y);

            Current++;
        }
        else
        {
            FauxFixeMaterial.SetFloat("_TimeOffset_x", Values1.x);
            FauxFixeMaterial.SetFloat("_TimeOffset_y", Values1.y);
            Current = 0;
        }
    }
}
