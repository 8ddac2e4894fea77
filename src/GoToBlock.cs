using UnityEngine;


public class GoToBlock : Fungus.Command
{
	/// <summary>
	/// Set in the inspector. OnEnter does nothing with it.
	/// </summary>
	public Fungus.Block BlockToExecute;

	public override void OnEnter()
	{
	}
}
