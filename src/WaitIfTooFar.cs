using UnityEngine;
using Fungus;

/// <summary>
/// While this object's flowchart runs its start-time blocks and the two characters are more than
/// MaxDistance apart, freezes both and turns the child toward the grandmother.
/// </summary>
public class WaitIfTooFar : MonoBehaviour
{
	private PlayerMovement Child;
	private Grandma Grandmother;

    public float MaxDistance = 3f;

	private bool StartLookingAtEachOther;

	private Flowchart flowchart;
	private Block[] blocks;

	void Start()
	{
		flowchart = GetComponent<Flowchart>();
		blocks = flowchart.GetCurrentBlocks();

		Child = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerMovement>();
		Grandmother = GameObject.FindGameObjectWithTag("Partner").GetComponent<Grandma>();
	}

	void Update ()
    {
		if (!StartLookingAtEachOther && flowchart.HasExecutingBlocks(blocks))
        {
            if (Vector3.Distance(Child.transform.position, Grandmother.transform.position) > MaxDistance)
            {
                Child.IsBusy = Grandmother.isBusy = true;
				Child.transform.LookAt(Grandmother.transform.position);
                // Set once and never cleared, so the freeze and turn happen at most once for this
                // component.
                StartLookingAtEachOther = true;
            }
		}else if (!flowchart.HasExecutingBlocks(blocks))
		{
			// Runs every frame while the blocks are idle, so it also clears IsBusy that other
			// scripts set.
			Child.IsBusy = Grandmother.isBusy = false;
			
		}
    }
}
