/*
 * Watches a box that follows this object, and when the player is inside it with unknown mushrooms
 * or more boletes than last counted, it sends one of three messages to FoundMushroomChart. Start
 * caches the inventory, the player, the saved bolete count and a snapshot of every flowchart's
 * current blocks. Update uses MushroomDialogTriggered as a latch so the check does not fire again
 * while the found-mushroom chart is running. It uses WaitToEnableDialog to put the message off
 * while another flowchart is still executing. CheckMushrooms then stores the bolete count it acted
 * on in OldBoletes, which other commands also write.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using System;


public class AnalyzeMushrooms : MonoBehaviour {

	/// <summary>
	/// Half-sizes of the trigger box, so the default of 1.5 on each axis gives a 3 by 3 by 3 box
	/// around this object.
	/// </summary>
	public Vector3 extents = Vector3.one * 1.5f;
	public Vector3 center = new Vector3 (0f, 0f, 0f);
	public Color DebugColor = new Color(0.6f,0.3f,0.6f,0.5f);


	/// <summary>
	/// Filled once in Start from every flowchart's current blocks and reused for all the executing
	/// checks in Update.
	/// </summary>
	private List<Fungus.Block> blocks = new List<Fungus.Block>();

	private Bounds bounds;

    private Transform Playertransform;

    private PlayerMovement Player;

    public Fungus.Flowchart FoundMushroomChart;

    private Fungus.Flowchart[] flowcharts;

    FoundItems inventoryScript;

    public bool WaitToEnableDialog = false;
    public bool MushroomDialogTriggered = false;
    Fungus.Flowchart CurrentlyActiveChart;

    [HideInInspector]
    public int OldBoletes;

    void Start()
    {
        inventoryScript = FindObjectOfType<FoundItems>();
        // Baseline for spotting new boletes; with no saved value it is 0, so any bolete already in
        // the inventory counts as new.
        OldBoletes = PlayerPrefs.GetInt("BoleteCount", 0);

        Player = FindObjectOfType<PlayerMovement>();
        Playertransform = Player.transform;

        bounds = new Bounds();
        // Bounds is a plain value, not tied to the transform, so Update has to move its center
        // every frame as well.
        bounds.center = transform.position;
        bounds.extents = extents;

        flowcharts = FindObjectsOfType<Fungus.Flowchart>(); //gets all flowchart gameobjects in the scene.
        //has very bad performance but initializes on first frame.

        foreach (Fungus.Flowchart chart in flowcharts)
        {
            Fungus.Block[] thisChartBlocks = chart.GetCurrentBlocks();    
            blocks.AddRange(thisChartBlocks);
        }
    }

    void Update()
    {
        bounds.center = transform.position;

        // The latch stops this block from running again until the found-mushroom chart has
        // finished.
        if (bounds.Contains(Playertransform.position) && !MushroomDialogTriggered)
        {
            // Example: with OldBoletes 2 and Boletes 3 and no unknowns, the check passes and ends
            // in the "No unknowns" message.
            if (inventoryScript.Unknown > 0 || inventoryScript.Boletes > OldBoletes)
            {
                MushroomDialogTriggered = true;

                foreach (Fungus.Flowchart chart in flowcharts)
                {
                    

                    // If several charts are executing, the last one in array order becomes the
                    // chart to wait on.
                    if (chart.HasExecutingBlocks(blocks.ToArray())) //non executed chart blocks won't have to be checked!.
                    {
                        WaitToEnableDialog = true;
                        CurrentlyActiveChart = chart;
                    }
                }
                if (!WaitToEnableDialog)
                {
                    CheckMushrooms();
                }
            }
        }

        if (WaitToEnableDialog)
        {
            // A destroyed chart compares equal to null, which counts as finished, so the wait
            // cannot hang on it.
            if ( CurrentlyActiveChart == null || !CurrentlyActiveChart.HasExecutingBlocks(blocks.ToArray()))
            {
                CheckMushrooms();

                WaitToEnableDialog = false;
            }

        }
        else if(MushroomDialogTriggered)
        {
            // Releasing the latch here lets a later visit trigger the analysis again once the
            // dialog is over.
            if (!FoundMushroomChart.HasExecutingBlocks(blocks.ToArray()))
            {
                MushroomDialogTriggered = false;
            }
        }

    }

    /// <summary>
    /// The first-time message takes priority over the unknowns message, which takes priority over
    /// the new-bolete message; if none applies, nothing is sent.
    /// </summary>
    void CheckMushrooms()
    {
        if (inventoryScript.FirstMushroom)
        {
            if (FindObjectOfType<LieveOmaSteamThings>() != null && SteamManager.Initialized)
            {
                FindObjectOfType<LieveOmaSteamThings>().GotMushroom();
            }
            FoundMushroomChart.SendFungusMessage("First time analyzing");
            FoundMushroomChart.SetIntegerVariable("AmountOfMushroomsToCheck", FindObjectOfType<FoundItems>().Unknown);
                inventoryScript.FirstMushroom = false;
        }
        else if (inventoryScript.Unknown > 0)
        {
            FoundMushroomChart.SendFungusMessage("Has unknown mushrooms");
            FoundMushroomChart.SetIntegerVariable("AmountOfMushroomsToCheck",FindObjectOfType<FoundItems>().Unknown);       
        }

        else if (inventoryScript.Boletes > OldBoletes)
        {
            FoundMushroomChart.SendFungusMessage("No unknowns");
        }

        // Runs on every branch, so a bolete increase is reported once. For example, Boletes 3
        // becomes the new baseline and 3 > 3 fails next time.
        OldBoletes = inventoryScript.Boletes;
    }

}
