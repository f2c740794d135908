using UnityEngine;

public class EconomyManager : MySingleton<EconomyManager>
{
	public AnimationCurve cityCurve;

	public AnimationCurve tradeCurve;

	public float[] incomes;

	public float[] incomesScaled;

	public float maxIncome;

	public float timer;
}
