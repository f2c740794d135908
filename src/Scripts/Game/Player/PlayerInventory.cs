using System.Collections.Generic;
using TMPro;
using UnityEngine;

/// <summary>What the player has won, the item in hand, and the gold shown for the player's nation.</summary>
public class PlayerInventory : MySingleton<PlayerInventory>
{
    public static readonly List<Item> items = new List<Item>();
    public static InventoryItem HeldItem;

    [SerializeField] public TextMeshProUGUI goldText;

    public static void Add(Item item) => items.Add(item);

    public void UpdateTexts(bool gold)
    {
        if (gold && GameManager.instance.playerNation != null)
            goldText.text = GameManager.instance.playerNation.GetGoldText();
    }
}

public enum Item { KILL }

/// <summary>An item the player can hold and use on the map.</summary>
public class InventoryItem { }

/// <summary>Held while conquering a radar-marked headquarters: no stress penalty.</summary>
public class PenaltyRemover : InventoryItem { }
