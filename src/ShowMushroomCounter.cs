using UnityEngine;


[Fungus.CommandInfo("Custom", 
					"Unknown Mushroom Converter",
					"convert 'unknown' mushroom to a king bolete.",
                    0)]
public class ShowMushroomCounter : Fungus.Command
{
	public override void OnEnter()
	{
		DisplayMushroomCount UI = FindObjectOfType<DisplayMushroomCount>();

		// The bolete counter is also what AddToCounter shows after it increments the bolete count.
		UI.TypeOfMushroom = (int)DisplayMushroomCount.WhichCounter.Bolete;
		UI.UpdateCounter(false);
		
		Continue();
	}
}
