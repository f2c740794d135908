using System;
using System.Collections.Generic;
using System.Linq;

[Serializable]
public class War
{
	/// <summary>
	/// Nation ids. attackers and defenders keep everyone who joined; the Left lists keep only those
	/// still fighting, and atWar reads only those.
	/// </summary>
	public List<int> attackers;

	public List<int> attackersLeft;

	public List<int> defenders;

	public List<int> defendersLeft;

	public float targetLength;

	/// <summary>
	/// Timeline.year when the war began.
	/// </summary>
	public float startTime;

	/// <summary>
	/// Tiles held at the start by the first attacker and by the target; aInitArea stays 0 for a war
	/// begun without an attacker.
	/// </summary>
	public int aInitArea;

	public int dIntiArea;

	/// <summary>
	/// A new list each call, attackers first.
	/// </summary>
	public IEnumerable<Nation> GetInvolvedNations()
	{
		List<Nation> list = new List<Nation>();
		foreach (int attacker in this.attackers)
		{
			list.Add(Events.GetN(attacker));
		}
		foreach (int defender in this.defenders)
		{
			list.Add(Events.GetN(defender));
		}
		return list;
	}

	/// <summary>
	/// Ids are looked up as the sequence is read, so a later change to attackers shows through.
	/// </summary>
	public IEnumerable<Nation> GetAttackers()
	{
		return attackers.Select(id => Events.GetN(id));
	}

	public IEnumerable<Nation> GetDefenders()
	{
		return defenders.Select(id => Events.GetN(id));
	}

	/// <summary>
	/// The id lists and truces are copied; the truces' nations and the progress function are
	/// shared.
	/// </summary>
	public War DeepCopy()
	{
		return new War
		{
			attackers = new List<int>(attackers),
			attackersLeft = new List<int>(attackersLeft),
			defenders = new List<int>(defenders),
			defendersLeft = new List<int>(defendersLeft),
			targetLength = targetLength,
			startTime = startTime,
			aInitArea = aInitArea,
			dIntiArea = dIntiArea,
			warType = warType,
			goal = goal,
			progress = progress,
			truces = truces.ConvertAll(truce => truce.DeepCopy())
		};
	}

	/// <summary>
	/// Every list stays null here; only truces starts empty.
	/// </summary>
	public War()
	{
	}

	/// <summary>A war on <paramref name="target"/>, won when <paramref name="progress"/> reaches <paramref name="goal"/> within <paramref name="duration"/>.</summary>
	public War(Nation target, Func<War, int> progress, int goal, float duration)
	{
		// No attackers yet: EnemyOf answers the target until someone joins.
		attackers = new List<int>();
		attackersLeft = new List<int>();
		defenders = new List<int> { target.id };
		defendersLeft = new List<int> { target.id };
		this.progress = progress;
		this.goal = goal;
		targetLength = duration;
		startTime = Timeline.year;
		dIntiArea = target.tiles.Count;
	}

	/// <summary>A war of <paramref name="attacker"/> on <paramref name="target"/>.</summary>
	public War(Nation attacker, Nation target)
	{
		attackers = new List<int> { attacker.id };
		attackersLeft = new List<int> { attacker.id };
		defenders = new List<int> { target.id };
		defendersLeft = new List<int> { target.id };
		startTime = Timeline.year;
		aInitArea = attacker.tiles.Count;
		dIntiArea = target.tiles.Count;
	}

	/// <summary>
	/// Not saved, so a loaded war has no progress function.
	/// </summary>
	[NonSerialized, Newtonsoft.Json.JsonIgnore]
	public Func<War, int> progress;

	public int goal;

	/// <summary>The enemy: the nation this war is against.</summary>
	[Newtonsoft.Json.JsonIgnore]
	public Nation target => Events.GetN(defenders[0]);

	public WarType warType;

	/// <summary>Truces made while the war goes on.</summary>
	public List<Truce> truces = new List<Truce>();

	/// <summary>The attackers and the defenders, the first of each leading.</summary>
	[Newtonsoft.Json.JsonIgnore]
	public List<Nation>[] sides => new[] { GetAttackers().ToList(), GetDefenders().ToList() };

	/// <summary>Both sides still have someone fighting.</summary>
	[Newtonsoft.Json.JsonIgnore]
	public bool atWar => attackersLeft.Count > 0 && defendersLeft.Count > 0;

	/// <summary>The two fight on opposite sides.</summary>
	public bool Opposes(Nation a, Nation b) =>
		attackers.Contains(a.id) && defenders.Contains(b.id) || defenders.Contains(a.id) && attackers.Contains(b.id);

	/// <summary>Who <paramref name="nation"/> fights in this war: the first of the other side.</summary>
	public Nation EnemyOf(Nation nation) =>
		attackers.Contains(nation.id) || attackers.Count == 0 ? target : Events.GetN(attackers[0]);
}
