/*
 * Copies the inspector-set fog end distance and fog color into the global render settings every
 * frame.
 */
using UnityEngine;

public class Credits : MonoBehaviour
{
    public float FogEnd;

    public Color FogColor;

    private void Update()
    {
        RenderSettings.fogEndDistance = FogEnd;
        RenderSettings.fogColor = FogColor;
    }
}
