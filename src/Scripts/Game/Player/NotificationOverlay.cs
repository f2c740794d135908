/*
 * Builds short messages for the player from game values and sends each through one private step,
 * which appends it to the public list and writes it to the game-events log.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>Short messages to the player about its nation, newest last.</summary>
public class NotificationOverlay : MySingleton<NotificationOverlay>
{
    public readonly List<string> notifications = new List<string>();

    void Add(string message)
    {
        notifications.Add(message);
        Logger.Log(message, Logger.Category.GameEvents);
    }

    public void AddStressGained(int stress) => Add($"+{stress} stress");
    public void AddConquest(City city) => Add($"Conquered {city.name}");
    public void AddKill(Nation nation) => Add($"{nation.name} was destroyed");
    public void AddStealingMoneyWarning() => Add("Your capital is falling: its treasury will be stolen");
    public void AddMoneyStolen(int gold, Nation from) => Add($"Took {gold} gold from {from.name}");
    /// <summary>
    /// The flag chooses the wording: true says our own truce ended, false says the other nation
    /// broke it, and both name that nation.
    /// </summary>
    public void AddTruceTimesOut(bool ours, Nation with) => Add(ours ? $"Our truce with {with.name} is over" : $"{with.name} broke the truce");
}
