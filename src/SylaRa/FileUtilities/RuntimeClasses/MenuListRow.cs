/*
 * A list row that shows one DataCollection's localized name, icon and hash warning, and acts as a
 * toggle in its page's toggle group. Initialize fills the row, wires its toggle to the page's
 * callback and hides the row when its title lacks the search text. Rows form a doubly linked
 * previous/next chain that drives explicit up/down keyboard navigation. OnDestroy unlinks a row so
 * that its neighbours point past it.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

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

    /// <summary>Marks an entry new since the player last looked.</summary>
    [SerializeField]
    public Image newMapIcon;

    public Toggle toggle => selfToggle;

    public DataCollection GetDataCollection() => collection;

    /// <summary>
    /// The row of a listing page: shows the collection, is one of the page's toggles and tells the page when it is
    /// selected, and is hidden unless its title matches the page's search.
    /// </summary>
    public void Initialize(string searchText, ToggleGroup group, System.Action<bool, MenuListRow> onSelected, DataCollection collection, ListingPage.ListType listType)
    {
        Init(collection);
        selfToggle.group = group;
        selfToggle.onValueChanged.AddListener(isOn => onSelected(isOn, this));
        // The match ignores case and looks for a substring: search "ber" keeps "Berlin" visible,
        // and an empty search keeps every row visible.
        gameObject.SetActive(title.text.ToLower().Contains(searchText.ToLower()));
    }

    public void SelectNeighbour_And_UpdateTheirNeighbours()
    {
        MenuListRow row;

        // A row with no previous row is linked to the parent's last child, which closes the chain
        // into a ring. The recursive call then sets that row's navigation, linking it in the same
        // way if it has no previous row either. A lone row links to itself.
        if (this.previous == null)
        {
            row = transform.parent.GetChild(transform.parent.childCount - 1).GetComponent<MenuListRow>();
            this.previous = row;
            row.next = this;

            row.SelectNeighbour_And_UpdateTheirNeighbours();
        }

        // Expects next to be set already; the step above guarantees that previous is set.
        this.selfToggle.navigation = new Navigation
        {
            mode = Navigation.Mode.Explicit,
            selectOnDown = this.next.selfToggle,
            selectOnUp = this.previous.selfToggle

        };
    }

    public void OnDestroy()
    {
        MenuListRow previous = this.previous;
        MenuListRow next = this.next;

        // With no previous row, the next row becomes the head of the chain. With no next row, the
        // previous row becomes the tail. Otherwise the two neighbours are joined directly to each
        // other.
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

    /// <summary>
    /// A loaded icon texture is used unless the source is the workshop, which always gets
    /// workshopIcon. Without a texture, CUSTOM gets customIcon and every other source gets
    /// defaultIcon, and the icon keeps its current colour.
    /// </summary>
    public void Init(DataCollection collection)
    {
        this.collection = collection;
        title.text = collection.GetNameLocalized();

        warning.SetActive(!collection.hashIsValid);
        // make icon

        if (collection != null)
        {
            // add file to icon
            if ((collection.iconTexture != null && collection.source != DataCollection.DataSource.WORKSHOP))
            {
                // The sprite spans the whole texture, with its pivot at the bottom-left corner
                // (0,0).
                icon.sprite = Sprite.Create(
                    collection.iconTexture,
                    new Rect(0, 0,
                        collection.iconTexture.width, collection.iconTexture.height), new Vector2(0, 0));

                icon.color = Color.white;
            }
            else
            {
                if ((collection.source == DataCollection.DataSource.WORKSHOP))
                {
                    icon.sprite = workshopIcon;
                    icon.color = Color.white;
                }
                else icon.sprite = collection.source == DataCollection.DataSource.CUSTOM ? customIcon : defaultIcon;
            }
        }
    }
}
