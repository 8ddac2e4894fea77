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

		// Type 0 is also what AddToCounter uses after it increments the bolete count.
		UI.TypeOfMushroom = 0;
		UI.UpdateCounter(false);
		
		Continue();
	}
}
