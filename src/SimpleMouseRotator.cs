/*
 * Yaws this object about its own vertical axis from the bound rotate input, easing each frame's
 * step. It stops while the options report a pause.
 */
using UnityEngine;

public class SimpleMouseRotator : MonoBehaviour 
{
    public ControlBindings currentBindings;

    private float CurrentAngle,
                  OldAngle,
                  LerpAngle;
                           
    private float RotationSpeed = 5.0f;

    [HideInInspector]
    public bool GamePaused = false;

    public PlayerMovement playermovement;
    public InGameOptions options;

    void Start()
    {
        options = FindObjectOfType<InGameOptions>();

        playermovement = FindObjectOfType<PlayerMovement>();
        currentBindings = playermovement.playerBindings;
    }

    public void SetRotationSpeed()
    {
        // Scales the saved preference by 5, defaulting to 5. Until this is called, the initial 5
        // applies.
        RotationSpeed = PlayerPrefs.GetFloat("RotationSpeed", 1.0f) * 5.0f;
    }

    void Update()
    {
        if (options != null)
        {
            if (options.GamePaused)
            {
                return;
            }
        }

        CurrentAngle = currentBindings.RotateCamera;
        // Eases the step from last frame's step toward the input. At speed 5 and 0.02-second
        // frames, input 10 gives steps of 1 degree, then 1.9.
        LerpAngle = Mathf.LerpAngle(OldAngle, CurrentAngle, Time.deltaTime * RotationSpeed);
        transform.RotateAround(transform.position, Vector3.up, LerpAngle);
        OldAngle = LerpAngle;
    }
}
