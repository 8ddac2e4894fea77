/*
 * Tracks two Steam achievements for the session and survives scene loads. Awake reads which ones
 * are already unlocked. GotMushroom and GameFinished unlock them, and LeftGrandma disqualifies the
 * closeness one.
 */
using UnityEngine;
using Steamworks;

public class LieveOmaSteamThings : MonoBehaviour
{
    private bool MushroomGet = false;
    private bool GotClosenessAchievement = false;

    private bool CloseToGrandma = true;

    protected Callback<GameOverlayActivated_t> gameOverlayActivated;  //Implement a GameOverlayActivated callback 
    private void Awake() //Simple steam stats implementation
    {
        DontDestroyOnLoad(gameObject);
        if (SteamManager.Initialized)
        {
            string name = SteamFriends.GetPersonaName();
            Debug.Log(name);

            // These flags are read only here, so unlocks made later in the session are not
            // reflected in them.
            SteamUserStats.GetAchievement("MUSHROOM_GET", out MushroomGet);
            SteamUserStats.GetAchievement("CLOSE_TO_GRANDMA", out GotClosenessAchievement);
        }
    }
    
    public void GotMushroom()
    {
        if (SteamManager.Initialized)
        {
            if (!MushroomGet)
            {
                Debug.Log("Setting the Achievement");
                SteamUserStats.SetAchievement("MUSHROOM_GET");
            }
            else
            {
                Debug.Log("Already got this achievement");
            }
        }
    }

    public void LeftGrandma()
    {
        // Nothing sets this back to true, so leaving once disqualifies the whole session, across
        // scene loads.
        CloseToGrandma = false;
    }

    public void GameFinished()
    {
        // Unlike GotMushroom, this path does not check SteamManager.Initialized.
        if (CloseToGrandma)
        {
            if (!GotClosenessAchievement)
            {
                Debug.Log("Setting the Achievement");
                SteamUserStats.SetAchievement("CLOSE_TO_GRANDMA");
            }
            else
            {
                Debug.Log("Already got this achievement");
            }
        }
    }
}
