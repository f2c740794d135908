using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using Newtonsoft.Json;

[Serializable]
public class AchievementData
{
    public bool ironMan = false;
    public List<int> smallIds = new List<int>();
    public int starters = 0;

    public AchievementData DeepCopy()
    {
        var copiedData = new AchievementData();
        foreach (var p in this.GetType().GetFields())
        {
            // Each field round-trips through JSON, so lists and records come back as separate
            // objects.
            p.SetValue(copiedData, JsonConvert.DeserializeObject(JsonConvert.SerializeObject(p.GetValue(this)), p.FieldType));
        }
        return copiedData;
    }

    public List<Achievement> unlocked = new List<Achievement>();

    public void Unlock(Achievement achievement)
    {
        // Each achievement is stored and logged once.
        if (unlocked.Contains(achievement)) return;
        unlocked.Add(achievement);
        Logger.Log($"Achievement unlocked: {achievement}", Logger.Category.GameEvents);
    }

    /// <summary>The player made one more map: the count is kept with the player's preferences.</summary>
    public static void AddMapMade() => PlayerPrefs.SetInt("Maps made", PlayerPrefs.GetInt("Maps made") + 1);

    /// <summary>Before a past game leaves the history its records count: its longest-held armies may beat the record.</summary>
    public void DoAllPreAchievementChecks(Session session)
    {
        // Only a strictly longer value replaces the record; a tie keeps the old one.
        if (session.longestArmies <= largestNationArmies.record) return;
        largestNationArmies.record = session.longestArmies;
        largestNationArmies.sessionBeatsRecord = true;
    }

    // The records kept from game to game: "less" records start unbeaten at the largest value.
    public List<Session> sessionHistory = new List<Session>();
    public WarRecords removeWarsNationIslands = new WarRecords();
    public TimeRecord fastestNationDebuff = new TimeRecord();
    public NationRecord longestConcurrentWars = new NationRecord();
    public NationRecord largestNationArmies = new NationRecord();
    public PlayerRecords customContributions = new PlayerRecords();

    // The achievements kept by key, with their progress.
    public Dictionary<string, int> progress = new Dictionary<string, int>();

    public void IncrementAchievement(string key, int amount)
    {
        // A missing key counts from 0, so the first increment creates it.
        progress.TryGetValue(key, out int count);
        progress[key] = count + amount;
    }

    /// <summary>How far the player has come with god-mode city actions.</summary>
    public int actionHero;
    public void IncreaseActionAchievement(int amount) => IncrementAchievement("level_up_actions", amount);

    public void IncrementAchievementLocalized(Loc achievement, int amount) => IncrementAchievement(achievement.key, amount);

    /// <summary>
    /// A key counts as held only with progress above 0.
    /// </summary>
    public bool HasAchievement(string key) => progress.TryGetValue(key, out int count) && count > 0;

    /// <summary>What the nation that fought the longest, fastest and closest war did.</summary>
    [Serializable]
    public class WarRecords
    {
        public string warDuration, warTimely, warCloseness;
        public float warDurationAchievement;
        /// <summary>
        /// Starting at float.MaxValue lets the first real value beat them.
        /// </summary>
        public float warTimelyAchievement = float.MaxValue;
        public float warClosenessAchievement = float.MaxValue;
    }

    [Serializable]
    public class TimeRecord
    {
        public string attributeTimeCut;
        public float attributeTimeCutAchievement = float.MaxValue;
    }

    [Serializable]
    public class NationRecord
    {
        /// <summary>
        /// −1 while no nation holds the record.
        /// </summary>
        public int nationId = -1;
        public string nation, recordHolder;
        public int record;
        public bool sessionBeatsRecord;
    }

    [Serializable]
    public class PlayerRecord
    {
        public string playerName;
        public int playerAchievement;
    }

    [Serializable]
    public class PlayerRecords
    {
        public PlayerRecord itsChopinTime = new PlayerRecord();
        public PlayerRecord birdHouse = new PlayerRecord();
    }
}
