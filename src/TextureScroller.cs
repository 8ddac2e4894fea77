/*
 * Scrolls the material's main texture offset along Direction at speed units per second.
 */
using UnityEngine;

public class TextureScroller : MonoBehaviour 
{
    public Vector2 Direction;
    public Material material;
    public float speed = 1.0f;

    void Update()
    {
        material.mainTextureOffset += Direction * Time.deltaTime * speed;

        // Example: 0.98 plus a step of 0.05 gives 1.03, which is reset to 0.
        if (material.mainTextureOffset.x >= 1)
            material.mainTextureOffset = new Vector2(0, material.mainTextureOffset.y);

        if (material.mainTextureOffset.y >= 1)
            material.mainTextureOffset = new Vector2(material.mainTextureOffset.x, 0);
    }
}
