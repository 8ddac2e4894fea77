/*
 * Renders a reflection into a scaled render texture, which is fed to the reflection material.
 * During this camera's render only, it swaps in its own fog.
 */
using UnityEngine;

public class ReflectionCamera : MonoBehaviour 
{
    public Material ReflectionMaterial;
    public Vector2 RenderTextureSize;

	Vector2 fogDistances;
	Camera cam;
	bool fog;
	Color fogColor;

    public Vector2 NewDistances;
    public Color NewColor;

    void Awake()
    {
        cam = GetComponent<Camera>();
        // A new texture is built when none is usable or its size differs from the screen.
        if (cam.targetTexture == null || !cam.targetTexture.IsCreated() || cam.targetTexture.width != Screen.width || cam.targetTexture.height != Screen.height)
        {
            cam.targetTexture = null;
            // Sized as a fraction of the screen with a 16-bit depth buffer. For example, 1920×1080
            // at (0.5, 0.5) gives 960×540.
            cam.targetTexture = new RenderTexture(Mathf.FloorToInt(Screen.width * RenderTextureSize.x), Mathf.FloorToInt(Screen.height * RenderTextureSize.y), 16);
            cam.targetTexture.wrapMode = TextureWrapMode.Clamp;
            cam.targetTexture.Create();

            // The material is only pointed at the texture when a new one is made.
            ReflectionMaterial.mainTexture = cam.targetTexture;
        }
    }

    void OnDestroy()
    {
        // The camera's texture is released with it, so reloading the scene does not pile textures up.
        cam.targetTexture.Release();
    }

	void OnPreRender()
	{
		// The scene fog is saved before being overwritten, so OnPostRender can restore it for the
		// other cameras.
		fog = RenderSettings.fog;
		fogColor = RenderSettings.fogColor;
		fogDistances = new Vector2(RenderSettings.fogStartDistance, RenderSettings.fogEndDistance);

		RenderSettings.fog = true;
		RenderSettings.fogStartDistance = NewDistances.x;
		RenderSettings.fogEndDistance = NewDistances.y;
		RenderSettings.fogColor = NewColor;
	}

	void OnPostRender()
	{
		RenderSettings.fogStartDistance = fogDistances.x;
		RenderSettings.fogEndDistance = fogDistances.y;
		RenderSettings.fogColor = fogColor;
		// Restored in full so the swapped fog never leaks outside this camera's render.
		RenderSettings.fog = fog;
	}
}
