/*
 * Holds four sprites and a showSkull flag set in the inspector; Init takes a nation and a
 * defaultPress flag that defaults to true.
 */
using DLCV2;
using UnityEngine;
using UnityEngine.UI;

public class KingdomRow : MonoBehaviour
{
    [SerializeField] public bool showSkull;

    [SerializeField] public Sprite empireSprite;
    [SerializeField] public Sprite kingdomSprite;
    [SerializeField] public Sprite princeSprite;
    [SerializeField] public Sprite skullSprite;



    public void Init(Nation nation, bool defaultPress = true)
    {

    }

}
