/*
 * Publishes Steam rich presence: a start time from Steam's server clock, then every five seconds
 * of unpaused play a status line with the in-game year and the largest city count of any nation.
 * The status is localised when the language is not the default.
 */
using System.Linq;
using Steamworks;
using UnityEngine;

public class RichPresenceTimer : MonoBehaviour
{
    /// <summary>
    /// Seconds left until the next status update; reset to 5 after each one.
    /// </summary>
    public float timer = 5f;
    public long startTime = 0;
    public bool startTimeSet = false;

    public void Start()
    {
    }

    public void OnDisable()
    {
        SteamFriends.ClearRichPresence();
    }

    public void StartNewTimer()
    {
        startTimeSet = true;

        startTime = SteamUtils.GetServerRealTime();
        print("Start time: " + startTime);

        // A returned 0 counts as no server time, so the flag is reset and the next Update tries
        // again.
        if (startTime == 0)
        {
            startTimeSet = false;
        }
        else
        {
            SteamFriends.SetRichPresence("time", startTime.ToString());
        }
    }

    public void Update()
    {
        // Neither clearing nor counting happens while paused, so the countdown is frozen.
        if (!Settings.fullVersion || PauseManager.instance.paused) return;

        if(!Settings.richPresence)
        {
            SteamFriends.ClearRichPresence();
            // Resetting the flag makes the start time be fetched anew once the setting is turned
            // back on.
            startTimeSet = false;
            return;
        }

        if (!startTimeSet) StartNewTimer();
        timer -= Time.deltaTime;

        // No update is sent while no nations exist. The timer stays at or below zero, so the
        // status goes out on the first frame that nations appear.
        if (timer <= 0f && Events.allNations?.Count > 0)
        {
            if (RandomNamesV2.IsTranslationLanguageEnglish())
                SteamFriends.SetRichPresence("status", $"Year {WorldTime.instance.GetYearText()}: {Events.allNations.Max(o => o.cities.Count)} cities");
            else
            SteamFriends.SetRichPresence("status", $"{Localization.Get("statistics.year")} {WorldTime.instance.GetYearText()}: {Localization.Format("customNations.cities", Events.allNations.Max(o => o.cities.Count))}");

            timer = 5f;
        }
    }
}
