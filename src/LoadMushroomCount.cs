/*
 * Fungus command that copies the PlayerPrefs value stored under key into the selected flowchart
 * variable, choosing the PlayerPrefs getter by the variable's type, and then continues the block.
 */
using UnityEngine;
using System;


[Fungus.CommandInfo("Custom", 
                    "Load Mushroom Count", 
                    "pretty self-explanatory ok.", 
                    0)]
public class LoadMushroomCount : Fungus.Command
{
    [Fungus.VariableProperty(new Type[] { typeof(Fungus.BooleanVariable), typeof(Fungus.IntegerVariable), typeof(Fungus.FloatVariable), typeof(Fungus.StringVariable) })]
    public Fungus.Variable variable;
    /// <summary>
    /// Defaults to the same key AnalyzeMushrooms reads its bolete baseline from.
    /// </summary>
    public string key = "BoleteCount";
	
	public override void OnEnter()
	{
		// With no key or no variable there is nothing to load, but the block still continues.
		if (key == string.Empty || variable == null)
		{
			Continue();
			return;
		}
		
		Type variableType = variable.GetType();
		// The type comparisons are exact, so a subclass of these variable types matches no branch
		// and is left unchanged.
		if (variableType == typeof(Fungus.BooleanVariable))
		{
            Fungus.BooleanVariable booleanVariable = variable as Fungus.BooleanVariable;
			if(booleanVariable != null)
            {
                // Booleans are stored as ints, and only 1 reads as true; a missing key gives 0, so
                // false.
                booleanVariable.value = PlayerPrefs.GetInt(key) == 1;
            }
		}
		else if (variableType == typeof(Fungus.IntegerVariable))
		{
            Fungus.IntegerVariable intVariable = variable as Fungus.IntegerVariable;
            if (intVariable != null)
            {
                // A missing key gives 0 here and in the float branch, and an empty string in the
                // string branch.
                intVariable.value = PlayerPrefs.GetInt(key);
            }
		}
		else if (variableType == typeof(Fungus.FloatVariable))
		{
            Fungus.FloatVariable floatVariable = variable as Fungus.FloatVariable;
            if (floatVariable != null)
            {
                floatVariable.value = PlayerPrefs.GetFloat(key);
            }
		}
		else if (variableType == typeof(Fungus.StringVariable))
		{
            Fungus.StringVariable stringVariable = variable as Fungus.StringVariable;
            if (stringVariable != null)
            {
                stringVariable.value = PlayerPrefs.GetString(key);
            }
		}

		Continue();
	}
}
