using System.Linq;
using Steamworks;
using UnityEngine;

public class RichPresenceTimer : MonoBehaviour
{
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
        if (!Settings.fullVersion || PauseMenu.IsGamePaused()) return;

        if(!Settings.richPresence)
        {
            SteamFriends.ClearRichPresence();
            return;
        }

        timer -= Time.deltaTime;

        if (timer <= 0f && mc != null)
        {
            if (IsTranslationLanguageEnglish())
                SteamFriends.SetRichPresence("status", $"Year {mc.worldTime.year}: {mc.nationsRepository.allNations.Max(o => o.cities.Count)} cities");
            else
            SteamFriends.SetRichPresence("status", $"{Localize("statistics.year")} {mc.worldTime.year}: {Localize("customNations.cities", mc.nationsRepository.allNations.Max(o => o.cities.Count))}");

            timer = 5f;
        }
    }
}
