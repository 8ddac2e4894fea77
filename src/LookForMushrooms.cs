/*
 * Lets the player pick up this mushroom: standing inside a box around it and pressing Interact,
 * while none of the Flowchart blocks current at Start are running, starts a coroutine that plays
 * the search animation for one second, adds the find to FoundItems, refreshes the on-screen
 * counter and destroys this object. The player and this component are marked busy during the
 * search so no second search starts.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using Fungus;

public class LookForMushrooms : MonoBehaviour
{
    public enum MushroomType
    {
        Bolete,
        Unknown
    }

    private Bounds bounds;
    private Transform Playertransform;

	public MushroomType mushroomType;
	private PlayerMovement Player;
	private Animator anim;
	public Vector3 extents = Vector3.one * 2f;
	
	public Vector3 center = new Vector3 (0f, 0.15f, 0f);
	public Color DebugColor = new Color (0.3f, 0.8f, 0.3f, 0.2f);

    private Flowchart[] flowcharts;
    private List<Block> blocks = new List<Block>();

	private bool IsBusy;
	private bool FoundMushroom;
	private bool IsExecuting;

    // Use this for initialization
    void Start()
    {
        flowcharts = FindObjectsOfType<Flowchart>();
        foreach (Flowchart flowchart in flowcharts)
        {
            Block[] flowBlocks = flowchart.GetCurrentBlocks();
            blocks.AddRange(flowBlocks);
        }

        Player = FindObjectOfType<PlayerMovement>();
        Playertransform = Player.transform;

		anim = Player.GetComponent<Animator>();
		// The box is built once at Start, so it stays where the object was then; extents are
		// half-sizes, so the default 2 gives a 4 m cube.
		bounds = new Bounds();
		bounds.center = transform.position + center;
		bounds.extents = extents;
	}

	// Update is called once per frame
	void Update ()
	{
		if (bounds.Contains(Playertransform.position) && !FoundMushroom && !IsBusy)
		{
            if (Player.playerBindings.Interact.WasPressed)
            {
                foreach (Flowchart flowchart in flowcharts)
                {
                    if (flowchart.HasExecutingBlocks(blocks.ToArray()))
                    {
                        return;
                    }
                }
                StartCoroutine(Searching());
            }
		}
	}

	private IEnumerator Searching()
	{
		// IsExecuting stops a second run from starting; the object is destroyed at the end, so it
		// is never cleared.
		if (IsExecuting)
		{
			yield return null;
		}
		else
		{
			IsExecuting = true;

			IsBusy = Player.IsBusy = true;

            anim.SetBool("Search", true);
			anim.SetBool("Found", true);

			yield return new WaitForSeconds(1f);

            anim.SetBool("Search", false);
			anim.SetBool("Found", false);

			FoundItems inventoryScript = FindObjectOfType<FoundItems>();

			switch (mushroomType)
			{
				case MushroomType.Bolete:

                    // A bolete counts as a bolete only once FirstMushroom is false; while it is
                    // true the find is counted as unknown, and nothing here changes FirstMushroom.
                    if (!FindObjectOfType<FoundItems>().FirstMushroom)
					{
						inventoryScript.Boletes++;

						DisplayMushroomCount counter = FindObjectOfType<DisplayMushroomCount>();
						counter.TypeOfMushroom = (int)DisplayMushroomCount.WhichCounter.Bolete;
						counter.UpdateCounter();
					}
					else
					{
						inventoryScript.Unknown++;

						DisplayMushroomCount counter = FindObjectOfType<DisplayMushroomCount>();
						counter.TypeOfMushroom = (int)DisplayMushroomCount.WhichCounter.Unknown;
						counter.UpdateCounter();
					}

                    break;

				default:

					//unknown mushrooms

					inventoryScript.Unknown++;

					DisplayMushroomCount counter2 = FindObjectOfType<DisplayMushroomCount>();
					counter2.TypeOfMushroom = (int)DisplayMushroomCount.WhichCounter.Unknown;
					counter2.UpdateCounter();

					break;
			}

			FoundMushroom = true;

			IsBusy = Player.IsBusy = false;
			Destroy(gameObject);
			yield return null;
		}
	}
}
