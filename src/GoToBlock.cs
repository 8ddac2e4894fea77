using UnityEngine;


public class GoToBlock : Fungus.Command
{
	/// <summary>
	/// Set in the inspector. OnEnter ends this block and starts this one.
	/// </summary>
	public Fungus.Block BlockToExecute;

	public override void OnEnter()
	{
		ParentBlock.Stop();
		GetFlowchart().ExecuteBlock(BlockToExecute);
	}
}
