/*
 * Applies the inspector fog color and distances (x start, y end) once at scene start.
 */
using UnityEngine;

public class WinterSettings : MonoBehaviour 
{
    public Color fogcolor;
    public Vector2 fogDistance;
    void Start()
    {
        RenderSettings.fogColor = fogcolor;
        RenderSettings.fogEndDistance = fogDistance.y;
        RenderSettings.fogStartDistance = fogDistance.x;

    }
}
