/*
 * Bends the camera's projection by adding lens tilt and shift to a matrix captured once at Start.
 */
using UnityEngine;

public class CameraCorrection : MonoBehaviour {

    Camera cam;

	public Vector2 LensTilt;
    public Vector2 LensShift;

    Matrix4x4 m;

	void Start () 
    {
		cam = GetComponent<Camera>();
        m = cam.projectionMatrix;
    }
	
	// Update is called once per frame
	void Update () 
    {
        m.m30 = LensTilt.x;
        m.m31 = LensTilt.y;
        // Clip space spans two units, so shift is doubled.
        m.m02 = LensShift.x * 2.0f;
        m.m12 = LensShift.y * 2.0f;
        cam.projectionMatrix = m;
	}
}
