/*
 * While any of the Flowchart blocks current at Start is executing, freezes the player and the
 * grandmother (found by the Player and Partner tags) once they are more than MaxDistance apart and
 * turns the player toward her; when those blocks stop, both are released.
 */
using UnityEngine;
using Fungus;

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
            // Checked only while not frozen; once frozen they stay so until the blocks finish,
            // even if they come closer.
            if (Vector3.Distance(Child.transform.position, Grandmother.transform.position) > MaxDistance)
            {
                Child.IsBusy = Grandmother.isBusy = true;
				Child.transform.LookAt(Grandmother.transform.position);
                StartLookingAtEachOther = true;
            }
		}else if (StartLookingAtEachOther && !flowchart.HasExecutingBlocks(blocks))
		{
			// Frees only the two this component froze, so a later run of the blocks can freeze
			// them again.
			Child.IsBusy = Grandmother.isBusy = false;
			StartLookingAtEachOther = false;
			
		}
    }
}
