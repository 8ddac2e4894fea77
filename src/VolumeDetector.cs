/*
 * Marks a box around a mushroom where the player can press interact to pick it up. While no Fungus
 * flowchart is running one of the blocks recorded at start, the coroutine plays search animations
 * for one second, adds the mushroom to the FoundItems counts, refreshes the on-screen counter and
 * destroys this object. Busy flags on both this component and the player block repeat searches and
 * other player actions while this runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class VolumeDetector : MonoBehaviour
{
    /// <summary>
    /// The box is built once in Start from the current position, so moving the object afterward
    /// does not move it.
    /// </summary>
    private Bounds bounds;
    public Vector3 extents = Vector3.one * 2;
    public Vector3 center = new Vector3(0,0.15f,0);
    public Color DebugColor = new Color(0.1f, 0.8f, 0.1f, 0.2f);

    private Transform Playertransform;
    private PlayerMovement Player;
    private Animator anim;
    /// <summary>
    /// IsBusy and IsExecuting guard against overlapping searches; FoundMushroom stops any further
    /// pickup.
    /// </summary>
    private bool IsBusy, FoundMushroom, IsExecuting;
    public MushroomType mushroomType;

    private Fungus.Flowchart[] charts;
    private List<Fungus.Block> currentBlocks = new System.Collections.Generic.List<Fungus.Block>();

    public enum MushroomType
    {
        Bolete,
        Unknown
    }

    private void Start()
    {
        // A PlayerMovement must exist in the scene, otherwise reading its transform throws here.
        charts = FindObjectsOfType<Fungus.Flowchart>();
        Player = FindObjectOfType<PlayerMovement>();
        Playertransform = Player.transform;
        anim = Player.GetComponent<Animator>();
        bounds = new Bounds();
        bounds.center = transform.position;
        bounds.extents = extents;

        // find all currentblocks
        foreach (Fungus.Flowchart chart in charts)
        {
            // The current blocks are read only at start, so blocks that start later are not in
            // this list.
            Fungus.Block[] blocks = chart.GetCurrentBlocks();
            currentBlocks.AddRange(blocks);
        }
    }

    void Update()
    {
        // WasPressed holds for a single frame, so one press starts at most one search.
        if(bounds.Contains(Playertransform.position) && !FoundMushroom && !IsBusy && Player.playerBindings.Interact.WasPressed)
        {
            // check if any fungus chart is running right now, return if so
            foreach (Fungus.Flowchart chart in charts)
            {
                // If any flowchart is running one of the recorded blocks, the pickup is skipped
                // for this frame and the player must press again.
                if (chart.HasExecutingBlocks(currentBlocks.ToArray()))
                {
                    return;
                }
            }

            StartCoroutine(Searching());
        }
    }

    IEnumerator Searching()
    {
        // A second start while one search is running just yields once and ends.
        if (IsExecuting)
        {
            yield return null;
        }
        else
        {
            IsExecuting = true;
            // Setting the player's flag along with this one keeps the player busy for the whole
            // search.
            IsBusy = Player.IsBusy = true;

            anim.SetBool("Search", true);
            anim.SetBool("Found", true);

            // Both animator flags stay true for one second before being cleared.
            yield return new WaitForSeconds(1);

            anim.SetBool("Search", false);
            anim.SetBool("Found", false);

            FoundItems inventoryScript = FindObjectOfType<FoundItems>();

            #region Mushroom Type
            switch (mushroomType)
            {
                case MushroomType.Bolete:
                    // A bolete is counted as a bolete only while FoundItems.FirstMushroom is
                    // false; otherwise it goes to the Unknown count.
                    if (!FindObjectOfType<FoundItems>().FirstMushroom)
                    {
                        inventoryScript.Boletes++;
                        var counter = FindObjectOfType<DisplayMushroomCount>();
                        // The counter is told which type to show before it refreshes its display.
                        counter.TypeOfMushroom = (int)MushroomType.Bolete;
                        counter.UpdateCounter(false);
                    }
                    else
                    {
                        inventoryScript.Unknown++;
                        var counter = FindObjectOfType<DisplayMushroomCount>();
                        counter.TypeOfMushroom = (int)MushroomType.Unknown;
                        counter.UpdateCounter(false);
                    }
                    break;
                case MushroomType.Unknown:
                    inventoryScript.Unknown++;
                    var counter2 = FindObjectOfType<DisplayMushroomCount>();
                    counter2.TypeOfMushroom = (int)MushroomType.Unknown;
                    counter2.UpdateCounter(false);
                    break;
                default:
                    break;
            }
            #endregion

            // Flags are reset before the object is destroyed, so the player is no longer marked
            // busy after the pickup.
            FoundMushroom = true;
            IsBusy = Player.IsBusy = false;

            // Destroying the object removes this detector, so each mushroom can be collected only
            // once.
            Destroy(gameObject);

            yield return null;
        }
    }
}
