using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

[Serializable]
public class War
{
	public List<int> attackers;

	public List<int> attackersLeft;

	public List<int> defenders;

	public List<int> defendersLeft;

	public float targetLength;

	public float startTime;

	public int aInitArea;

	public int dIntiArea;

	[MethodImpl(MethodImplOptions.NoInlining)]
	public IEnumerable<Nation> GetInvolvedNations()
	{
		List<Nation> list = new List<Nation>();
		foreach (int attacker in this.attackers)
		{
			list.Add(NationManager.instance.nations[attacker]);
		}
		foreach (int defender in this.defenders)
		{
			list.Add(NationManager.instance.nations[defender]);
		}
		return list;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public IEnumerable<Nation> GetAttackers()
	{
		return attackers.Select(id => NationManager.instance.nations[id]);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public IEnumerable<Nation> GetDefenders()
	{
		return defenders.Select(id => NationManager.instance.nations[id]);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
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
			dIntiArea = dIntiArea
		};
	}
}
