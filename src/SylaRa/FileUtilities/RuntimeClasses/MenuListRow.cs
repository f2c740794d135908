using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Runtime.CompilerServices;

public class MenuListRow : MonoBehaviour
{

    [SerializeField]
    public bool isSubRow;
    [Space]
    public Toggle selfToggle;
    [SerializeField]
    public Image icon;
    [SerializeField]
    public TextMeshProUGUI title;
    [SerializeField]
    public TextMeshProUGUI timeText;
    [SerializeField]
    public GameObject warning;

    [Space]
    public DataCollection collection;

    [Space]
    public MenuListRow previous;
    public MenuListRow next;


    [Space, SerializeField]
    public Sprite defaultIcon;
    [SerializeField]
    public Sprite customIcon, workshopIcon;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SelectNeighbour_And_UpdateTheirNeighbours()
    {
        MenuListRow row;

        if (this.previous == null)
        {
            row = GUIManager.Instance.customOptionsContent.GetChild(GUIManager.Instance.customOptionsContent.childCount - 1).GetComponent<MenuListRow>();
            this.previous = row;
            row.next = this;

            row.SelectNeighbour_And_UpdateTheirNeighbours();
        }

        this.selfToggle.navigation = new Navigation
        {
            mode = Navigation.Mode.Explicit,
            selectOnDown = this.next.selfToggle,
            selectOnUp = this.previous.selfToggle

        };
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnDestroy()
    {
        MenuListRow previous = this.previous;
        MenuListRow next = this.next;

        if (previous == null)
        {
            if (next != null)
            {
                next.previous = null;
                GetComponent<MenuListRow>().Init(collection);
            }
            return;
        }

        if (next == null)
        {
            previous.next = null;
            return;
        }

        previous.next = next;
        next.previous = previous;
        GetComponent<MenuListRow>().Init(collection);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Init(DataCollection collection)
    {
        this.collection = collection;
        title.text = collection.metaData.name;

        warning.SetActive(!collection.hashIsValid);
        // make icon

        if (collection != null)
        {
            // add file to icon
            if ((collection.iconTexture != null && collection.type != DataType.SteamMap && collection.type != DataType.SteamScenario))
            {
                icon.sprite = Sprite.Create(
                    collection.iconTexture,
                    new Rect(0, 0,
                        collection.iconTexture.width, collection.iconTexture.height), new Vector2(0, 0));

                icon.color = Color.white;
            }
            else
            {
                if ((collection.type == DataType.SteamMap || collection.type == DataType.SteamScenario))
                {
                    icon.sprite = workshopIcon;
                    icon.color = Color.white;
                }
                else icon.sprite = collection.path.Contains(General.steamPath) ? customIcon : defaultIcon;
            }
        }
    }
}
