/*
 * Single-slot shelf: a player can store a held item or take back the stored one.
 */
using UnityEngine;

public class ShelveStation : Station
{
    private const float kTweenDuration = 0.2f;

    [System.NonSerialized]
    public Item StoredItem = null;

    /// <summary>
    /// True exactly when one of the shelf and the player's hand holds an item.
    /// </summary>
    public override bool CanInteract(Player player)
    {
        return StoredItem != null && player.HeldItem == null ||
            StoredItem == null && player.HeldItem != null;
    }

    public override void Interact(Player player)
    {
        if (StoredItem != null)
        {
            StoredItem.Shelved = false;
            player.PickUp(StoredItem);
            StoredItem = null;
        }
        else
        {
            // The item loses its owner and parent so it stays on the shelf, is flagged Shelved,
            // and slides to the shelf over 0.2 seconds.
            player.HeldItem.Owner = null;
            StoredItem = player.HeldItem;
            StoredItem.Shelved = true;
            StoredItem.transform.parent = null;

            LeanTween.move(player.HeldItem.gameObject, this.transform.position, kTweenDuration);
            player.HeldItem = null;
        }
    }
}
