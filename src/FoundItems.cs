/*
 * Loads the saved bolete and unknown counts from PlayerPrefs at Start, raising any negative value
 * to zero, and sets FirstMushroom only when both loaded counts are zero, as with 0 and 0.
 */
using UnityEngine;

public class FoundItems : MonoBehaviour {

    public int Boletes;
    public int Unknown;
	public bool FirstMushroom = true;

	void Start ()
    {
        int savedBoletes = PlayerPrefs.GetInt("BoleteCount", 0);
        int savedUnknown = PlayerPrefs.GetInt("UnknownCount", 0);

        if (savedBoletes < 0)
        {
            savedBoletes = 0;
        }
        if (savedUnknown < 0)
        {
            savedUnknown = 0;
        }

        Boletes = savedBoletes;
        Unknown = savedUnknown;

		if(Boletes + Unknown == 0)
		{
			FirstMushroom = true;
		}
		else
		{
			FirstMushroom = false;
		}
	}
}
