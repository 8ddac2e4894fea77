using UnityEngine;
using Fungus;

// When the fungus flowchart in the object is being used (for conversation, area entrance or anything else)
// silently check the distance of the child and grandmother.  If they are not close anymore, end the
// conversation and delete the flowchart object.
// Keeps the game flowing for the player, as conversations continue when far away, causing player
// confusion when they've walked away.

public class DeleteIfTooFar : MonoBehaviour 
{
    GameObject Child;
    GameObject Grandmother;

    public float MaxDistance = 5.0f;
    public bool ActuallyDeleteThis = true;

    Flowchart flowchart;
    Block[] blocks;
	
	void Start ()
    {
        flowchart = GetComponent<Flowchart>();
        Child = GameObject.FindGameObjectWithTag("Player");
        Grandmother = GameObject.FindGameObjectWithTag("Partner");
        // The block list is taken once at Start, and only these blocks are checked later.
        blocks = flowchart.GetCurrentBlocks();
    }
	
	void Update ()
    {
        // Plain distance in world units, unlike the squared range in CameraDirector.
        if ((flowchart.HasExecutingBlocks(blocks)) && (Vector3.Distance(Child.transform.position, Grandmother.transform.position) > MaxDistance))
        {
                // Every block of this flowchart is stopped, so the running conversation ends.
                foreach (Block block in blocks)
                {
                    block.Stop();
                }
                
                // When deletion is off, the flowchart stays and its blocks can run again.
                if (ActuallyDeleteThis)
                {
                    Destroy(this.gameObject);
                }
        }
    }
}
