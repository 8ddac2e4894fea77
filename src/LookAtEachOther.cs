/*
 * Fungus command that either makes the player and partner face and approach each other or releases
 * them again. It then continues the block straight away. Releasing also clears the mushroom-dialog
 * latch in AnalyzeMushrooms, so the analysis can trigger again.
 */
using UnityEngine;
using Fungus;
using UnityEngine.AI;

[CommandInfo("Custom",
             "Look at each other",
             "If the boolean is set to true, have both characters look at each other." +
             "Otherwise, the characters can move freely again and do their thing.")]
public class LookAtEachOther : Command
{
    public bool StartLooking = false;
    public bool WaitForPlayer = false;
    public bool GoToPlayer = false;
    private PlayerMovement Player;
    private Grandma grandma;
    private AnalyzeMushrooms mushroomAnalyze;
    NavMeshAgent grandmaAgent;

    public override void OnEnter()
    {
        grandma = FindObjectOfType<Grandma>();
        grandmaAgent = grandma.GetComponent<NavMeshAgent>();
        Player = FindObjectOfType<PlayerMovement>();
        mushroomAnalyze = FindObjectOfType<AnalyzeMushrooms>();

        if (StartLooking)
        {
            // Both characters are marked busy in one chained assignment.
            Player.IsBusy = grandma.isBusy = true;

            Player.transform.LookAt(grandma.transform.position);

            if(GoToPlayer && Vector3.Distance(grandma.transform.position,Player.transform.position) > 0.5f)
            {
                // Midpoint between the two. For example, partner at (0,0,0) and player at (4,0,0)
                // gives a destination of (2,0,0).
                grandmaAgent.destination = (Player.transform.position - grandma.transform.position) * 0.5f + grandma.transform.position;
                grandma.MoveAnyway = true;
            }
        }
        else
        {
            Player.IsBusy = grandma.isBusy = false;
            if (WaitForPlayer)
            {
                grandma.WaitForPlayer = true;
            }

            // A waypoint index of -1 skips sending the partner back to a waypoint.
            if(grandma.CurrWaypoint != -1)
            {
                grandmaAgent.destination = grandma.Waypoints[grandma.CurrWaypoint].position;
            }

            // Clears the latch set in AnalyzeMushrooms.Update, so standing in its box can trigger
            // the analysis again.
            mushroomAnalyze.MushroomDialogTriggered = false;
        }

        Continue();
    }
}
