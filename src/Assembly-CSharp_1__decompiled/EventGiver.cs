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
}
