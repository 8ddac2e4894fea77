/*
 * Fungus command that marks both characters busy and turns the player toward the partner. It sends
 * the partner's navigation agent to where the player stands at that moment, then continues.
 */
using UnityEngine;
using Fungus;
using UnityEngine.AI;



	[CommandInfo("Custom",
             "Walk To Character",
             "Walk towards player character.")]
public class WalkToCharacter : Command
{
		

	GameObject Grandma;
	GameObject Player;

    GameObject OriginalDestination;

        

	public override void OnEnter()
	{
		Grandma = FindObjectOfType<Grandma>().gameObject;
		Player = FindObjectOfType<PlayerMovement>().gameObject;
		Player.GetComponent<PlayerMovement> ().IsBusy = Grandma.GetComponent<Grandma> ().isBusy = true;
		Player.transform.LookAt (Grandma.transform.position);
		// The destination is a snapshot of the player's position and does not follow later
		// movement.
		Grandma.GetComponent<NavMeshAgent> ().destination = Player.transform.position;
		// Flag on the partner set together with the destination.
		Grandma.GetComponent<Grandma> ().MoveAnyway = true;

		Continue();
	}
}
