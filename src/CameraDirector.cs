/*
 * Steers the camera toward a point between the player and partner, holding its starting height.
 * While both stay within MaximumDistance it allows running. Otherwise it follows just ahead of the
 * player and disallows running. It also locks or confines the cursor from the pause and
 * click-to-move flags.
 */
using UnityEngine;
using Fungus;

public class CameraDirector : MonoBehaviour 
{
	[Range(0.0f, 1.0f)]		//Used to offset view between Target1 & Target2.  0.5f is in the center of the two
	public float Offset = 0.5f;         //between player and grandmother
	
    public float MaximumDistance = 15.0f;    //maximum distance between player and grandmother

    public float LerpSpeed = 1.0f;

    public float DistanceFromPlayer = 1.0f;
	
	private GameObject Player, Partner;
    private float InitialMousePos;
	
	private Vector3 velocity = Vector3.zero;
    public bool GamePaused = false;
    public bool DisplayMouse = false;

    private PlayerMovement MovementScript;

    private float OriginalYPosition;    //in case the camera is tilted aswell

	Vector3 targetPosition;

    void Start ()
	{
        OriginalYPosition = transform.position.y;
        Player = GameObject.FindGameObjectWithTag("Player");
		Partner = GameObject.FindGameObjectWithTag("Partner");
        MovementScript = Player.GetComponent<PlayerMovement>();
        // Squared once here so that Update can compare it with sqrMagnitude without a square root.
        // For example, 15 becomes 225.
        MaximumDistance *= MaximumDistance;
    }
	
	void Update()
	{
		// Damps toward the target from the previous frame, since the new target is computed below.
		// Smooth time scales with frame time: at 60 fps and LerpSpeed 1, it is about 0.13 seconds.
		transform.position = Vector3.SmoothDamp(transform.position, targetPosition, ref velocity, Time.deltaTime * 8.0f * LerpSpeed);

        if (Partner != null && (Player.transform.position - Partner.transform.position).sqrMagnitude <= MaximumDistance)
        {
            if (!MovementScript.CanRun)
            {
                MovementScript.CanRun = true;
            }
            // Offset 0 puts the target on the partner and 1 on the player.
            targetPosition = Partner.transform.position + (Player.transform.position - Partner.transform.position) * Offset;
        }
        else
        {
            if (MovementScript.CanRun)
            {
                MovementScript.CanRun = false;
            }
            // A missing or distant partner leaves the camera looking just ahead of the player.
            targetPosition = Player.transform.position + Player.transform.forward * DistanceFromPlayer;
        }
        targetPosition = new Vector3(targetPosition.x, OriginalYPosition, targetPosition.z);
        
        // The cursor is locked only when the game is neither click-to-move nor paused; otherwise
        // it is confined to the window.
        if (!MovementScript.clickToMove)
        {
            if (!GamePaused)
            {
                if (Cursor.lockState != CursorLockMode.Locked)
                {
                    Cursor.lockState = CursorLockMode.Locked;
                }
            }
            else
            {
                if (Cursor.lockState != CursorLockMode.Confined)
                {
                    Cursor.lockState = CursorLockMode.Confined;
                }
            }
        }
        else
        {
            if (Cursor.lockState != CursorLockMode.Confined)
            {
                Cursor.lockState = CursorLockMode.Confined;
            }
        }
    }
}
