/*
 * Dispenser that gives any empty-handed player a new item built from kPrefabPath, with no limit.
 */
using TorvaLix;
using UnityEngine;

public class FlanStation : Station
{
    /// <summary>
    /// Public, so a scene can point it at another prefab.
    /// </summary>
    public string kPrefabPath = "Items/Flan";

    public override bool CanInteract(Player player)
    {
        return player.HeldItem == null;
    }

    public override void Interact(Player player)
    {
        Item item = Utils.InstantiatePrefab<Item>(kPrefabPath);
        item.transform.position = this.transform.position;
        player.PickUp(item);
    }
}
