/*
 * Singleton that only holds inspector references to UI toggles and dropdowns for map views and
 * name display. Most come in pairs, one for the setup screen and one for in-game. It defines no
 * logic of its own to keep the pairs in step.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class DoubleToggleManager : MySingleton<DoubleToggleManager>
{
	[SerializeField]
	public Toggle maskToggleMobileSetup;

	[SerializeField]
	public Toggle maskToggleMobileInGame;

	[SerializeField]
	public Toggle diplomaticViewSetup;

	[SerializeField]
	public Toggle diplomaticViewInGame;

	[SerializeField]
	public Toggle allianceViewSetup;

	[SerializeField]
	public Toggle allianceViewInGame;

	[SerializeField]
	public Toggle warsViewInSetup;

	[SerializeField]
	public Toggle warsViewInGame;

	[SerializeField]
	public Toggle puppetViewSetup;

	[SerializeField]
	public Toggle puppetViewInGame;

	[SerializeField]
	public Toggle terrainViewSetup;

	[SerializeField]
	public Toggle terrainViewInGame;

	/// <summary>
	/// The income view has an in-game toggle only, with no setup counterpart here.
	/// </summary>
	[SerializeField]
	public Toggle incomeViewInGame;

	[SerializeField]
	public Toggle nationNamesSetup;

	[SerializeField]
	public Toggle nationNamesInGame;

	[SerializeField]
	public Toggle cityNamesSetup;

	[SerializeField]
	public Toggle cityNamesInGame;

	[SerializeField]
	public TMP_Dropdown nameDropdownSetup;

	[SerializeField]
	public TMP_Dropdown nameDropdownInGame;
}
