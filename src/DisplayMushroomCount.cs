using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The on-screen mushroom counters. Callers set TypeOfMushroom, then UpdateCounter shows that
/// type's count from FoundItems and saves it for the next scene.
/// </summary>
public class DisplayMushroomCount : MonoBehaviour
{
    public enum WhichCounter
    {
        Bolete,
        Unknown
    }

    public int TypeOfMushroom;

    public Text BoleteText;
    public Text UnknownText;

    /// <summary>
    /// With callerSaves set the count is only shown; the caller saves its own value.
    /// </summary>
    public void UpdateCounter(bool callerSaves = false)
    {
        FoundItems items = FindObjectOfType<FoundItems>();

        if (TypeOfMushroom == (int)WhichCounter.Bolete)
        {
            BoleteText.text = items.Boletes.ToString();
            if (!callerSaves)
            {
                PlayerPrefs.SetInt("BoleteCount", items.Boletes);
            }
        }
        else
        {
            UnknownText.text = items.Unknown.ToString();
            if (!callerSaves)
            {
                PlayerPrefs.SetInt("UnknownCount", items.Unknown);
            }
        }
    }
}
