/*
 * Dispenser that gives an empty-handed player a new seed item, plays a shuffle sound and restarts
 * the station's seed animation.
 */
using TorvaLix;
using UnityEngine;

public class SeedStation : Station
{
    public string kPrefabPath = "Items/Seed";


    public override bool CanInteract(Player player)
    {
        return player.HeldItem == null;
    }

    public override void Interact(Player player)
    {
        Item item = Utils.InstantiatePrefab<Item>(kPrefabPath);
        item.transform.position = this.transform.position;
        player.PickUp(item);

        // Plays one of shuffle_01 to shuffle_03.
        AudioManager.PlaySound(string.Format("Sfx/shuffle_0{0}", Random.Range(1, 4)));

        // Starting at normalized time 0 restarts the animation even if it is already playing.
        GetComponent<Animator>().Play("seed_active", 0, 0);
    }
}
