/*
 * Once a second, recomputes each active nation's income from cities, land and trade. It records
 * each income and its ratio to the highest, and sets goldf to gold plus one second's share of the
 * yearly income. It refreshes the map when the income map mode is the target.
 */
using UnityEngine;

public class EconomyManager : MySingleton<EconomyManager>
{
	public AnimationCurve cityCurve;

	public AnimationCurve tradeCurve;

	public float[] incomes;

	public float[] incomesScaled;

	public float maxIncome;

	public float timer;

	/// <summary>Each second every living nation earns its yearly income from cities, land and trade, a second's worth.</summary>
	public void Update()
	{
		timer += Time.deltaTime;
		if (timer < 1f) return;
		// Subtracting rather than zeroing keeps the leftover, so a timer of 1.25 leaves 0.25.
		timer -= 1f;
		// Sized by all nations and indexed by nation id, so inactive nations stay at zero.
		incomes = new float[Events.allNations.Count];
		incomesScaled = new float[incomes.Length];
		maxIncome = 0f;
		foreach (Nation nation in Events.activeNations)
		{
			nation.income = nation.GoldFromCities() + nation.GoldFromLandScaled() + nation.GoldFromTrade();
			incomes[nation.id] = nation.income;
			maxIncome = Mathf.Max(maxIncome, nation.income);
			nation.goldf = nation.gold + nation.income / GameplaySettings.secondsPerYear;
		}
		for (int i = 0; i < incomes.Length; i++)
			incomesScaled[i] = maxIncome > 0 ? incomes[i] / maxIncome : 0f;
		if (Map.instance.targetMapMode == MapMode.Income) Map.instance.EconomiesUpdated();
	}
}
