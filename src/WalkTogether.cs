/*
 * Fungus command that flips walk-and-talk mode for the player and the partner together, then
 * continues.
 */
using UnityEngine;
using Fungus;
using UnityEngine.UI;

[Fungus.CommandInfo("Custom",
             "Walk together",
             "pretty self-explanatory ok.",
                    0)]
public class WalkTogether: Fungus.Command
{
	public override void OnEnter()
	{
        //this acts as a toggle.
		FindObjectOfType<Grandma>().WalkAndTalk = FindObjectOfType<PlayerMovement>().WalkAndTalk = !FindObjectOfType<PlayerMovement>().WalkAndTalk;
		Continue();
	}
}
