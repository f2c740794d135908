/*
 * Drives random diplomacy. A countdown fires every 3 to 9 seconds, picks originCount active
 * nations at random, and hands each a random event type. Give draws one random neighbour and one
 * random active war before looking at the type. It then asks Events to try a war or make an
 * alliance, skipping when the needed neighbour or war is missing or NationsCanFight returns false.
 */
using System.Collections.Generic;
using UnityEngine;

public class EventGiver : MySingleton<EventGiver>
{
	public enum EventType
	{
		War,
		Ally,
		JoinAttacker,
		JoinDefender,
		AttackRandomParticipant,
		AllyNeighbour
	}

	public List<Nation> origins;

	[SerializeField]
	public int originCount;

	public float randomTimer;

	/// <summary>Now and then <see cref="originCount"/> random nations each start a random event.</summary>
	public void Update()
	{
		randomTimer -= Time.deltaTime;
		if (randomTimer > 0f) return;
		randomTimer = Random.Range(3f, 9f);
		origins = new List<Nation>();
		// The count check ends the loop when no nation is active; one nation can be drawn more
		// than once.
		for (int i = 0; i < originCount && Events.activeNations.Count > 0; i++)
			origins.Add(Events.activeNations.GetRandom());
		foreach (Nation origin in origins)
			Give(origin, (EventType)Random.Range(0, 6));
	}

	/// <summary>The origin starts the event: a war on or an alliance with a neighbour or anyone, or a side in a running war.</summary>
	public void Give(Nation origin, EventType type)
	{
		Events events = Events.instance;
		Nation neighbour = origin.neighbours.Count > 0 ? origin.neighbours.GetRandom() : null;
		War war = Events.activeWars.Count > 0 ? Events.activeWars.GetRandom() : null;
		switch (type)
		{
			case EventType.War:
				if (neighbour != null) events.TryWar(origin, neighbour);
				break;
			case EventType.Ally:
				Nation other = Events.activeNations.GetRandom();
				if (other != origin && events.NationsCanFight(origin, other, false)) events.DoAlliance(origin, other);
				break;
			case EventType.JoinAttacker:
				if (war != null && events.NationsCanFight(origin, war.target, false)) events.TryWar(origin, war.target);
				break;
			case EventType.JoinDefender:
				// The origin sides with the defenders by attacking the war's first attacker.
				if (war != null && war.attackers.Count > 0) events.TryWar(origin, Events.GetN(war.attackers[0]));
				break;
			case EventType.AttackRandomParticipant:
				if (war != null) events.TryWar(origin, ((List<Nation>)war.GetInvolvedNations()).GetRandom());
				break;
			case EventType.AllyNeighbour:
				if (neighbour != null && events.NationsCanFight(origin, neighbour, false)) events.DoAlliance(origin, neighbour);
				break;
		}
	}
}
