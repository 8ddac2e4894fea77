/*
 * Fungus command that moves one unknown mushroom out of the inventory, the saved count and the
 * chart variable, then refreshes the counter UI. If asked, it also adds one bolete after a delay.
 * The block continues at once, so the bolete is added while the block runs on.
 */
using UnityEngine;
using Fungus;
using System;

[CommandInfo("Custom",
             "Convert Unknown Mushroom",
             "If the boolean is set to true, add to the collected mushroom counter" +
             "and remove one from the unknown mushrooms count." +
             "Else, just remove one from the unknown mushroom counter.")]
public class UnknownMushroomHandler : Command
{
    public bool AddToMushroomCounter = false;
    bool MushroomCounted = false;
    public override void OnEnter()
    {
        // Reset on every entry so each run can add its delayed bolete.
        MushroomCounted = false;
        
        FindObjectOfType<FoundItems>().FirstMushroom = false;
        FindObjectOfType<FoundItems>().Unknown--;
        // Keeps the chart's variable equal to the decremented inventory count.
        FindObjectOfType<AnalyzeMushrooms>().FoundMushroomChart.SetIntegerVariable("AmountOfMushroomsToCheck", FindObjectOfType<FoundItems>().Unknown);
        DisplayMushroomCount UI = FindObjectOfType<DisplayMushroomCount>();
        
        UI.TypeOfMushroom = (int)DisplayMushroomCount.WhichCounter.Unknown;
        UI.UpdateCounter(true);
        
        // The saved count is clamped back to 0 if the decrement takes it below zero.
        PlayerPrefs.SetInt("UnknownCount", PlayerPrefs.GetInt("UnknownCount") - 1);

        if (PlayerPrefs.GetInt("UnknownCount",0) < 0)
        {
            PlayerPrefs.SetInt("UnknownCount", 0);
        }

        if(AddToMushroomCounter)
        {
            // Delayed by 1.75 seconds, so the unknown counter update shows before the bolete one.
            Invoke("AddToCounter",1.75f);
        }

       
        Continue();
    }

	void AddToCounter()
	{
        // The guard makes each entry add at most one bolete.
        if (!MushroomCounted)
        {
            AnalyzeMushrooms analyzer = FindObjectOfType<AnalyzeMushrooms>();
            FoundItems inventoryScript = FindObjectOfType<FoundItems>();
            //to prevent it from repeating the message.
            analyzer.OldBoletes = inventoryScript.Boletes = inventoryScript.Boletes + 1;
            // The saved count is increased separately from the in-memory inventory.
            PlayerPrefs.SetInt("BoleteCount", PlayerPrefs.GetInt("BoleteCount") + 1);

            DisplayMushroomCount UI = FindObjectOfType<DisplayMushroomCount>();
            UI.TypeOfMushroom = (int)DisplayMushroomCount.WhichCounter.Bolete;
            UI.UpdateCounter(false);

            MushroomCounted = true;
        }
	}
}
