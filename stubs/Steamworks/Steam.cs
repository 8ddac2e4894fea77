// A stand-in for the Steam client: initialisation, persona name and achievements kept in memory.
using System;
using System.Collections.Generic;
using UnityEngine;

public class SteamManager : MonoBehaviour
{
    static SteamManager instance;

    public static bool Initialized
    {
        get { return instance != null; }
    }

    void Awake()
    {
        instance = this;
    }

    void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }
}

namespace Steamworks
{
    public static class SteamFriends
    {
        public static string GetPersonaName()
        {
            // Gives the operating-system user name; Steamworks.NET gives the signed-in player's
            // Steam persona name.
            return Environment.UserName;
        }
    }

    public static class SteamUserStats
    {
        static readonly HashSet<string> achieved = new HashSet<string>();

        // Like the client, calls fail while Steam is not initialised.
        public static bool GetAchievement(string name, out bool achievedIt)
        {
            achievedIt = SteamManager.Initialized && achieved.Contains(name);
            return SteamManager.Initialized;
        }

        public static bool SetAchievement(string name)
        {
            if (!SteamManager.Initialized)
            {
                return false;
            }
            // Kept only in memory; Steam stores achievements per account.
            achieved.Add(name);
            return true;
        }

        public static void ResetForHost()
        {
            achieved.Clear();
        }
    }

    public class Callback<T>
    {
    }

    public struct GameOverlayActivated_t
    {
    }
}
