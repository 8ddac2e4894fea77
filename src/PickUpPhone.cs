/*
 * Fungus command that holds its block until the player's Interact binding is released, then stops
 * the ringing audio and continues.
 */
using UnityEngine;
using Fungus;

[CommandInfo("Custom",
             "Pick up phone",
             "If boolean is set to true, wait for button press to" +
             "stop selected audiosource and move on to the next block.")]
public class PickUpPhone : Command 
{
    public AudioSource audioSource;
    bool WaitForInput = false;
    ControlBindings bindings;

	public override void OnEnter()
	{
		bindings = FindObjectOfType<PlayerMovement>().playerBindings;
		// OnEnter does not call Continue, so the block stays on this command until Update sees the
		// input.
		WaitForInput = true;
	}

	void Update()
	{
		if (!WaitForInput){
			return;
		}

		// Acts on release rather than press, and clears the flag so it continues only once per
		// entry.
		if (bindings.Interact.WasReleased) {
				
			audioSource.loop = false;
			audioSource.Stop ();
			Continue ();
			WaitForInput = false;
		}
	}
}
