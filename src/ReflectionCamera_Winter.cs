/*
 * Renders a mirrored view into an assigned texture for the reflection material, using its own fog
 * during its render.
 */
using UnityEngine;

public class ReflectionCamera_Winter : MonoBehaviour 
{
    public Material ReflectionMaterial;
	public RenderTexture renderTexture;

    public Vector2 RenderTextureSize;

	Vector2 fogDistances;
	Camera cam;
	bool fog;
	Color fogColor;

    public Vector2 NewDistances;
    public Color NewColor;

    void Start()
    {
        cam = GetComponent<Camera>();
		cam.targetTexture = renderTexture;

		ReflectionMaterial.mainTexture = renderTexture;
    }

	void OnPreRender()
	{
        // Mirrors the main camera's view direction across the horizontal plane. For example,
        // forward (0, -0.5, 0.87) becomes (0, 0.5, 0.87). Position is left unchanged.
        transform.forward = Vector3.Reflect(Camera.main.transform.forward, Vector3.up);
        fog = RenderSettings.fog;
		fogColor = RenderSettings.fogColor;
		fogDistances = new Vector2(RenderSettings.fogStartDistance, RenderSettings.fogEndDistance);

		RenderSettings.fog = true;
		RenderSettings.fogStartDistance = NewDistances.x;
		RenderSettings.fogEndDistance = NewDistances.y;
		RenderSettings.fogColor = NewColor;
	}

	/// <summary>
	/// This puts back the values saved in OnPreRender, so other cameras keep the scene fog.
	/// </summary>
	void OnPostRender()
	{
		RenderSettings.fogStartDistance = fogDistances.x;
		RenderSettings.fogEndDistance = fogDistances.y;
		RenderSettings.fogColor = fogColor;
		RenderSettings.fog = fog;
	}
}
