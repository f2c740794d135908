/*
 * World-space UI for one city. Initialize bolds capitals and hides neutral-nation text. Updates
 * run only while sprite popups are enabled: LateUpdate refreshes the gold text, name text, status
 * icons and zoom-based scaling in that order. Pointer events open the city menu and hover the city
 * through GameplayController. OnDisable removes the selected-nation listener and clears camera
 * references.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;

public class CityLogic : MonoBehaviour, IPointerDownHandler, IPointerEnterHandler, IPointerExitHandler
{
    public City city;

    [SerializeField]
    public TextMeshProUGUI nationName;
    [SerializeField]
    public TextMeshProUGUI cityName;
    
    [Space]
    [SerializeField]
    public RectTransform goldBackgroundRect;
    [SerializeField]
    public RectTransform goldIconRect;
    [SerializeField]
    public TextMeshProUGUI goldText;
    //
    public string previousGoldText;
    //
    [Space]
    [SerializeField]
    public Image dot;
    [SerializeField]
    public GameObject redHighlight;
    [SerializeField]
    public GameObject iconRow;
    [SerializeField]
    public GameObject sleepIcon;
    [SerializeField]
    public GameObject puppetIcon;
    [SerializeField]
    public GameObject brokeIcon;
    [SerializeField]
    public GameObject badLuckIcon;
    [SerializeField]
    public GameObject goodLuckIcon;

    [SerializeField]
    public GameObject particles;

    public Camera mainCamera;

    public void Initialize(City _city)
    {
        city = _city;

        cityName.autoSizeTextContainer = false;

        // A capital of the neutral nation also loses its gold display.
        if (city.GetNation().GetCapital() == city)
        {
            nationName.fontStyle = FontStyles.Bold;
            cityName.fontStyle = FontStyles.Bold;

            if (city.GetNation() == GameLogic.instance.neutralNation)
            {
                goldBackgroundRect.gameObject.SetActive(false);
                goldText.SetText("");
            }
        }

        if (city.GetNation() == GameLogic.instance.neutralNation)
        {
            nationName.enabled = false;
        }
    }

    public void OnDisable()
    {
        if (GameLogic.instance)
        {
            GameLogic.instance.onSelectedNationChanged.RemoveListener(OnSelectedNationChanged);
        }

        cityName.canvas.worldCamera = null;
        mainCamera = null;
    }
    public void CityDestroyed()
    {
        gameObject.SetActive(false);
    }

    public void OnSelectedNationChanged(Nation nation)
    {
        // Applies only to on-screen neutral-nation cities whose tile does not belong to the newly
        // selected nation. success reflects the last tile the predicate tested: the city name
        // shows when that tile was an on-screen tile of a non-neutral nation, otherwise the nation
        // name shows in bold.
        if (city.GetTile().isOnScreen && city.GetTile().nation != nation && city.GetNation() == GameLogic.instance.neutralNation)
        {
            // If the landmass of the city is adjacent to a province of the nation we selected, then show city name, else (default) "0" Nation and capital name will be shown.
            bool success = true;
            LandArea closestArea = LandArea.DecolonizingClosestLand(city.GetTile().area, tile => {
                if(tile.isOnScreen && tile.nation != null && tile.nation != GameLogic.instance.neutralNation)
                {
                    success = true;
                }
                else
                {
                    success = false;
                }
                return (tile.isOnScreen && tile.nation != null && tile.nation != GameLogic.instance.neutralNation);
            });

            cityName.text = success ? city.name : city.GetNation().name;
            cityName.fontStyle = success ? FontStyles.Normal : FontStyles.Bold;
        }
    }

    public void Update()
    {
        // Set before the null check, so structure visibility applies even without a city.
        cityName.enabled = MapManager.instance.displayStructures;

        if (city == null)
        {
            Debug.LogError("City is null");
            return;
        }

        if (Settings.displaySpritePopups == false)
        {
            return;
        }

        UpdateRevoltChance();
    }

    public void UpdateRevoltChance()
    {
    }


    public void LateUpdate()
    {
        if (city == null)
        {
            Debug.LogError("City is null");
            return;
        }

        if (Settings.displaySpritePopups == false)
        {
            return;
        }

        UpdateGold();
        UpdateNameTexts();
        UpdateIcons();
        UpdateGraphic();
    }

    public void UpdateGold()
    {
        // Neutral cities skip gold. So does any city when the camera is zoomed out past 60, unless
        // Inputs.mainCamera is set.
        if (city.GetNation() == GameLogic.instance.neutralNation || (mainCamera.orthographicSize > 60f && Inputs.instance.mainCamera == false))
        {
            return;
        }

        string newText = Currency.instance.SymbolPrefix(city.gold.Round().ToString("F0"));
        // Sizes change only when the text changes: the background is 1.2 × the text size, and the
        // icon is a square at 95% of the background height. Example: 50×20 text gives 60×24 and a
        // 22.8 icon.
        if (newText != goldText.text)
        {
            goldText.text = newText;

            goldBackgroundRect.sizeDelta = goldText.rectTransform.sizeDelta * 1.2f;
            goldIconRect.sizeDelta = new Vector2(goldBackgroundRect.sizeDelta.y * 0.95f, goldBackgroundRect.sizeDelta.y * 0.95f);

            goldBackgroundRect.gameObject.SetActive(true);
        }
    }

    public void UpdateNameTexts()
    {
        Nation selectedNation = GameLogic.instance.selectedNation;

        // With no selection, or on the biggest landmass, the city name shows. Otherwise it shows
        // only when the city's decolonizing nation is the selected one and the selected nation
        // owns a neighbour of the city's tile on this landmass. Any other case shows the nation
        // name in bold.
        if (selectedNation != null)
        {
            if (city.landMass.isBiggestLandMass == false)
            {
                Nation decolonising = city.GetNation().GetCorrectDecolonization();
                if (decolonising != null)
                {
                    bool containsTiles = false;
                    foreach (LandTile tile in selectedNation.territory.Intersect(city.landMass.landTiles))
                    {
                        if (tile.neighbours.Contains(city.GetTile()))
                        {
                            containsTiles = true;
                        }
                    }

                    if (decolonising == selectedNation && containsTiles)
                    {
                        cityName.text = city.name;
                        cityName.fontStyle = FontStyles.Normal;
                    }
                    else
                    {
                        cityName.text = city.GetNation().name;
                        cityName.fontStyle = FontStyles.Bold;
                    }
                }
                else
                {
                    cityName.text = city.GetNation().name;
                    cityName.fontStyle = FontStyles.Bold;
                }
            }
            else
            {
                cityName.text = city.name;
                cityName.fontStyle = FontStyles.Normal;
            }
        }
        else // No nation selected, go by default
        {
            cityName.text = city.name;
            cityName.fontStyle = FontStyles.Normal;
        }
    }

    public void UpdateIcons()
    {
        if (city.GetNation() == GameLogic.instance.neutralNation || (mainCamera.orthographicSize > 60f && Inputs.instance.mainCamera == false))
        {
            return;
        }

        // Change colors / text
        Nation n = GameLogic.instance.selectedNation;
        if (n != null && city.GetNation() != GameLogic.instance.neutralNation) // Only update color of cities if using country colors
        {
            // While painting with a nation selected, other nations' dots are dimmed to 70% of
            // their colour.
            if (AreaPainter.instance.IsPainting() && city.GetNation() != n)
            {
                dot.color = new Color(city.GetNation().color.r * 0.7f, city.GetNation().color.g * 0.7f, city.GetNation().color.b * 0.7f);
            }
            else
            {
                dot.color = city.GetNation().color;
            }
        }
        else
        {
            dot.color = city.GetNation().color;
        }

        // Change Icons. Controls when to display them
        if (city.GetNation() != GameLogic.instance.neutralNation)
        {
            // Update Sleep/Wake
            iconRow.SetActive(city.GetNation().effectiveness == 0);
            if (iconRow.activeSelf == true)
            {
                sleepIcon.SetActive(city.sleeping == true);
                puppetIcon.SetActive(city.GetNation().IsLiege()); // Becuse city.GetNation() is never null and if a nation has non 1 length, then its puppeting
                brokeIcon.SetActive(city.gold == 0);
                badLuckIcon.SetActive(city.luckReduction > city.luckIncrease);
                goodLuckIcon.SetActive(city.luckIncrease > city.luckReduction);
            }
        }

        // Update Red Highlight
        bool containsLivePop = city.culture.population.ContainsKey(city.GetNation()) && city.culture.population[city.GetNation()] > 0;
        redHighlight.SetActive((AreaPainter.instance.IsPainting() && n != null && city.GetNation() != GameLogic.instance.neutralNation && n.vassals.Contains(city.GetNation()) && containsLivePop)); // if (is painting) And (a city exists) And (that city is of any nation) And (this nation is vassalice from the selected one) And (that city has live population)
        if (redHighlight.activeSelf == true)
        {
            // Compares against the liege if there is one, else the city's own nation. The
            // highlight is dropped when that group's biggest LDR is its capital.
            Nation oppGroup = city.GetNation().liege ?? city.GetNation();

            if (oppGroup == null)
            {
                return;
            }

            if (oppGroup.GetBiggestLDR() == oppGroup.capital)
            {
                redHighlight.SetActive(false);
            }
        }
    }

    public void UpdateGraphic()
    {
        // useMainCamera takes precedence. Otherwise Inputs.mainCamera chooses between mainCamera
        // and worldCam.
        Camera cameraRef = GameLogic.instance.useMainCamera ? MapManager.instance.mainCam : (Inputs.instance.mainCamera ? MapManager.instance.mainCamera : MapManager.instance.worldCam);

        // Below a size of 50, the dot is at 0.8 and gold at full size; at 50 and above, they are
        // 0.5 and 0.8. Particles show only below 35.
        dot.transform.localScale = cameraRef.orthographicSize < 50 ? new Vector3(0.8f, 0.8f, 0.8f) : new Vector3(0.5f, 0.5f, 0.5f);
        goldBackgroundRect.localScale = cameraRef.orthographicSize < 50 ? Vector3.one : new Vector3(0.8f, 0.8f, 0.8f);
        particles.SetActive(cameraRef.orthographicSize < 35);
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        CityMenu.instance.OpenPopup(city);
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        GameplayController.instance.Hover(city);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        GameplayController.instance.Unhover(city);
    }
}
