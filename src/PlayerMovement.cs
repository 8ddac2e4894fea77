/*
 * Moves the player character on a NavMesh with root motion in one of two modes, chosen at Start
 * from the PointAndClick preference: holding the mouse sets agent destinations on a ground plane,
 * or stick and key input steer directly. Either way Update computes a target MovementSpeed, the
 * Animator's MovementSpeed eases toward it, and OnAnimatorMove turns the animated motion into
 * agent movement. IsBusy, set by LookForMushrooms and WaitIfTooFar, stops all movement. When
 * WalkAndTalk is set, pace depends on whether the player is closing on the grandmother since the
 * previous frame; input bindings are kept in PlayerPrefs as a string.
 */
#region

using UnityEngine;
using UnityEngine.UI;

using UnityEngine.AI;

#endregion

public class PlayerMovement : MonoBehaviour
{
    float OriginalSpeed;
    float DirectControlSpeed;
    public GameObject ClickToMoveCircle;
    [HideInInspector]
    public bool CanRun = true;
    /// <summary>
    /// Distances to the grandmother's destination and to the grandmother from the previous frame;
    /// starting at 9999 makes the first comparison count as closing in.
    /// </summary>
    float OldDistanceFromTarget = 9999;
    float OldDistance = 9999;

    [HideInInspector]
    public bool IsBusy;
    [HideInInspector]
    public bool IsMoving;
    [HideInInspector]
    public bool WalkAndTalk;
    public bool IsAdult;
    public bool clickToMove;

    private string saveData;

    float MovementSpeed;
    [HideInInspector]
    public float WaitToRunTime;
    public ControlBindings playerBindings;

    #region component getters

    private NavMeshAgent agent;
    private Vector3 CameraRelativeMovement;
    private Vector3 MovementDirection;
    private Animator anim;
    private GameObject grandma;
    private InGameOptions options;

    #endregion

    [HideInInspector]
    public Image CursorImage;
    public Plane plane;

    /// <summary>
    /// Makes sure an InControl manager exists before bindings are created, then loads saved
    /// bindings over the defaults; OnDisable destroys them, so each enable builds a fresh set.
    /// </summary>
    void OnEnable()
    {
        if (!FindObjectOfType<InControl.InControlManager>())
        {
            var inControlManager = new GameObject("InControl");
            var inManager = inControlManager.AddComponent<InControl.InControlManager>();
            inManager.dontDestroyOnLoad = true;
        }

        playerBindings = ControlBindings.DefaultControlBindings();
        LoadBindings();
    }

    void OnDisable()
    {
        playerBindings.Destroy();
    }

    void LoadBindings()
    {
        if (PlayerPrefs.HasKey("lieve oma Bindings"))
        {
            saveData = PlayerPrefs.GetString("lieve oma Bindings");
            playerBindings.Load(saveData);
        }
    }

    public void SaveBindings()
    {
        saveData = playerBindings.Save();
        PlayerPrefs.SetString("lieve oma Bindings", saveData);
    }

    void Start()
    {
        // Unparenting keeps the target marker at its world position instead of moving with the
        // player.
        ClickToMoveCircle.transform.parent = null;

        if (PlayerPrefs.GetInt("PointAndClick", 0) == 0)
        {
            clickToMove = false;
        }
        else
        {
            clickToMove = true;
        }

        options = FindObjectOfType<InGameOptions>();
		if (options == null)
		{
			Debug.LogError("no InGameOptions present in scene!");
		}

        // Clicks are projected onto a horizontal plane at the player's starting height, not onto
        // the terrain.
        plane = new Plane(Vector3.up, transform.position);
        CursorImage = FindObjectOfType<CursorAnimation>().GetComponent<Image>();
        if (FindObjectOfType<InControl.InControlManager>() == null)
        {
            var inControlManager = new GameObject("InControl");
            var inManager = inControlManager.AddComponent<InControl.InControlManager>();
            inManager.dontDestroyOnLoad = true;
        }
        // Only a child player looks up the grandmother; the child's running branch without CanRun
        // and the WalkAndTalk branches of Update read it.
        if(!IsAdult)
            grandma = FindObjectOfType<Grandma> ().gameObject;

        agent = GetComponent<NavMeshAgent>();
        anim = GetComponentInChildren<Animator>();

        OriginalSpeed = agent.speed;
        DirectControlSpeed = OriginalSpeed / 2f;

        // Makes NavMesh area 3 cost 2 per unit for this agent's path planning.
        agent.SetAreaCost(3,2f);
    }

    void OnAnimatorMove()
    {
        // Direct mode applies the animated offset straight through agent.Move; click mode converts
        // it to a velocity, e.g. 0.03 m over 0.02 s gives 1.5 m/s.
        if(!clickToMove)
            agent.Move(anim.deltaPosition);
        else
            agent.velocity = anim.deltaPosition / Time.deltaTime;
    }

    void Update()
    {
        anim.SetFloat("MovementSpeed", Mathf.Lerp(anim.GetFloat("MovementSpeed"), MovementSpeed, Time.deltaTime * 10f));

        // The cursor is shown white while paused or in click mode and cleared otherwise; comparing
        // first avoids reassigning the colour every frame.
        if (options.GamePaused || clickToMove)
        {
            if (CursorImage.color != Color.white)
            {
                CursorImage.color = Color.white;
            }
        }
        else
        {
            if (CursorImage.color != Color.clear)
            {
                CursorImage.color = Color.clear;
            }
        }

		if(!IsBusy)
		{
            if (clickToMove)
            {
                // Press and release both restart the hold timer, and GetMouseButton adds this
                // frame's time, so a tap shorter than 0.15 s never sets a destination.
                if (Input.GetMouseButtonDown(0) || Input.GetMouseButtonUp(0))
                {
                    WaitToRunTime = 0f;
                }

                if (Input.GetMouseButton(0))
                {
                    WaitToRunTime += Time.deltaTime;

                    if (WaitToRunTime > .15f)
                    {
                        if (!ClickToMoveCircle.activeSelf)
                        {
                            ClickToMoveCircle.SetActive(true);
                        }

                        var ray = Camera.main.ScreenPointToRay(Input.mousePosition);

                        var distance = 0f;
                        if (plane.Raycast(ray, out distance))
                        {
                            var Pos = ray.GetPoint(distance);
                            agent.destination = Pos;
                            ClickToMoveCircle.transform.position = Pos;
                        }
                    }
                }

                // Unlike the grandmother's check, any one of these counts as stopped: within
                // stoppingDistance, no path, or zero velocity.
                if (agent.remainingDistance <= agent.stoppingDistance || !agent.hasPath || agent.velocity.sqrMagnitude == 0f)
                {
                    //empty path!
                    if (ClickToMoveCircle.activeSelf)
                    {
                        ClickToMoveCircle.SetActive(false);
                    }
                    IsMoving = false;
                    MovementSpeed = 0f;
                }
                else
                {
                    IsMoving = true;

                    // Unity treats 0 as the most important avoidance priority and 99 as the least,
                    // so a moving player yields to other agents; 50 is restored when stopped.
                    agent.avoidancePriority = 99;

                    if (!WalkAndTalk)
                    {
                        // Running needs the button held over 3 s since the press; speed then eases
                        // toward 1, otherwise toward 0.6, by deltaTime*5 per frame.
                        if ((Input.GetMouseButton(0) && CanRun && WaitToRunTime > 3f))
                        {
                            MovementSpeed = Mathf.Lerp(MovementSpeed, 1f, Time.deltaTime * 5);
                        }
                        else
                        {
                            MovementSpeed = Mathf.Lerp(MovementSpeed, 0.6f, Time.deltaTime * 5);
                        }
                    }
                    else
                    {
                        // In WalkAndTalk the child moves at normal pace only while getting closer
                        // to the grandmother or her destination, otherwise slowly.
                        if (OldDistance > Vector3.Distance(transform.position, grandma.transform.position) || OldDistanceFromTarget > Vector3.Distance(transform.position, grandma.GetComponent<NavMeshAgent>().destination))
                        {
                            MovementSpeed = 0.5f;
                        }
                        else
                        {
                            MovementSpeed = 0.165f;
                        }
                        OldDistance = Vector3.Distance(transform.position, grandma.transform.position);
                        OldDistanceFromTarget = Vector3.Distance(transform.position, grandma.GetComponent<NavMeshAgent>().destination);

                    }

                    // Rotate the character to look at the direction it should be walking
                    if (agent.desiredVelocity != Vector3.zero || transform.forward != Vector3.zero)
                    {
                        transform.rotation = Quaternion.LookRotation(Vector3.Lerp(transform.forward, agent.desiredVelocity, Time.deltaTime * 10));
                    }
                }
            }
            else
            {
                if (ClickToMoveCircle.activeSelf)
                {
                    ClickToMoveCircle.SetActive(false);
                }

                if (playerBindings.Move.X != 0f || playerBindings.Move.Y != 0f)
                {
                    IsMoving = true;

                    agent.avoidancePriority = 99;

                    agent.speed = DirectControlSpeed;

                    // Setting the destination to the current position keeps the agent from pathing
                    // elsewhere while input drives it.
                    agent.destination = transform.position;

                    // Camera forward flattened onto the XZ plane and normalized, so tilting the
                    // camera does not change stick direction or speed.
                    CameraRelativeMovement = Vector3.Scale(Camera.main.transform.forward, new Vector3(1, 0, 1)).normalized;
                    if (!WalkAndTalk)
                    {
                        // Normalizing then halving gives magnitude 0.5 for any non-zero input,
                        // however far the stick is pushed.
                        MovementDirection = (((playerBindings.Move.Y * CameraRelativeMovement) +
                                        (playerBindings.Move.X * Camera.main.transform.right))
                                        .normalized * 0.5f);

                        // An adult running gets 0.5 * 1.35 = 0.675 whether or not CanRun is set.
                        if (IsAdult)
                        {
                            if (CanRun && playerBindings.Run.Value > 0)
                            {
                                MovementDirection *= 1.35f;
                            }
                            if (!CanRun && playerBindings.Run.Value > 0)
                            {
                                MovementDirection *= 1.35f;
                            }
                        }
                        else
                        {
                            if (CanRun && playerBindings.Run.Value > 0)
                            {
                                MovementDirection *= 1.9f;
                            }
                            // A child who may not run still reaches 0.95 while closing on the
                            // grandmother since the last such frame, otherwise 0.6; OldDistance is
                            // shared with the WalkAndTalk branches.
                            if (!CanRun && playerBindings.Run.Value > 0)
                            {
                                if (OldDistance > Vector3.Distance(transform.position, grandma.transform.position))
                                {
                                    MovementDirection *= 1.9f;
                                }
                                else
                                {
                                    MovementDirection *= 1.2f;
                                }
                                OldDistance = Vector3.Distance(transform.position, grandma.transform.position);
                            }
                        }
                    }
                    else
                    {
                        MovementDirection = (((playerBindings.Move.Y * CameraRelativeMovement) +(playerBindings.Move.X * Camera.main.transform.right)).normalized * 0.5f);
                        // Closing on the grandmother or her destination keeps 0.5; otherwise 0.5 *
                        // 0.33 = 0.165, the same slow pace as click mode.
                        if (OldDistance > Vector3.Distance(transform.position, grandma.transform.position) || OldDistanceFromTarget > Vector3.Distance(transform.position,grandma.GetComponent<NavMeshAgent>().destination))
                        {
                            MovementDirection *= 1f;
                        }
                        else
                        {
                            MovementDirection *= 0.33f;
                        }
                        OldDistance = Vector3.Distance(transform.position, grandma.transform.position);
                        OldDistanceFromTarget = Vector3.Distance(transform.position, grandma.GetComponent<NavMeshAgent>().destination);
                    }

                    transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.LookRotation(MovementDirection), Time.deltaTime * 10);

                    // The vector's length becomes the target animation speed, e.g. 0.5 walking or
                    // 0.95 running as a child.
                    MovementSpeed = MovementDirection.magnitude;
                }
                else
                {
                    IsMoving = false;

                    agent.avoidancePriority = 50;

                    MovementSpeed = 0f;
                }
            }
			}
			else
			{
				// While busy MovementSpeed is 0 and the Animator value eases down to it through
				// the blend at the top of Update.
				IsMoving = false;

			    agent.avoidancePriority = 50;

				MovementSpeed = 0f;
			}
	}
}
