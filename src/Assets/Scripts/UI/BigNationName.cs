using TMPro;
using UnityEngine;

public class BigNationName : MonoBehaviour
{
    [SerializeField]
    public AnimationCurve curve;
    [SerializeField]
    public TextMeshProUGUI text;

    public Nation nation;
    public int cachedCityCount;
    public int cachedAreaCount;
    public Color textColor;
}
