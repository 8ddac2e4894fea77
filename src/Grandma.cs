/*
 * Walks a NavMesh character through Waypoints in order with root motion: the agent plans the path,
 * the Animator's MovementSpeed drives the animation, and OnAnimatorMove feeds the animated motion
 * back as agent velocity. Each frame while not busy, Update calls MoveCharacter, advances to the
 * next waypoint on arrival and sends Fungus distance messages as the player wanders off or
 * returns. MoveCharacter pauses her when the player lags behind, using a list of waypoints sorted
 * by distance to the player. After the last waypoint she stops for good; while isBusy she either
 * finishes a MoveAnyway trip or stands facing the player.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using Fungus;

public class Grandma : MonoBehaviour
{
	/// <summary>
	/// Pairs a waypoint Transform with its index in Waypoints (reference), so the sorted list can
	/// still be compared with CurrWaypoint.
	/// </summary>
	private class Waypoint
	{
		public Transform transform;
		public int reference;

		public float distance = float.PositiveInfinity;
	}

    public Flowchart TooFarFlowchart;
	private Flowchart[] flowcharts;
	/// <summary>
	/// Blocks that were current in every scene Flowchart at Start; while any of them runs, distance
	/// messages are suppressed.
	/// </summary>
	private List<Block> currentBlocks = new List<Block>();

	private List<Waypoint> WaypointList = new List<Waypoint>();
	private NavMeshAgent agent;
	public Transform[] Waypoints;
	/// <summary>
	/// Index into Waypoints of the current target; starts at -1 so the first AssignNewWaypoint call
	/// targets index 0.
	/// </summary>
	public int CurrWaypoint = -1;

	private bool Done;
	private bool PlayerIsFar;
	public bool isBusy;
	public bool isTalking;
	public bool WaitForPlayer;
	public bool MoveAnyway;

	private Animator anim;
	private GameObject player;
	private float DistanceFromPlayer;

	[HideInInspector]
	public bool WalkAndTalk;

	[HideInInspector]
	public float CloseDistance = 3f;
	[HideInInspector]
	public float NearDistance = 1.25f;
	public bool TriggerDistanceMessages = true;

	private InGameOptions options;
	/// <summary>
	/// Seconds since the last distance message; a new one is sent only after more than 15 s.
	/// </summary>
	private float MessageTimer;

	private const string movementSpeed = "MovementSpeed";

	/// <summary>
	/// Set from each frame's deltaTime, so every Lerp factor built from it follows the frame rate.
	/// </summary>
	private float delta = 0.1f;

    void Start()
    {
		options = FindObjectOfType<InGameOptions>();
		if (options == null)
		{
			Debug.LogError("no InGameOptions present in scene!");
		}

		agent = GetComponent<NavMeshAgent>();
		anim = GetComponent<Animator>();

		player = GameObject.FindGameObjectWithTag("Player");

		for (int i = 0; i < Waypoints.Length; i++)
		{
			Waypoint wp = new Waypoint();
			wp.transform = Waypoints[i];
			wp.reference = i;
			WaypointList.Add(wp);
		}
		
		AssignNewWaypoint();
		
		delta = Time.deltaTime;

		flowcharts = FindObjectsOfType<Flowchart>();

		foreach (Flowchart flowchart in flowcharts)
		{
			Block[] blocks = flowchart.GetCurrentBlocks();

			currentBlocks.AddRange(blocks);
		}
	}

	/// <summary>
	/// With root motion the animated offset is divided by the frame time to get a velocity, e.g.
	/// 0.02 m over 0.02 s is 1 m/s.
	/// </summary>
	void OnAnimatorMove()
	{
		//only c all this if there is time passing
		if (Time.deltaTime != 0)
		{
			//Calculate the velocity manually and
			//set it on the NavMeshAgent
			//this is what unity recommends to do when using root motion on AI's
			agent.velocity = anim.deltaPosition / Time.deltaTime;
		}
	}

	/// <summary>
	/// Advances CurrWaypoint; past the last index it clamps back to it, clears the path, turns
	/// partly toward the player, idles and sets Done, which makes Update do nothing from then on.
	/// </summary>
	private void AssignNewWaypoint()
	{
		CurrWaypoint++;

		if (CurrWaypoint >= Waypoints.Length)
		{
			CurrWaypoint = Waypoints.Length - 1;
			agent.ResetPath();

            // Aims at a point one unit ahead moved delta*2.5 of the way toward the player, so one
            // call turns only slightly; at 60 fps that is about 4%.
            transform.LookAt(Vector3.Lerp(transform.position + transform.forward, player.transform.position, delta * 2.5f));
			MoveCharacter(0);

			Done = true;
			return;
		}

		agent.destination = Waypoints[CurrWaypoint].position;

	}

	void Update ()
    {
        delta = Time.deltaTime;
        if (!Done)
        {
            if (!isBusy)
            {
                //playerIsBusy is true when player interacts with objects or moves away far far far

                if (!WalkAndTalk)
                {
                    MoveCharacter(0.5f);
                }
                else
                {
                    MoveCharacter(0.475f);
                }

                if (CurrWaypoint < Waypoints.Length)
                {
                    if (Vector3.Distance(transform.position, Waypoints[CurrWaypoint].position) <= agent.stoppingDistance)
                    {
                        AssignNewWaypoint();
                    }

                    DistanceFromPlayer = Vector3.Distance(player.transform.position, transform.position);

                    MessageTimer += Time.deltaTime;

                    // With CloseDistance 3 the player counts as far beyond 4 m and as back only
                    // under 3 m, so hovering near one edge does not flip PlayerIsFar each frame.
                    if (DistanceFromPlayer > (CloseDistance + 1f) && !PlayerIsFar)
                    {
                        PlayerIsFar = true;

                        if (TriggerDistanceMessages && MessageTimer > 15f)
                        {
                            foreach (Flowchart flowchart in flowcharts)
                            {
                                // Returning here leaves Update for this frame with PlayerIsFar
                                // already set, so the message for this crossing is skipped, not
                                // retried.
                                if (flowchart.HasExecutingBlocks(currentBlocks.ToArray()))
                                {
                                    return;
                                }
                            }
                            TooFarFlowchart.SendFungusMessage("DontGoTooFarOkay");
                            MessageTimer = 0;
                        }
                    }
                    else if (DistanceFromPlayer < CloseDistance && PlayerIsFar)
                    {
                        PlayerIsFar = false;

                        if (TriggerDistanceMessages && MessageTimer > 15f)
                        {
                            foreach (Flowchart flowchart in flowcharts)
                            {
                                if (flowchart.HasExecutingBlocks(currentBlocks.ToArray()))
                                {
                                    return;
                                }
                            }
                            TooFarFlowchart.SendFungusMessage("HeyYoureBack");
                            MessageTimer = 0;
                        }
                    }
                }
            }
            else
            {
                // MoveAnyway walks to whatever destination the agent already has while the player
                // is turned to watch her; on arrival the current waypoint is restored as
                // destination and the flag cleared.
                if (MoveAnyway)
                {
                    if (Vector3.Distance(transform.position, agent.destination) > (agent.stoppingDistance + 0.1f))
                    {
                        MoveCharacter(0.5f);
                        player.transform.LookAt(transform.position);
                    }
                    else
                    {
                        agent.destination = Waypoints[CurrWaypoint].position;
                        MoveAnyway = false;
                    }
                }
                else
                {
                    // Eases MovementSpeed toward 0 by delta*10 per frame, about 17% of what
                    // remains at 60 fps.
                    anim.SetFloat(movementSpeed, Mathf.Lerp(anim.GetFloat(movementSpeed), 0, delta * 10));

                    transform.LookAt(Vector3.Lerp(transform.position + transform.forward, player.transform.position, delta * 10f));
                }
            }
        }
	}

	/// <summary>
	/// Sets walk animation speed and facing for one frame. When not waiting, she starts waiting if
	/// WaypointList's first entry (the waypoint nearest the player as of the last sort) lies before
	/// CurrWaypoint, the player is farther from the current waypoint than she is, and the player is
	/// beyond NearDistance in WalkAndTalk or CloseDistance otherwise; else she walks at WalkSpeed,
	/// or idles when the path is done.
	/// </summary>
	private void MoveCharacter(float WalkSpeed = 0.5f)
	{
		if (WaitForPlayer)
		{
			//make the character wait for the player to get closer
			anim.SetFloat(movementSpeed, Mathf.Lerp(anim.GetFloat(movementSpeed), 0, delta * 10));

			transform.LookAt(Vector3.Lerp(transform.position + transform.forward, player.transform.position, delta * 5f));

			// Waiting ends only when the player is within NearDistance or beyond the limit
			// (CloseDistance, or CloseDistance - 1.25 = 1.75 m by default in WalkAndTalk) and is
			// either nearer the final waypoint than she is or nearest a waypoint past
			// CurrWaypoint.
			if (DistanceFromPlayer < NearDistance || (!WalkAndTalk && (DistanceFromPlayer > CloseDistance)) || (WalkAndTalk && (DistanceFromPlayer > (CloseDistance - 1.25f))))
			{
				// WaypointList[0] here still holds the order from the previous SortWaypoints call,
				// or index 0 before any sort; the list is re-sorted only once this test passes.
				if (Vector3.Distance(player.transform.position, Waypoints[Waypoints.Length - 1].transform.position) < Vector3.Distance(transform.position, Waypoints[Waypoints.Length - 1].transform.position) || WaypointList[0].reference > CurrWaypoint)
				{
					SortWaypoints();
					WaitForPlayer = false;
				}
			}
		}
		else
		{
			//if the oma is too far from the player and the player is still walking towards the waypoint
			if ((WaypointList[0].reference < CurrWaypoint) && (Vector3.Distance(player.transform.position, Waypoints[CurrWaypoint].transform.position) > Vector3.Distance(transform.position, Waypoints[CurrWaypoint].transform.position)))
            {
                if ((WalkAndTalk && DistanceFromPlayer > NearDistance) || (!WalkAndTalk && DistanceFromPlayer > CloseDistance))
                {
                    WaitForPlayer = true;

                    anim.SetFloat(movementSpeed, Mathf.Lerp(anim.GetFloat(movementSpeed), 0, delta * 10));

                    transform.LookAt(Vector3.Lerp(transform.position + transform.forward, player.transform.position, delta * 5f));
                }
                else
                {
                    //if the path is empty stop animating walking
                    if (agent.remainingDistance <= agent.stoppingDistance && (!agent.hasPath || agent.velocity.sqrMagnitude == 0f))
                    {
                        anim.SetFloat(movementSpeed, 0);
                        transform.LookAt(Vector3.Lerp(transform.position + transform.forward, player.transform.position, delta * 10f));
                    }
                    else
                    {
                        // if there is still path left animate walking
                        anim.SetFloat(movementSpeed, Mathf.Lerp(anim.GetFloat(movementSpeed), WalkSpeed, delta * 10));

                        // Rotate the character to look at the direction it should be walking
                        if (agent.desiredVelocity != Vector3.zero || transform.forward != Vector3.zero)
                        {
                            transform.rotation = Quaternion.LookRotation(Vector3.Lerp(transform.forward, agent.desiredVelocity, delta * 10));
                        }

                    }
                }
            }
            else
            {
                //if the path is empty stop animating walking
                if (agent.remainingDistance <= agent.stoppingDistance && (!agent.hasPath || agent.velocity.sqrMagnitude == 0f))
                {
                    anim.SetFloat(movementSpeed, 0);
                    transform.LookAt(Vector3.Lerp(transform.position + transform.forward, player.transform.position, delta * 10f));
                }
                else
                {
                    // if there is still path left animate walking
                    anim.SetFloat(movementSpeed, Mathf.Lerp(anim.GetFloat(movementSpeed), WalkSpeed, delta * 10));

                    // Rotate the character to look at the direction it should be walking
                    if (agent.desiredVelocity != Vector3.zero || transform.forward != Vector3.zero)
                    {
                        transform.rotation = Quaternion.LookRotation(Vector3.Lerp(transform.forward, agent.desiredVelocity, delta * 10));
                    }

                }
            }
		}
	}

	private void SortWaypoints()
	{
		WaypointList.Sort(ByDistance);
	}

	/// <summary>
	/// Orders waypoints by ascending distance to the player, so after sorting WaypointList[0] is
	/// the waypoint nearest the player.
	/// </summary>
	private int ByDistance(Waypoint a, Waypoint b)
	{
		float aDist = Vector3.Distance(player.transform.position, a.transform.position);
		float bDist = Vector3.Distance(player.transform.position, b.transform.position);
		
		return aDist.CompareTo(bDist);
	}

}
